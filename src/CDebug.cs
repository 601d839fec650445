/*
 * Debug requests that grant currency, tickets or presents and set the login day or story progress.
 * Most go through Send, which posts a type and value pair, and calls with no meaningful type send
 * 0. SendPresent builds its own body because it also needs an item id.
 */
using System;
using LitJson;
using UnityEngine;

/// <summary>
/// デバッグ用の API（ジュエル・スター・チケット・プレゼントの付与、ログイン日・進行度の設定）
/// </summary>
public class CDebug
{
	/// <summary>
	/// ジュエルを付与する（type 1 は有料、ほかは無料）
	/// </summary>
	public void addJewel(MonoBehaviour owner, int type, int value, Action<bool> result, NetworkTemplate popup = null)
	{
		Send(owner, "addJewel", type, value, result, popup);
	}

	/// <summary>
	/// スターを付与する
	/// </summary>
	public void addStar(MonoBehaviour owner, int value, Action<bool> result)
	{
		// type is fixed at 0 here, as in SetLoginDay and SetStoryProgress.
		Send(owner, "addStar", 0, value, result, null);
	}

	/// <summary>
	/// ストーリーチケットを付与する（type 1 は有料、ほかは無料）
	/// </summary>
	public void addTicket(MonoBehaviour owner, int type, int value, Action<bool> result, NetworkTemplate popup = null)
	{
		Send(owner, "addTicket", type, value, result, popup);
	}

	/// <summary>
	/// プレゼントBOXに送る（type は OBJECT_TYPE）
	/// </summary>
	public void SendPresent(MonoBehaviour owner, int type, int id, int value, Action<bool> result, NetworkTemplate popup = null)
	{
		JsonData param = new JsonData();
		param["type"] = type;
		param["id"] = id;
		param["value"] = value;
		NetworkManager.Instance.Post(owner, "SendPresent", param, popup, result);
	}

	/// <summary>
	/// ログイン日数を設定する（次のログインがその次の日になる）
	/// </summary>
	public void SetLoginDay(MonoBehaviour owner, int value, Action<bool> result)
	{
		Send(owner, "SetLoginDay", 0, value, result, null);
	}

	/// <summary>
	/// 相手役のストーリー進行度を設定する
	/// </summary>
	public void SetStoryProgress(MonoBehaviour owner, int value, Action<bool> result)
	{
		Send(owner, "SetStoryProgress", 0, value, result, null);
	}

	/// <summary>
	/// Every request body built here has exactly the keys type and value and is posted to the api
	/// name given.
	/// </summary>
	private void Send(MonoBehaviour owner, string api, int type, int value, Action<bool> result, NetworkTemplate popup)
	{
		JsonData param = new JsonData();
		param["type"] = type;
		param["value"] = value;
		NetworkManager.Instance.Post(owner, api, param, popup, result);
	}
}
