/*
 * Item requests. Owned items come from the u_item user table, and using an item posts its id,
 * effect, count and character to the server.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// アイテムの API
/// </summary>
public class CItem
{
	/// <summary>
	/// 持っているアイテム
	/// </summary>
	public void getUserItems(MonoBehaviour owner, Action<List<CIUserItem>> result)
	{
		NetworkManager.Instance.UserTable<CIUserItem>(owner, "u_item", result);
	}

	/// <summary>
	/// アイテムを count 個使う（ストーリーチケットは id 8）。効果はサーバーで決まる
	/// </summary>
	public void useItem(MonoBehaviour owner, int itemId, Constants.ITEM_EFECT_TYPE effectType, int count, int characterId, Action<bool> result)
	{
		JsonData param = new JsonData();
		param["item_id"] = itemId;
		param["effect_type"] = (int)effectType;
		// The count is sent under the key value.
		param["value"] = count;
		param["character_id"] = characterId;
		NetworkManager.Instance.Post(owner, "useItem", param, null, result);
	}
}
