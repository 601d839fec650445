/*
 * Prepares the data, cache and external storage folders in Awake and exposes them through the
 * static main, with isInit showing that the paths are ready. Each folder is created if it is
 * missing, and its path is given one trailing slash so callers can append file names directly.
 */
using UnityEngine;

namespace Core
{
	/// <summary>
	/// 起動シーンにあり、端末の保存先パスを用意する
	/// </summary>
	public class StartCore : MonoBehaviour
	{
		public static StartCore main { get; private set; }

		public bool isInit { get; private set; }

		/// <summary>
		/// ダウンロードデータと DB の保存先（末尾は /）
		/// </summary>
		public string dataPath { get; private set; }

		/// <summary>
		/// キャッシュ画像の保存先（末尾は /）
		/// </summary>
		public string cachePath { get; private set; }

		/// <summary>
		/// 外部保存先（末尾は /）
		/// </summary>
		public string externalPath { get; private set; }

		void Awake()
		{
			main = this;
			dataPath = Prepare(Application.persistentDataPath);
			cachePath = Prepare(Application.temporaryCachePath);
			externalPath = Prepare(System.IO.Path.Combine(Application.persistentDataPath, "external"));
			isInit = true;
		}

		void OnDestroy()
		{
			// An older instance being destroyed does not clear the reference to a newer one.
			if (main == this)
			{
				main = null;
			}
		}

		private static string Prepare(string path)
		{
			System.IO.Directory.CreateDirectory(path);
			// For example, "/data/app" becomes "/data/app/", and a path that already ends in "/"
			// keeps a single slash.
			return path.TrimEnd('/') + "/";
		}
	}
}
