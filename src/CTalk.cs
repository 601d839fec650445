/*
 * Talk requests. Intimacy points come from the u_talk_point user table, and the talks covering an
 * episode are found in the master list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 会話（親密度）の API
/// </summary>
public class CTalk
{
	/// <summary>
	/// メインキャラクターのルートでの、あるキャラクターとの親密度（まだなければ 0 の1件）
	/// </summary>
	public void GetCharacterTalkPoint(MonoBehaviour owner, int mainCharacterId, int characterId, Action<List<CIUserTalkPoint>> result)
	{
		NetworkManager.Instance.UserTable<CIUserTalkPoint>(owner, "u_talk_point", (rows) =>
		{
			if (rows == null)
			{
				result(null);
				return;
			}
			List<CIUserTalkPoint> points = rows.FindAll(a => a.main_character_id == mainCharacterId && a.character_id == characterId);
			// A missing row is replaced by a new entry for the pair whose talk_point stays 0, so a
			// non-null table always yields at least one entry.
			if (points.Count == 0)
			{
				CIUserTalkPoint point = new CIUserTalkPoint();
				point.main_character_id = mainCharacterId;
				point.character_id = characterId;
				points.Add(point);
			}
			result(points);
		});
	}

	/// <summary>
	/// キャラクターの、その話数を含む会話（マスタ）
	/// </summary>
	public void GetTalkIdFromEpisode(MonoBehaviour owner, int characterId, int progress, Action<List<CIMstTalk>> result)
	{
		result(DataControllerBase.GetMasterTalk().FindAll(a => a.character_id == characterId && a.episode_from <= progress && progress <= a.episode_to));
	}
}
