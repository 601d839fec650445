/*
 * Returns the rows of the u_clothing user table, and none of the filter arguments is passed to the
 * table read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クローゼット（持っている服）の API
/// </summary>
public class CCloset
{
	/// <summary>
	/// 持っている服。服には種別がないので、種別などの絞り込みはすべて（0）として扱う
	/// </summary>
	public void GetClothingList(MonoBehaviour owner, int category, int type, int characterId, int page, Action<List<CIUserClothing>> result)
	{
		NetworkManager.Instance.UserTable<CIUserClothing>(owner, "u_clothing", result);
	}
}
