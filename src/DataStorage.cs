/*
 * Keeps an in-memory copy of the master tables, keyed by table name. A coroutine fills it: it
 * first waits for the master and user-data downloads, then selects one table per frame. The most
 * recently initialized instance is held in a static field, so the static Loaded and Forget can
 * reach it. Init and Clear both stop any running load before emptying the dictionary. IsInit turns
 * true only after every entry in DataControllerBase.MasterTables has been read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Base;
using UnityEngine;

/// <summary>
/// 端末データの入れ物。起動時に system.db を開き（AwakeInit）、
/// Init でマスタテーブルをメモリに読み込む（DataControllerBase の条件なしの読み込みはここから返る）
/// </summary>
public class DataStorage : CachedMonoSingleton<DataStorage>
{
	/// <summary>
	/// Cleared in OnFinalize only while it still points to this instance, so an older instance
	/// finalizing does not unset a newer one.
	/// </summary>
	private static DataStorage current;

	private Dictionary<string, IList> tables = new Dictionary<string, IList>();
	private Coroutine loading;

	/// <summary>
	/// Init の進み具合（0～1、終われば 1）
	/// </summary>
	public float InitPar { get; private set; }

	/// <summary>
	/// Init が終わったか
	/// </summary>
	public bool IsInit { get; private set; }

	protected override void OnInitialize()
	{
		current = this;
	}

	protected override void OnFinalize()
	{
		if (current == this)
		{
			current = null;
		}
	}

	/// <summary>
	/// 保存先の準備を待って system.db を開き、終わったら onEnd を呼ぶ
	/// </summary>
	public void AwakeInit(Action onEnd)
	{
		StartCoroutine(AwakeInitRoutine(onEnd));
	}

	private IEnumerator AwakeInitRoutine(Action onEnd)
	{
		// The CHash access below runs only once StartCore.main exists and reports isInit.
		while (StartCore.main == null || !StartCore.main.isInit)
		{
			yield return null;
		}
		// system.db を開き、chash テーブルを用意する
		CHash.isExistKey(chash_key.NONE);
		if (onEnd != null)
		{
			onEnd();
		}
	}

	/// <summary>
	/// マスタ（DL_MDB_FLAG が 1 でなければ）とユーザーデータを落とし、
	/// マスタテーブルを1フレームに1つずつ読み込み直す
	/// </summary>
	public void Init()
	{
		// Stopping the previous load keeps it from writing tables into the dictionary after it has
		// been cleared.
		if (loading != null)
		{
			StopCoroutine(loading);
		}
		tables.Clear();
		IsInit = false;
		InitPar = 0;
		loading = StartCoroutine(InitRoutine());
	}

	private IEnumerator InitRoutine()
	{
		CCommon common = new CCommon();
		bool waiting;
		// The master download is skipped only when DL_MDB_FLAG exists and equals 1; a missing key
		// or any other value triggers it.
		if (!CHash.isExistKey(chash_key.DL_MDB_FLAG) || CHash.Get<int>(chash_key.DL_MDB_FLAG) != 1)
		{
			waiting = true;
			// The callback ignores success, so loading carries on after a failed download too.
			common.DownloadResourceMaster(this, (success, message) => { waiting = false; });
			while (waiting)
			{
				yield return null;
			}
		}
		// ユーザーデータは起動ごとに落とす（その日の初めてならログインになり、ログインボーナスが届く）
		waiting = true;
		common.DownloadAllUserData(this, (success, message) => { waiting = false; });
		while (waiting)
		{
			yield return null;
		}
		KeyValuePair<string, Type>[] list = DataControllerBase.MasterTables;
		for (int i = 0; i < list.Length; i++)
		{
			tables[list[i].Key] = DataControllerBase.Select(list[i].Value, SqlDBInstance.MasterDB, list[i].Key, null);
			// Example: with 4 tables, InitPar is 0.25 after the first and 1 after the last.
			InitPar = (float)(i + 1) / list.Length;
			yield return null;
		}
		// Also covers an empty table list, where the loop never runs.
		InitPar = 1;
		IsInit = true;
		loading = null;
	}

	/// <summary>
	/// 読み込んだデータを捨てる（DB を消した・更新した後）
	/// </summary>
	public void Clear()
	{
		if (loading != null)
		{
			StopCoroutine(loading);
			loading = null;
		}
		tables.Clear();
		IsInit = false;
		InitPar = 0;
	}

	/// <summary>
	/// Init で読み込んだテーブルの行（まだなら null）
	/// </summary>
	public static IList Loaded(string table)
	{
		IList rows;
		// Null means there is no live instance, the table has not been read yet, or Forget removed
		// it.
		if (current != null && current.tables.TryGetValue(table, out rows))
		{
			return rows;
		}
		return null;
	}

	/// <summary>
	/// テーブルが書き換わったので、読み込んだ行を捨てる
	/// </summary>
	public static void Forget(string table)
	{
		if (current != null)
		{
			current.tables.Remove(table);
		}
	}
}
