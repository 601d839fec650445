/*
 * Applies clothing images to an avatar GameObject. Each sprite entry loaded for an item id is
 * placed on the avatar's child layer of the same name, and the AvatarInfo component on the avatar
 * is told which layer now carries that item. The default outfit lists are read straight from the
 * UserStandResource data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Base;

/// <summary>
/// アバター（着せ替えできる立ち絵）の衣装を着せ替える
/// </summary>
public class AvatarManager : MonoSingleton<AvatarManager>
{
	public enum eBaseType
	{
		female,
		male,
	}

	/// <summary>
	/// 着せ替えの途中か
	/// </summary>
	public bool MAKE_AVATER { get; private set; }

	/// <summary>
	/// 女性アバターの初期衣装
	/// </summary>
	public List<UserStandResource.UserStandResourceData.DefaultClothing> GetFemaleDefalut()
	{
		return UserStandResource.GetUserStandData().female_default;
	}

	/// <summary>
	/// 男性アバターの初期衣装
	/// </summary>
	public List<UserStandResource.UserStandResourceData.DefaultClothing> GetMaleDefalut()
	{
		return UserStandResource.GetUserStandData().male_default;
	}

	/// <summary>
	/// アイテム id の画像を、アバターの同じ名前のレイヤーに置く
	/// </summary>
	public void ChangeAvatar(string id, eBaseType type, GameObject avatar, Action endAction)
	{
		// Set before the asynchronous load and cleared inside its callback, so it stays true while
		// the load is pending.
		MAKE_AVATER = true;
		AssetBundleManager.instance.LoadAvatarData(id, (data) =>
		{
			AvatarInfo info = avatar.GetComponent<AvatarInfo>();
			foreach (AvatarItemSpriteContainer.AvatarItemData.ItemData item in data.Sprites.itemData)
			{
				Transform layer = avatar.transform.FindChild(item.name);
				if (layer == null)
				{
					Debug.LogError("AvatarManager: no layer " + item.name + " on " + type);
					// A missing layer is skipped, and the remaining entries are still applied.
					continue;
				}
				layer.localPosition = item.Pos;
				layer.GetComponent<SpriteRenderer>().sprite = item.Sprite;
				info.CastOnAvatar(id, layer);
			}
			MAKE_AVATER = false;
			if (endAction != null)
			{
				endAction();
			}
		});
	}
}
