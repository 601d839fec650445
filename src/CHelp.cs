using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// ヘルプの API
/// </summary>
public class CHelp
{
	/// <summary>
	/// ヘルプの種類（m_help の category）
	/// </summary>
	public enum HELP_ID
	{
		SYSTEM = 1,
	}

	/// <summary>
	/// 種類のヘルプ項目すべて（見出しは parent_id 0）。取れなければ空
	/// </summary>
	public void getHelp(MonoBehaviour owner, int category, Action<List<CIMstHelp>> result)
	{
		JsonData param = new JsonData();
		param["category"] = category;
		NetworkManager.Instance.Request(owner, "getHelp", param, null, (res) =>
		{
			result(NetworkManager.IsSuccess(res) ? NetworkManager.ToRecords<CIMstHelp>(res["list"]) : new List<CIMstHelp>());
		});
	}
}
