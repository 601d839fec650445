using System;
using UnityEngine;

/// <summary>
/// イベントの API
/// </summary>
public class CEvent
{
	/// <summary>
	/// イベントのアバターミッションの品（ショップの品を持っていればその服、なければ null）
	/// </summary>
	public void GetUserMission(MonoBehaviour owner, int shopId, int eventId, int characterId, Action<CIUserClothing> result)
	{
		new CUser().GetUserMission(owner, shopId, characterId, result);
	}
}
