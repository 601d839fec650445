/*
 * Character requests. Progress is read synchronously from the u_character user table, and
 * resetting or choosing the main character posts character_id to the server.
 */
using System;
using LitJson;
using UnityEngine;

/// <summary>
/// キャラクター（相手役）の API
/// </summary>
public class CCharacter
{
	/// <summary>
	/// キャラクターの進行状況（user.db から。なければ null）
	/// </summary>
	public CIUserCharacter getCharacterInfo(int characterId)
	{
		// Find returns the first row with that id, or null when none matches.
		return NetworkManager.ReadUserTable<CIUserCharacter>("u_character").Find(a => a.id == characterId);
	}

	/// <summary>
	/// キャラクターのストーリーを最初からにする
	/// </summary>
	public void resetCharacter(MonoBehaviour owner, int characterId, Action<bool> result, NetworkTemplate popup = null)
	{
		JsonData param = new JsonData();
		param["character_id"] = characterId;
		NetworkManager.Instance.Post(owner, "resetCharacter", param, popup, result);
	}

	/// <summary>
	/// 相手役のキャラクターを選ぶ
	/// </summary>
	public void setMainCharacter(MonoBehaviour owner, int characterId, Action<bool> result, NetworkTemplate popup = null)
	{
		JsonData param = new JsonData();
		param["character_id"] = characterId;
		NetworkManager.Instance.Post(owner, "setMainCharacter", param, popup, result);
	}
}
