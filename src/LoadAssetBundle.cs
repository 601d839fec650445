/*
 * Loads asset bundles by full path, first fetching a missing file under the data path through
 * ResourceManager, caches each loaded bundle by path, and then runs a caller coroutine with it.
 * loadingCount stays raised for each whole load, including the caller's coroutine. This lets
 * ClearAll wait until no load is in progress before unloading every cached bundle and cleaning the
 * download cache. The sprite and BGM helpers build the path as root + name + .unity3d and load the
 * asset of the same name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Core;
using Core.Base;
using Core.Sound;

/// <summary>
/// StartCore.main.dataPath にあるアセットバンドル（なければサーバーから取得）を読み込み、読み込んだバンドルを保持する
/// </summary>
public class LoadAssetBundle : CachedMonoSingleton<LoadAssetBundle>
{
	// 読み込み済みのバンドル（パス → バンドル）
	private Dictionary<string, AssetBundle> cache = new Dictionary<string, AssetBundle>();
	/// <summary>
	/// Counts Load coroutines that have started but not finished, including the time spent in the
	/// caller's action.
	/// </summary>
	private int loadingCount;

	/// <summary>
	/// 読み込み中（読み込んだ後の処理が終わるまで）のバンドルがあるか
	/// </summary>
	public bool IsLoadingAssetBundle
	{
		get { return loadingCount > 0; }
	}

	/// <summary>
	/// アセットバンドルの置き場所（末尾は /）
	/// </summary>
	public static string GetRootPath()
	{
		return StartCore.main.dataPath;
	}

	/// <summary>
	/// バンドルを読み込み、action にそのバンドルを渡してその処理の終わりまで待つ。バンドルがなければ missing を呼ぶ
	/// </summary>
	public void AsyncLoadAssetBundle(string path, Func<AssetBundle, IEnumerator> action, Action missing = null)
	{
		StartCoroutine(Load(path, action, missing));
	}

	private IEnumerator Load(string path, Func<AssetBundle, IEnumerator> action, Action missing)
	{
		loadingCount++;
		AssetBundle ab;
		// A cached entry that compares to null is reloaded as if it were absent.
		if (!cache.TryGetValue(path, out ab) || ab == null)
		{
			// 端末になければサーバーから取得する
			if (!File.Exists(path) && path.StartsWith(GetRootPath()))
			{
				// Only paths under the root are requested from the server, using the part after
				// the root as the resource name; other missing paths go straight to LoadFromFile.
				yield return StartCoroutine(MonoSingleton<ResourceManager>.instance.CoroutineRequestSrvResource(path.Substring(GetRootPath().Length)));
			}
			ab = AssetBundle.LoadFromFile(path);
			// Failed loads are not cached, so a later call tries again.
			if (ab != null)
			{
				cache[path] = ab;
			}
		}
		if (ab == null)
		{
			Debug.LogError("LoadAssetBundle: no bundle " + path);
			if (missing != null)
			{
				missing();
			}
		}
		else
		{
			// Waiting for the caller's coroutine keeps loadingCount raised until its asset work is
			// done.
			yield return StartCoroutine(action(ab));
		}
		loadingCount--;
	}

	/// <summary>
	/// BGM のバンドル（name.unity3d の name という曲）を読み込む
	/// </summary>
	public void LoadBGMInfo(string name, Action<BgmInfo> action)
	{
		// No missing callback is given, so action is never called when the BGM bundle is absent.
		AsyncLoadAssetBundle(GetRootPath() + name + ".unity3d",
			(ab) => { return LoadAsset<AudioClip>(ab, name, (clip) => action(new BgmInfo(name, clip))); });
	}

	/// <summary>
	/// 画像のバンドル（name.unity3d の name という画像）を読み込む。バンドルか画像がなければ null を渡す
	/// </summary>
	public void LoadSprite(string name, Action<Sprite> action)
	{
		AsyncLoadAssetBundle(GetRootPath() + name + ".unity3d",
			(ab) => { return LoadAsset<Sprite>(ab, name, action); }, () => { action(null); });
	}

	private IEnumerator LoadAsset<T>(AssetBundle ab, string name, Action<T> action) where T : UnityEngine.Object
	{
		AssetBundleRequest abr = ab.LoadAsync(name, typeof(T));
		yield return abr;
		// A missing or wrongly typed asset gives null, which is still passed to action after
		// logging; LoadSprite callers get null whether the bundle or the image is missing.
		T asset = abr.asset as T;
		if (asset == null)
		{
			Debug.LogError("LoadAssetBundle: no " + typeof(T).Name + " " + name);
		}
		if (action != null)
		{
			action(asset);
		}
	}

	/// <summary>
	/// 読み込んだバンドルをすべて解放する
	/// </summary>
	/// <param name="unloadAllLoadedObjects">バンドルから読んだアセットも破棄するか</param>
	public void ClearCache(bool unloadAllLoadedObjects)
	{
		foreach (AssetBundle ab in cache.Values)
		{
			if (ab != null)
			{
				ab.Unload(unloadAllLoadedObjects);
			}
		}
		cache.Clear();
	}

	/// <summary>
	/// 読み込み中のものを待ってから、バンドルとそのアセット、ダウンロードのキャッシュをすべて消す
	/// </summary>
	public IEnumerator ClearAllCacheAsCoroutine()
	{
		return ClearAll(null, null);
	}

	/// <summary>
	/// ClearAllCacheAsCoroutine と同じ。終われば endAction、キャッシュを消せなければ errorAction を呼ぶ
	/// </summary>
	public void ClearAllCache(Action endAction, Action errorAction)
	{
		StartCoroutine(ClearAll(endAction, errorAction));
	}

	private IEnumerator ClearAll(Action endAction, Action errorAction)
	{
		while (IsLoadingAssetBundle)
		{
			yield return null;
		}
		// Passing true also destroys assets already loaded from the bundles.
		ClearCache(true);
		// The result of CleanCache decides between endAction and errorAction, but only after
		// unused assets have been released.
		bool cleaned = Caching.CleanCache();
		yield return Resources.UnloadUnusedAssets();
		if (cleaned)
		{
			if (endAction != null)
			{
				endAction();
			}
		}
		else if (errorAction != null)
		{
			errorAction();
		}
	}

	public void UnloadAssetBundle(AssetBundle ab, bool unloadAllLoadedObjects)
	{
		// Iterates a copy because entries are removed during the loop; every key pointing at this
		// bundle is dropped.
		foreach (KeyValuePair<string, AssetBundle> pair in new List<KeyValuePair<string, AssetBundle>>(cache))
		{
			if (pair.Value == ab)
			{
				cache.Remove(pair.Key);
			}
		}
		// The bundle is unloaded even when no cache entry referred to it.
		ab.Unload(unloadAllLoadedObjects);
	}

	/// <summary>
	/// name.unity3d を読み込んでいれば解放する
	/// </summary>
	public void UnloadAssetBundle(string name, bool unloadAllLoadedObjects)
	{
		AssetBundle ab;
		// Uses the same root + name + .unity3d key that LoadSprite and LoadBGMInfo cache under.
		if (cache.TryGetValue(GetRootPath() + name + ".unity3d", out ab) && ab != null)
		{
			UnloadAssetBundle(ab, unloadAllLoadedObjects);
		}
	}
}
