/*
 * Episode requests. The three lookups search the master lists from DataControllerBase
 * synchronously and invoke the callback before returning, with no network call. Reading a story is
 * a two-step exchange: getNextProgress hands out a story_key, and saveProgress sends that key back
 * with the chosen scenario type.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// エピソードの API。エピソードとシナリオ情報はマスタから、進行はサーバーで決める
/// </summary>
public class CEpisode
{
	/// <summary>
	/// キャラクターの何話目のエピソード（なければ null）
	/// </summary>
	public void getEpisode(MonoBehaviour owner, int characterId, int progress, int type, Action<CIMstEpisode> result)
	{
		// Character, progress and type must all match, and the first matching row is returned.
		result(DataControllerBase.GetMasterEpisode().Find(a => a.character_id == characterId && a.episode_progress == progress && a.type == type));
	}

	/// <summary>
	/// ID のエピソード（なければ null）
	/// </summary>
	public void getEpisodeToId(MonoBehaviour owner, int episodeId, Action<CIMstEpisode> result)
	{
		result(DataControllerBase.GetMasterEpisode().Find(a => a.id == episodeId));
	}

	/// <summary>
	/// エピソードのシナリオ情報（選択肢・ミッションなど）
	/// </summary>
	public void getScenarioInfo(MonoBehaviour owner, int scenarioInfoId, Action<List<CIMstScenarioInfo>> result)
	{
		// An episode links here through CIMstEpisode.scenario_info_id, and no match gives an empty
		// list.
		result(DataControllerBase.GetMasterScenarioInfo().FindAll(a => a.episode_info_id == scenarioInfoId));
	}

	/// <summary>
	/// 次に読むエピソードをもらう（ストーリーチケットを1枚使う）。通信できなければ null
	/// </summary>
	public void getNextProgress(MonoBehaviour owner, Action<CINextStoryInfo> result, NetworkTemplate popup = null)
	{
		NetworkManager.Instance.Request(owner, "getNextProgress", null, popup, (res) =>
		{
			// Only a null response maps to null. Any other response is converted, so result_code
			// in the record carries the outcome.
			result(res == null ? null : NetworkManager.ToRecord<CINextStoryInfo>(res));
		});
	}

	/// <summary>
	/// 読み終えたエピソードを送る（story_key は getNextProgress のもの、scenarioType は選んだ選択肢）
	/// </summary>
	public void saveProgress(MonoBehaviour owner, string storyKey, int scenarioType, Action<CISaveStoryResultInfo> result)
	{
		JsonData param = new JsonData();
		param["story_key"] = storyKey;
		param["scenario_type"] = scenarioType;
		NetworkManager.Instance.Request(owner, "saveProgress", param, null, (res) =>
		{
			result(NetworkManager.IsSuccess(res) ? NetworkManager.ToRecord<CISaveStoryResultInfo>(res) : null);
		});
	}

	/// <summary>
	/// 最終話の後のエンディング（episode_id 0 ならなし）
	/// </summary>
	public void getEndingStory(MonoBehaviour owner, Action<CINextStoryInfo> result)
	{
		NetworkManager.Instance.Request(owner, "getEndingStory", null, null, (res) =>
		{
			// On failure an empty record with episode_id 0 is returned, which reads the same as
			// having no ending.
			result(NetworkManager.IsSuccess(res) ? NetworkManager.ToRecord<CINextStoryInfo>(res) : new CINextStoryInfo());
		});
	}
}
