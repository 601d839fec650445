/*
 * Present box requests. Listing and claiming both pass successful responses to CUser.SetNewFlags,
 * so the new-present count stays in step. getPresentAllList with download refreshes first and then
 * reads u_present synchronously.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// プレゼントBOXの API（status 1 が未受け取り、0 が受け取り済み）
/// </summary>
public class CPresent
{
	/// <summary>
	/// 届いたプレゼントを取り直し、新着の数をフラグに残す
	/// </summary>
	public void getNewPresentList(MonoBehaviour owner, Action<bool> result, NetworkTemplate popup = null)
	{
		NetworkManager.Instance.Request(owner, "getNewPresentList", null, popup, (res) =>
		{
			bool success = NetworkManager.IsSuccess(res);
			if (success)
			{
				CUser.SetNewFlags(res);
			}
			result(success);
		});
	}

	/// <summary>
	/// プレゼントすべて。download なら先にサーバーから取り直す
	/// </summary>
	public void getPresentAllList(MonoBehaviour owner, Action<List<CIUserPresent>> result, bool download = true)
	{
		if (!download)
		{
			NetworkManager.Instance.UserTable<CIUserPresent>(owner, "u_present", result);
			return;
		}
		getNewPresentList(owner, (success) =>
		{
			// A failed refresh gives null rather than the stored table.
			result(success ? NetworkManager.ReadUserTable<CIUserPresent>("u_present") : null);
		}, new NetworkTemplate.NonBasePopUp());
	}

	/// <summary>
	/// プレゼントを受け取る。頼んだ未受け取りのものを順にその status（受け取れたら 0）で、ひとつも受け取れなければ空のリスト、通信できなければ null
	/// </summary>
	public void getPresent(MonoBehaviour owner, List<int> uids, Action<List<CIUserPresent>> result)
	{
		JsonData param = new JsonData();
		param["uids"] = new JsonData();
		param["uids"].SetJsonType(JsonType.Array);
		// Each uid becomes one element of a JSON array, and an empty list still sends an empty
		// array.
		foreach (int uid in uids)
		{
			param["uids"].Add(uid);
		}
		NetworkManager.Instance.Request(owner, "getPresent", param, null, (res) =>
		{
			if (!NetworkManager.IsSuccess(res))
			{
				result(null);
				return;
			}
			// Flags are updated before the caller sees the list.
			CUser.SetNewFlags(res);
			result(NetworkManager.ToRecords<CIUserPresent>(res["list"]));
		});
	}
}
