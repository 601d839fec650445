/*
 * Wraps the album requests. Unlock checks read the u_album user table through NetworkManager,
 * while opening an episode from the album posts its id to the server.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// アルバム（解放したストーリー・スチル・エンディング）の API
/// </summary>
public class CAlbum
{
	/// <summary>
	/// 種別（CConst.ALBUM_TYPE）と ID のものが解放されているか
	/// </summary>
	public void CheckUserAlbum(MonoBehaviour owner, int type, int id, Action<bool> result)
	{
		NetworkManager.Instance.UserTable<CIUserAlbum>(owner, "u_album", (rows) =>
		{
			// A null table counts as not unlocked, and an entry must match both type and id.
			result(rows != null && rows.Exists(a => a.type == type && a.id == id));
		});
	}

	/// <summary>
	/// 解放したものすべて
	/// </summary>
	public void getAllAlbums(MonoBehaviour owner, Action<List<CIUserAlbum>> result)
	{
		NetworkManager.Instance.UserTable<CIUserAlbum>(owner, "u_album", result);
	}

	/// <summary>
	/// アルバムからエピソードを読み返したことを送る（解放していなければ false）
	/// </summary>
	public void OpenAlbumFromEpisode(MonoBehaviour owner, int episodeId, Action<bool> result)
	{
		JsonData param = new JsonData();
		param["episode_id"] = episodeId;
		NetworkManager.Instance.Post(owner, "OpenAlbumFromEpisode", param, new NetworkTemplate.NonBasePopUp(), result);
	}
}
