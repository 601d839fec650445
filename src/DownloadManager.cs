/*
 * Downloads queued URLs one at a time in a coroutine run on StartCore.main, writing each response
 * to dataPath plus the entry's name. Entries are queued with Add before Start. Progress is raised
 * every frame as overall and per-file fractions, and index counts finished files, including failed
 * ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Core;

/// <summary>
/// 登録したファイルを順にダウンロードして StartCore.main.dataPath 以下に保存する
/// </summary>
public class DownloadManager
{
	public class DownloadData
	{
		/// <summary>保存先（dataPath からの相対パス）</summary>
		public string name;
		public string url;

		public DownloadData(string name, string url)
		{
			this.name = name;
			this.url = url;
		}
	}

	private List<DownloadData> list = new List<DownloadData>();
	private Coroutine coroutine;

	/// <summary>
	/// ダウンロードを終えたファイルの数
	/// </summary>
	public int index { get; private set; }

	/// <summary>
	/// 進捗（全体の進捗 0〜1、今のファイルの進捗 0〜1）
	/// </summary>
	public event Action<float, float> OnProgressHandle = delegate { };

	public void Add(DownloadData data)
	{
		list.Add(data);
	}

	/// <summary>
	/// ダウンロード開始。すべて終わると endAction を呼ぶ（取得できなかったファイルは保存しない）
	/// </summary>
	public void Start(Action endAction)
	{
		coroutine = StartCore.main.StartCoroutine(Download(endAction));
	}

	/// <summary>
	/// ダウンロードを止める（endAction は呼ばない）
	/// </summary>
	public void Cancel()
	{
		if (coroutine != null && StartCore.main != null)
		{
			StartCore.main.StopCoroutine(coroutine);
		}
		coroutine = null;
	}

	private IEnumerator Download(Action endAction)
	{
		// index advances at the end of the body for failures as well, so the loop always reaches
		// the end and calls endAction.
		for (index = 0; index < list.Count; )
		{
			DownloadData data = list[index];
			WWW www = new WWW(data.url);
			while (!www.isDone)
			{
				// Example: with 4 files and the second at 50%, overall progress is (1 + 0.5) / 4 =
				// 0.375.
				OnProgressHandle((index + www.progress) / list.Count, www.progress);
				yield return null;
			}
			if (string.IsNullOrEmpty(www.error))
			{
				string path = StartCore.main.dataPath + data.name;
				// Missing parent folders are created first, since File.WriteAllBytes does not
				// create them.
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, www.bytes);
			}
			else
			{
				// A failed file is only logged; nothing is written and the next file starts.
				Debug.LogError("DownloadManager: " + data.url + " : " + www.error);
			}
			index++;
			OnProgressHandle((float)index / list.Count, 1f);
		}
		coroutine = null;
		if (endAction != null)
		{
			endAction();
		}
	}
}
