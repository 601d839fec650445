/*
 * Drives story progress for the player's main character, covering the prologue, regular episodes,
 * ending and album replays, and decides mission and side-story unlock state from master and user
 * data. Episode and scenario lookups go through one shared CEpisode instance created in
 * OnInitialize, and they answer by callback. StartScenario checks story status, ticket vitality
 * and next progress before switching to the story scene. It stores the next-story info, which
 * SaveProgress sends once and then clears. Mode flags are set when a story scene is entered and
 * cleared by the matching End method, which also picks the next scene; several boolean helpers
 * read values set inside callbacks and return right after the call, so those callbacks must run
 * before the call returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Constants;
using UniRx;
using System;

/// <summary>
/// エピソード進行
/// </summary>
public class EpisodeManager : Core.Base.MonoSingleton<EpisodeManager>
{

	//ビュー・ミッション画面での遷移先キー
	public const string KEY_MISSION_STORY = "ViewMissionStory";

	/// <summary>
	/// Created in OnInitialize and used by every episode lookup below, so OnInitialize must run
	/// before any public method here is called.
	/// </summary>
	private CEpisode m_Episode = null;
	// 次のストーリー情報
	private CINextStoryInfo m_NextStoryInfo = null;

	private int CharacterId = -1;

	/// <summary>
	/// ミッションタイプ
	/// </summary>
	public enum eMissionType
	{
		None = 0,	//なし
		Avatar,		//アバターミッション
		Talk,		//会話ポイントミッション
		Game,		//ゲームミッション
		EventGame,	//イベントゲームミッション
		Harlem,		//ハーレムミッション
		Ending,		//最終話
	}

	/// <summary>
	/// ミッションクリアタイプ
	/// </summary>
	public enum eMissionClearType
	{
		/// <summary>
		/// ChkMission reports NotClear when a mission exists but its condition is not met, and None
		/// when there is no mission or no current episode.
		/// </summary>
		NotClear = -1,	//未クリア
		None = 0,		//なし
		Normal,			//普通
		Special,		//特別
	}

	//アルバムモードか？
	public bool IsAlbumMode { get; private set; }
	//プロローグモードか？
	public bool IsPrologueMode { get; private set; }

	public bool IsMissionStoryMode { get; private set; }

	private EpisodeManager.ResUIClass uiInitPop = null;

	/// <summary>
	/// Resets the three mode flags and builds the shared CEpisode.
	/// </summary>
	protected override void OnInitialize()
	{
		IsAlbumMode = false;
		IsPrologueMode = false;
		IsMissionStoryMode = false;
		m_Episode = new CEpisode();
	}

	/// <summary>
	/// プロローグ開始
	/// </summary>
	/// <param name="prologue_id"></param>
	public void StartPrologue(int prologue_id, bool PrologueDownload,bool stopBgm=true)
	{
		// Everything in the callback waits for the episode lookup to answer; the returned episode
		// itself is not used.
		m_Episode.getEpisodeToId(this, prologue_id, (CIMstEpisode mstEpisode) =>
		{
			UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
			SceneManager.instance.ChangeScene(SceneList.eScene._Story, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
			if (stopBgm)
			{
				Core.Sound.SoundManager.instance.bgmStop(0.8f);
			}
			// The prologue writes to save slot -1, while StartScenario and StartAlbum write to
			// slot 0.
			var saveData = new ScenarioSaveData();
			saveData.Load(-1);
			saveData.ScenarioName = prologue_id.ToString();
			saveData.Save(-1);
			// Set only after the scene change is requested; EndPrologue does nothing unless this
			// is true.
			IsPrologueMode = true;
			if(PrologueDownload){
				StartCoroutine(DownloadRes());
			}
		}
		);
	}
	/// <summary>
	/// Waits 0.1 s and then for the scene change to finish, so getNowScene below is read after the
	/// switch.
	/// </summary>
	IEnumerator DownloadRes(){
		yield return new WaitForSeconds(0.1f);
		while(Core.Scene.ChangeSceneManager.instance.IsUse){
			yield return 0;
		}

		uiInitPop = new ResUIClass ();
		// One step in total, so the check's own 0–1 progress maps straight onto the bar: with
		// maxCount 1 and nowCount 0, a progress of 0.4 shows as 0.4.
		uiInitPop.SetMax (1);
		bool isInitLoop = true;
		Core.Base.MonoSingleton<ResourceManager>.instance.CheckAllResource (Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene (), true, 
			() => {
				uiInitPop.ChangeProgress(1.0f);
				isInitLoop = false;
			}, delegate(int now, int max, float Progress) {
				uiInitPop.ChangeProgress (Progress);
			});
		// Polls once per frame until the completion callback clears the flag; the progress
		// callback only updates the bar.
		while (isInitLoop) {
			yield return 0;
		}
		isInitLoop = true;
		// Raises nowCount to 1, which with maxCount 1 sets InitProgress to 1.0.
		uiInitPop.AddCount ();
	}

	/// <summary>
	/// プロローグ終了
	/// </summary>
	public void EndPrologue()
	{
		// Outside the prologue this returns at once, so a second call cannot cancel downloads or
		// advance the tutorial again.
		if (IsPrologueMode == false)
		{
			return;
		}
		IsPrologueMode = false;
		Core.Base.MonoSingleton<ResourceManager>.instance.DownloadCancel();
		// Tests every frame and acts on the first frame with no scene change in use; Take(1) ends
		// the subscription, so NextTutorial runs once.
		Observable.EveryUpdate()
			.Where(_ => !Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.IsUse)
			.Take(1)
			.Subscribe(_ =>
			{
				TutorialManager.instance.NextTutorial();
			});
	}

	/// <summary>
	/// ミッションがあるか
	/// </summary>
	/// <param name="infos"></param>
	/// <returns></returns>
	private bool IsMision(List<CIMstScenarioInfo> infos)
	{
		// True when any entry has one of the types 4, 5, 7, 8, 9 or 11 that ChkMissionType
		// recognises.
		if (ChkMissionType(infos) != eMissionType.None)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// ミッションタイプ取得
	/// </summary>
	/// <param name="infos"></param>
	/// <returns></returns>
	public eMissionType ChkMissionType(List<CIMstScenarioInfo> infos)
	{
		//アバターミッションか？
		if (infos.Exists(a =>
		{
			// The checks run in a fixed order and the first match wins: a list holding types 7 and
			// 8 yields Talk, not Game. Ending is never returned by this method.
			if (a.type == 4 || a.type == 4 || a.type == 5)
			{
				return true;
			}
			return false;
		}))
		{
			return eMissionType.Avatar;
		}

		//会話ポイントミッションか？
		if (infos.Exists(a =>
		{
			if (a.type == 7)
			{
				return true;
			}
			return false;
		}))
		{
			return eMissionType.Talk;
		}

		//ミニゲームミッションか？
		if (infos.Exists(a =>
		{
			if (a.type == 8)
			{
				return true;
			}
			return false;
		}))
		{
			return eMissionType.Game;
		}

		//ハーレムミッションか？
		if (infos.Exists(a =>
		{
			if (a.type == 9)
			{
				return true;
			}
			return false;
		}))
		{
			return eMissionType.Harlem;
		}

		//イベントミッションか？
		if (infos.Exists(a =>
		{
			if (a.type == 11)
			{
				return true;
			}
			return false;
		}))
		{
			return eMissionType.EventGame;
		}
		// Also the result for an empty list, since Exists is false for every check.
		return eMissionType.None;
	}

	/// <summary>
	/// 所持キャラの次の特別パートシナリオを取得
	/// </summary>
	/// <param name="result"></param>
	public void GetScenarioData(System.Action<CIMstEpisode, List<CIMstScenarioInfo>> result, bool EventFlg = false)
	{
		CUser user = new CUser();
		user.getMainCharacter(this, mainChara =>
		{
			// A story_progress of 0 gives the callback two nulls, which ChkMission and
			// EventChkMission turn into None.
			if (mainChara.story_progress != 0)
			{
				// Looks up the episode at the main character's current progress, then its scenario
				// info rows, and calls result only after the second lookup answers.
				m_Episode.getEpisode(this, mainChara.id, mainChara.story_progress, 1, sortNowEpisode =>
				{
					m_Episode.getScenarioInfo(this, sortNowEpisode.scenario_info_id, (scenarioInfos) =>
					{
						result(sortNowEpisode, scenarioInfos);
					});
				});
			}
			else
			{
				result(null, null);
			}
		});
	}

	public void GetScenarioDataChara(int chara_id, Action<CIMstEpisode, List<CIMstScenarioInfo>> result)
	{
			CCharacter cChara = new CCharacter();
			// Unlike GetScenarioData, reads the character by id from local character data and has
			// no zero-progress branch, so the lookup runs even when story_progress is 0.
			CIUserCharacter mainChara = cChara.getCharacterInfo(chara_id);
			m_Episode.getEpisode(this, mainChara.id, mainChara.story_progress, 1, sortNowEpisode =>
			{
				m_Episode.getScenarioInfo(this, sortNowEpisode.scenario_info_id, (scenarioInfos) => {
					result(sortNowEpisode, scenarioInfos);
				});
			});
	}

	/// <summary>
	/// 指定IDのシナリオを取得
	/// </summary>
	/// <param name="result"></param>
	public void GetScenarioData(int ScenarioId,System.Action<CIMstEpisode, List<CIMstScenarioInfo>> result)
	{
		// Looks up by episode id instead of by character progress; the second step matches the
		// other overload.
		m_Episode.getEpisodeToId(this,ScenarioId, (nowEpisode=>{
			m_Episode.getScenarioInfo(this, nowEpisode.scenario_info_id, (scenarioInfos) =>
			{
					result(nowEpisode, scenarioInfos);
			});
		}));
	}

	/// <summary>
	///  マエストリア進行状況更新
	/// </summary>
	/// <param name="scenarioType"></param>
	/// <param name="result"></param>
	public void SaveProgress(int scenarioType, System.Action<CISaveStoryResultInfo> result)
	{
		// m_NextStoryInfo is set only when StartScenario switches to a new episode; without it
		// nothing is sent and result is never called.
		if (m_NextStoryInfo == null)
		{
			return;
		}
		m_Episode.saveProgress(this, m_NextStoryInfo.story_key, scenarioType, result);
		// Cleared right after the request is made, so each stored entry is saved at most once.
		m_NextStoryInfo = null;
	}

	/// <summary>
	/// ミッションチェック
	/// Resultに値があるかどうかでミッションがあったことがわかる
	/// </summary>
	public void ChkMission(System.Action<eMissionClearType, CIMstEpisode, List<CIMstScenarioInfo>> result)
	{
		GetScenarioData((nowEpisode, scenarioInfos) =>
		{
			// With no current episode (progress 0), None is reported with null data.
			if (nowEpisode == null || scenarioInfos == null)
			{
				result(eMissionClearType.None, null, null);
				return;
			}

			//ミッションがない
			if (!IsMision(scenarioInfos))
			{
				result(eMissionClearType.None, nowEpisode, scenarioInfos);
				return;
			}

			eMissionType missionType = ChkMissionType(scenarioInfos);
			// Avatar and Harlem missions are always reported as NotClear here, with no further
			// check.
			if (missionType == eMissionType.Avatar ||
				missionType == eMissionType.Harlem)
			{
				result(eMissionClearType.NotClear, nowEpisode, scenarioInfos);
				return;
			}
			else if (missionType == eMissionType.Game)
			{
				CUser user = new CUser();
				user.getMainCharacter(
					this, mainChara =>
					{
						// Compares the type-8 row's value with game_total_point: a value of 500
						// with a total of 620 gives Normal, and a total of 480 gives NotClear.
						var info = scenarioInfos.Find(a =>
						{
							return a.type == 8;
						});
						if (info.value <= mainChara.game_total_point)
						{
							result(eMissionClearType.Normal, nowEpisode, scenarioInfos);
						}
						else
						{
							result(eMissionClearType.NotClear, nowEpisode, scenarioInfos);
						}
					});
			}
			else if (missionType == eMissionType.Talk)
			{
				CUser user = new CUser();
				user.getMainCharacter(
					this, mainChara =>
					{
						CTalk cTalk = new CTalk();
						// Fetches the main character's talk point with itself, then takes the row
						// whose character and main character ids both match it.
						cTalk.GetCharacterTalkPoint(this, mainChara.id, mainChara.id, pointData =>
						{
							var info = pointData.Find(a =>
							{
								return a.character_id == mainChara.id && a.main_character_id == mainChara.id;
							});
							if (info != null)
							{
								var point = scenarioInfos.Find(a =>
								{
									return a.type == 7;
								});
								// Cleared when the type-7 row's value is at or below that talk
								// point; if no matching talk row comes back, result is not called.
								if (point.value <= info.talk_point)
								{
									result(eMissionClearType.Normal, nowEpisode, scenarioInfos);
								}
								else
								{
									result(eMissionClearType.NotClear, nowEpisode, scenarioInfos);
								}
							}
						});
					});
			}
		});
	}

	/// <summary>
	/// ミッションチェック
	/// Resultに値があるかどうかでミッションがあったことがわかる
	/// </summary>
	public void EventChkMission(System.Action<eMissionClearType, CIMstEpisode, List<CIMstScenarioInfo>> result)
	{
		// Starts the same way as ChkMission, but only the no-episode, no-mission, Avatar and
		// Harlem cases call result.
		GetScenarioData((nowEpisode, scenarioInfos) =>
		{
			if (nowEpisode == null || scenarioInfos == null)
			{
				result(eMissionClearType.None, null, null);
				return;
			}

			//ミッションがない
			if (!IsMision(scenarioInfos))
			{
				result(eMissionClearType.None, nowEpisode, scenarioInfos);
				return;
			}

			eMissionType missionType = ChkMissionType(scenarioInfos);
			if (missionType == eMissionType.Avatar ||
				missionType == eMissionType.Harlem)
			{
				result(eMissionClearType.NotClear, nowEpisode, scenarioInfos);
				return;
			}
		}, true);
	}

	/// <summary>
	/// 終盤チェック
	/// </summary>
	public void CheckStartScenario(UICommonButton.ButtonAction buttonCancelAction = null)
	{
		CUser user = new CUser();
		bool isNormalEnd = false;
		user.getMainCharacter(this, mainChara =>
		{
			var masterChara = DataControllerBase.GetMasterCharacter(this).Find(a => a.id == mainChara.id);

			// At or past the last story progress, the ending flag is set before StartScenario so
			// that it takes the ending branch; below that, StartScenario runs directly.
			if (mainChara.story_progress >= CommonUtils.LastStoryProgress)
			{
				if (mainChara.favorability >= masterChara.happy_favorability)
				{
					isNormalEnd = false;
				}
				else
				{
					isNormalEnd = true;
				}
				Action call = () =>
				{
					EpisodeManager.instance.SetEndingFlag();
					EpisodeManager.instance.StartScenario(false, buttonCancelAction);
				};
				call.Invoke();
				// Runs after StartScenario has been called, and only on the ending path.
				AppManager.instance.BannerDestroy();
			}
			else
			{
				EpisodeManager.instance.StartScenario(false, buttonCancelAction);
			}
		});
	}

	/// <summary>
	/// Blocks re-entry into StartScenario; it is cleared once the status check, the ticket check or
	/// the ending lookup answers.
	/// </summary>
	private bool isStartScenario = false;

	public void StartScenario(bool missionClear = false, UICommonButton.ButtonAction buttonCancelAction = null,bool sideStoryCheck=true,bool stopBgm=true)
	{
		if (isStartScenario)
		{
			return;
		}
		// This return leaves isStartScenario untouched because it has not been set yet.
		if (SceneManager.instance.IsChange)
		{
			return;
		}
		isStartScenario = true;
		Core.Scene.SceneAccessoryManager.instance.ShowConnecting();

		//チケットの残数チェック、進行状況リクエスト、ストーリー画面遷移までの自動遷移
		Action<int> ticketCheck = (int nowEpisodeId) =>
		{
			//チケットチェック
			ChkTicket(
				ticketResult =>
				{
					// Cleared as soon as the ticket result arrives, ahead of the progress request.
					isStartScenario = false;
					if (ticketResult == false)
					{
						Core.Scene.SceneAccessoryManager.instance.HideConnecting();
						// With no vitality left, TicketRecovery offers tickets and, once one is
						// used, calls StartScenario again.
						TicketRecovery(buttonCancelAction, missionClear);
						return;
					}

					//進行状況確認
					m_Episode.getNextProgress(
						this,
						nextEpisode =>
						{
							Core.Scene.SceneAccessoryManager.instance.HideConnecting();
							if (nextEpisode != null)
							{
								if (nextEpisode.result_code == eResultNormal.e_RESULT_OK)
								{
									// The scene changes only when the next episode differs from
									// the id passed in; a first start passes 0, so any nonzero
									// episode id qualifies.
									if (nowEpisodeId != nextEpisode.episode_id)
									{
										if (!SceneManager.instance.IsChange)
										{
											//なんかいろいろ保存しておく
											m_NextStoryInfo = nextEpisode;
											// The next-story info stored just above is what
											// SaveProgress later sends.
											SceneManager.instance.AddChangeSceneParam("LoadingBGRandom", null);
											UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
											SceneManager.instance.ChangeScene(SceneList.eScene._Story, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
											if (stopBgm)
											{
												Core.Sound.SoundManager.instance.bgmStop(0.8f);
											}
											// Slot 0 receives the new episode id as its scenario
											// name.
											var saveData = new ScenarioSaveData();
											saveData.Load(0);
											saveData.ScenarioName = nextEpisode.episode_id.ToString();
											saveData.Save(0);
										}
									}
								}
							}
						},
						new NetworkTemplate.NonBasePopUp()
					);
				}
			);
		};

		CUser user = new CUser();
		user.getMainCharacter(this, mainChara =>
		{
			//ストーリー状態が通常でない場合は接続表示を消して終了
			if (mainChara.story_status != eStoryStatus.e_READY)
			{
				isStartScenario = false;
				Core.Scene.SceneAccessoryManager.instance.HideConnecting();
				return;
			}

			//初めて始めるプロローグであればチケットチェック(エピソードチェックせず最初の話がプロローグ冒頭パート)
			if (mainChara.story_progress == 0)
			{
				ticketCheck.Invoke(0);
				return;
			}
			else
			{
				GetScenarioData((nowEpisode, scenarioInfos) =>
				{
					//最終エピソードのクリアでエピローグか終了へ
					if (mainChara.story_progress == CommonUtils.LastStoryProgress)
					{
						// SetEndingFlag sets this flag; resetting it here makes it apply to one
						// start only.
						if (setEndingFlag)
						{
							setEndingFlag = false;
							m_Episode.getEndingStory(this, nextEpisode =>
							{
								isStartScenario = false;
								Core.Scene.SceneAccessoryManager.instance.HideConnecting();
								// With episode id 0 nothing is played; otherwise the ending plays
								// in album mode and then goes to the story-clear scene.
								if (nextEpisode.episode_id == 0)
								{
									isStartScenario = false;
								}
								else
								{
									StartAlbum(nextEpisode.episode_id, SceneList.eScene._StoryClear);
								}
							}
						);
						}
						else
						{
							isStartScenario = false;
							// Stores 0 under MISSION_CLEAR plus the character id, for example
							// MISSION_CLEAR12 for id 12, before the ticket check.
							CHash.Add("MISSION_CLEAR" + mainChara.id, 0);
							ticketCheck.Invoke(nowEpisode.id);
						}
					}
					else
					{
						CHash.Add("MISSION_CLEAR" + mainChara.id, 0);
						ticketCheck.Invoke(nowEpisode.id);
					}
				}, false);
			}
		});
	}

	/// <summary>
	/// アルバムモード
	/// </summary>
	/// <param name="episode_Id"></param>
	public void StartAlbum(int episode_Id, SceneList.eScene NextScene, int EventId = 0, bool waitSceneEffect = true)
	{
		// Zeroed first and set to the new id only once the lookup answers, so EndAlubum sees 0 if
		// it runs before that.
		StartAlbumId = 0;
		m_Episode.getEpisodeToId(this, episode_Id, (CIMstEpisode mstEpisode) =>
		{
			// The scene EndAlubum moves to after the replay.
			mNextScene = NextScene;
			UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
			SceneManager.instance.ChangeScene(SceneList.eScene._Story, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, waitSceneEffect, EventId);
			Core.Sound.SoundManager.instance.bgmStop(0.8f);
			var saveData = new ScenarioSaveData();
			saveData.Load(0);
			saveData.ScenarioName = episode_Id.ToString();
			saveData.Save(0);
			StartAlbumId = episode_Id;
			IsAlbumMode = true;
		}
		);
	}

	/// <summary>
	/// アルバムモード終了
	/// </summary>
	public void EndAlubum(bool OpenAlbumFlg = false)
	{
		if (IsAlbumMode == false)
		{
			return;
		}
		IsAlbumMode = false;
		if (OpenAlbumFlg)
		{
			CAlbum cAlbum = new CAlbum();
			// With OpenAlbumFlg, the album entry for StartAlbumId is opened first and the move to
			// mNextScene waits for success; on failure, closing the popup resets the application.
			cAlbum.OpenAlbumFromEpisode(this, StartAlbumId, result =>
			{
				if (result)
				{
					SceneManager.instance.ChangeScene(mNextScene, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
				}
				else
				{
					var pop = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "アルバム参照エラー", "アルバムの参照に失敗しました。\nアプリを再起動します。");
					pop.OnCloseAction += (obj) =>
					{
						Core.Scene.ChangeSceneManager.instance.ChangeScene(Core.Scene.ChangeSceneManager.eChangeType.Fade, () =>
						{
							AppManager.instance.ResetApplication();
						});
					};
				}
			}
			);
			return;
		}
		// Without the flag, goes straight to the scene stored by StartAlbum.
		SceneManager.instance.ChangeScene(mNextScene, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
	}

	/// <summary>
	/// サイドストーリーページリスト取得
	/// </summary>
	/// <returns></returns>
	public List<int> GetSideStoryPage()
	{
		List<int> page_list = new List<int>();

		CTalk cTalk = new CTalk();
		CUser cUser = new CUser();
		List<CIMstTalk> TalkList = new List<CIMstTalk>();

		CIUserCharacter chara_info = null;
		// chara_info is read in the next call and page_list is returned right after, so both
		// callbacks must run before their calls return.
		cUser.getMainCharacter(this, info =>
		{
			chara_info = info;
		});

		cTalk.GetTalkIdFromEpisode(this, chara_info.id, chara_info.story_progress, talkList =>
		{
			// Keeps talks whose range covers the current progress, open at the lower end: from 3
			// to 5 matches progress 4 and 5 but not 3.
			TalkList = talkList.FindAll(a => a.episode_from < chara_info.story_progress && a.episode_to >= chara_info.story_progress);
			List<CIMstTalkDetail> talk_detail_list = new List<CIMstTalkDetail>();

			for (int i = 0; i < TalkList.Count; i++)
			{
				talk_detail_list = DataControllerBase.GetMasterTalkDetail(this, "talk_id = " + TalkList[i].talk_id);
				// Keeps only detail rows that point to a side episode.
				talk_detail_list = talk_detail_list.FindAll(a => a.side_episode_id != 0);
				for (int k = 0; k < talk_detail_list.Count; k++)
				{
					if (GetSideStoryClear(chara_info.id, talk_detail_list[k].character_id, talk_detail_list[k].side_episode_id, talk_detail_list[k].side_episode_point))
					{
						// Adds the talk's index in the filtered list once per qualifying detail,
						// so an index can appear more than once.
						page_list.Add(i);
					}
				}
			}
		});

		return page_list;
	}

	/// <summary>
	/// サイドストーリークリア判定
	/// </summary>
	/// <param name="main_id"></param>
	/// <param name="chara_id"></param>
	/// <param name="episode_id"></param>
	/// <param name="episode_point"></param>
	/// <returns></returns>
	private bool GetSideStoryClear(int main_id, int chara_id, int episode_id, int episode_point)
	{
		//開放条件が0以下だったら読めるようにする
		if (episode_point <= 0)
		{
			return false;
		}
		bool SelectBool = false;
		CTalk cTalk = new CTalk();
		cTalk.GetCharacterTalkPoint(this, main_id, chara_id, data =>
		{
			// True means the required point is still above the first returned talk point: required
			// 50 with 30 earned gives true, and 50 with 50 gives false.
			if (episode_point > data[0].talk_point)
			{
				SelectBool = true;
			}
		});

		return SelectBool;
	}

	//サイドストーリー開放されているか？
	public class SideStoryData
	{
		/// <summary>
		/// Filled from the detail row's character_id in the private CheckSideStory.
		/// </summary>
		public int CharacterId { get; set; }

		public CIMstTalkDetail TalkDetail { get; set; }
	}

	/// <summary>
	/// サイドストーリー開放条件チェック
	/// </summary>
	public bool CheckSideStory(int main_id, int side_spisode_id)
	{
		// Ends true only when the side episode is not in the pending list from
		// SideStoryCheckManager, an album row with that id exists, and that row's status is not 1.
		bool SelectBool = true;
		List<SideStoryData> SideList = SideStoryCheckManager(main_id);

		SideList = SideList.FindAll(a => a.TalkDetail.side_episode_id == side_spisode_id);

		if (SideList.Count > 0)
		{
			SelectBool = false;
		}
		else
		{
			CAlbum cAlbum = new CAlbum();
			List<CIUserAlbum> album_list = new List<CIUserAlbum>();

			// album_list is replaced inside the callback and filtered right after, so if
			// getAllAlbums has not answered yet, the empty list makes the result false.
			cAlbum.getAllAlbums(this, res=>{
				album_list = res;
			});
			album_list = album_list.FindAll(a => a.id == side_spisode_id);
			if (album_list.Count > 0)
			{
				if (album_list[0].status == 1)
				{
					SelectBool = false;
				}
			}
			else
			{
				SelectBool = false;
			}
		}

		return SelectBool;
	}

	/// <summary>
	/// アルバム解放チェック
	/// </summary>
	/// <param name="episode_id"></param>
	/// <returns></returns>
	public bool GetAlbumShow(int episode_id)
	{
		// True only when an album row with this id exists and its show_flag is 0; no row gives
		// false.
		bool get_flag = false;
		CAlbum cAlbum = new CAlbum();
		List<CIUserAlbum> album_list = new List<CIUserAlbum>();

		cAlbum.getAllAlbums(this, res=>{
				album_list = res;
			});
		album_list = album_list.FindAll(a => a.id == episode_id);
		if (album_list.Count > 0)
		{
			if (album_list[0].show_flag == 0)
			{
				get_flag = true;
			}
		}
		return get_flag;
	}

	/// <summary>
	/// マイページからボイス再生できるかのチェック
	/// </summary>
	/// <param name="result"></param>
	public void CheckMyPageVoice(System.Action<bool> result)
	{
		CUser cUser = new CUser();
		cUser.getUserProfile(this, profile =>
		{
			// Current vitality is derived from the stored value and its last update time; 0 or
			// less reports false. ChkTicket applies the same test.
			int nowValue = DataCommon.getStoryCurrentData(profile.story_vitality, profile.story_vitality_update);
			if (nowValue <= 0)
			{
				result(false);
				return;
			}
			else
			{
				result(true);
			}
		});
	}

	/// <summary>
	/// ストーリー進行権利があるか
	/// </summary>
	/// <param name="result"></param>
	public void ChkTicket(System.Action<bool> result)
	{
		CUser cUser = new CUser();
		cUser.getUserProfile(this, profile =>
		{
			// Any positive current vitality is enough to start a story.
			int nowValue = DataCommon.getStoryCurrentData(profile.story_vitality, profile.story_vitality_update);
			if (nowValue <= 0)
			{
				result(false);
				return;
			}
			else
			{
				result(true);
			}
		}
		);
	}

	/// <summary>
	/// チケットの召喚
	/// </summary>
	/// <param name="result"></param>
	private void TicketRecovery(UICommonButton.ButtonAction buttonCancelAction = null, bool missionClear = false)
	{
		CItem cItem = new CItem();
		CUser cUser = new CUser();
		cUser.getUserProfile(this, profile =>
		{
			cItem.getUserItems(this, itemResult =>
			{
				// Free and paid tickets are added together; with none, a Yes/No popup offers the
				// ticket shop, and cancelling runs buttonCancelAction.
				int upItemCount = profile.free_ticket + profile.paid_ticket;
				if (upItemCount <= 0)
				{
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NO_YES, "ストーリー", "ストーリーチケットがありません。\nショップへ行きますか？", null, () =>
					{
						UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
						SceneManager.instance.ChangeScene(SceneList.eScene._ShopStoryTicket, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
						return true;
					}, buttonCancelAction);
					return;
				}

				Core.Base.MonoSingleton<UseItemManager>.instance.OpenItemUsePopupSimple(
					"ストーリー", "ストーリーチケットを\n使用しますか？", Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY, upItemCount, 0, (useNum) =>
					{
						// The vitality before use and the ticket total are passed to OpenUseReslut
						// after the item is used.
						int vital = profile.story_vitality;
						cItem.useItem(this, 8, Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY, useNum, profile.main_character_id, useItemResult =>
						{
							if (useItemResult)
							{
								AppManager.instance.OpenUseReslut(upItemCount, vital, useNum, () =>
								{
									// StartScenario runs again with sideStoryCheck false; the
									// earlier call already cleared isStartScenario before
									// TicketRecovery.
									StartScenario(missionClear, buttonCancelAction, false);
								});
							}
						});
						return true;
					}, buttonCancelAction);
			});
		});
	}

	/// <summary>
	/// 選択選択肢を正解か不正解にマッピング
	/// </summary>
	/// <param name="Choice"></param>
	/// <param name="infos"></param>
	/// <returns></returns>
	public StoryResultPopup.eChoiceType IsGoodChoice(int Choice, List<CIMstScenarioInfo> infos)
	{
		// Without an OPTION_LEFT row the result is None, whatever Choice is.
		if (!infos.Exists(a => a.type == (int)scenario_info_type.OPTION_LEFT))
		{
			return StoryResultPopup.eChoiceType.None;
		}
		var correctData = infos.Find(a => a.type == (int)scenario_info_type.OPTION_LEFT);
		var incorrectData = infos.Find(a => a.type == (int)scenario_info_type.OPTION_RIGHT);
		// Whichever of type 1 or type 2 has the larger value is treated as the good choice. A tie
		// makes choice 2 good. A missing type 2 counts as 0, as in GetChoiceValue.
		if (correctData.value > (incorrectData == null ? 0 : incorrectData.value))
		{
			// Left 10 and right 4: choosing left is Good, and any other Choice is Normal.
			if (Choice == (int)scenario_info_type.OPTION_LEFT)
			{
				return StoryResultPopup.eChoiceType.Good;
			}
			else
			{
				return StoryResultPopup.eChoiceType.Normal;
			}
		}
		else
		{
			if (Choice == (int)scenario_info_type.OPTION_RIGHT)
			{
				return StoryResultPopup.eChoiceType.Good;
			}
			else
			{
				return StoryResultPopup.eChoiceType.Normal;
			}
		}
	}

	/// <summary>
	/// 指定の好感度分岐に必要な値を返す
	/// </summary>
	/// <param name="Choice"></param>
	/// <param name="infos"></param>
	/// <returns></returns>
	public int GetChoiceValue(int Choice, List<CIMstScenarioInfo> infos)
	{
		// Returns the value of the first row whose type equals Choice, or 0 when no row matches or
		// the list is empty.
		var correctData = infos.Find(a => a.type == Choice);
		if (correctData == null)
		{
			return 0;
		}
		return correctData.value;
	}

	/// <summary>
	/// サイドストーリー開放条件チェック
	/// </summary>
	public List<SideStoryData> SideStoryCheckManager(int MainCharacter)
	{
		CAlbum cAlbum = new CAlbum();
		CTalk cTalk = new CTalk();
		CCharacter cCharacter = new CCharacter();
		List<SideStoryData> SideStoryIdList = new List<SideStoryData>();

		//会話情報取得
		List<CIMstTalk> resultList = new List<CIMstTalk>();
		// Each step fills its list inside a callback and the next step reads it at once, so the
		// returned list is complete only when those callbacks run before their calls return.
		GetTalkInfo(MainCharacter, cTalk, cCharacter, result => { resultList = result; });
		//会話詳細情報更新
		List<CIMstTalkDetail> TalkDetailList = new List<CIMstTalkDetail>();
		// Details from all talks are merged into one list.
		resultList.ForEach(obj => { GetTalkDetail(obj, result => { TalkDetailList.AddRange(result); }); });
		//会話詳細情報単体解放チェックへ
		TalkDetailList.ForEach(obj =>
		{
			CheckSideStory(obj, cAlbum, cTalk, MainCharacter, result => { SideStoryIdList.AddRange(result); });
		});
		// Holds one entry per detail whose album is still locked and whose talk point is below the
		// required point.
		return SideStoryIdList;
	}

	/// <summary>
	/// 会話情報取得
	/// </summary>
	/// <param name="MainCharacter"></param>
	/// <param name="cCharacter"></param>
	/// <param name="cTalk"></param>
	/// <param name="Inforesult"></param>
	private void GetTalkInfo(int MainCharacter, CTalk cTalk, CCharacter cCharacter, Action<List<CIMstTalk>> Inforesult)
	{
		CIUserCharacter character_info = cCharacter.getCharacterInfo(MainCharacter);
		if (character_info == null)
		{
			// An unknown character leaves Inforesult uncalled, so the caller's list stays empty.
			return;
		}
		cTalk.GetTalkIdFromEpisode(this, MainCharacter, character_info.story_progress, result =>
		{
			Inforesult(result);
		});
	}

	/// <summary>
	/// 会話詳細情報取得
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="Detailresult"></param>
	private void GetTalkDetail(CIMstTalk obj, Action<List<CIMstTalkDetail>> Detailresult)
	{
		// Builds a filter such as "talk_id = 7 and side_episode_id <> 0", which drops rows without
		// a side episode.
		string Where_talk = "talk_id = " + obj.talk_id + " and side_episode_id <> 0";
		List<CIMstTalkDetail> TalkDetailList = DataControllerBase.GetMasterTalkDetail(this, Where_talk);
		Detailresult(TalkDetailList);
	}

	/// <summary>
	/// サイドストーリー解放チェック
	/// </summary>
	/// <param name="TalkDetail"></param>
	/// <param name="MainCharacter"></param>
	/// <param name="cAlbum"></param>
	/// <param name="cTalk"></param>
	/// <param name="Checkresult"></param>
	private void CheckSideStory(CIMstTalkDetail TalkDetail, CAlbum cAlbum, CTalk cTalk, int MainCharacter, Action<List<SideStoryData>> Checkresult)
	{
		List<SideStoryData> SideStoryList = new List<SideStoryData>();
		cAlbum.CheckUserAlbum(this, (int)eCategoryType.e_CategoryStory, TalkDetail.side_episode_id, unlocked =>
		{
			cTalk.GetCharacterTalkPoint(this, MainCharacter, TalkDetail.character_id, talkPoints =>
			{
				if (talkPoints != null)
				{
					// Only the first talk-point row is compared; an entry is added when the album
					// is locked and talk_point is below side_episode_point, for example 20 against
					// 30.
					if (!unlocked && talkPoints[0].talk_point < TalkDetail.side_episode_point)
					{
						var side_story_data = new SideStoryData();
						side_story_data.CharacterId = TalkDetail.character_id;
						side_story_data.TalkDetail = TalkDetail;
						SideStoryList.Add(side_story_data);
					}
				}
			});
		});
		// Called right after the lookups start, so it holds entries only if both callbacks have
		// already run.
		Checkresult(SideStoryList);
	}

	/// <summary>
	/// アバターを現在着ているか
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	private bool CheckWearAvater(int id)
	{
		CCloset cCloset = new CCloset();
		bool result = false;
		// Returns whether the avatar-category clothing list contains this id; the flag is set in
		// the callback, which must run before the return.
		cCloset.GetClothingList(this, (int)Constants.eCategoryType.e_CategoryAvatar, 0, 0, 0, clothings =>
		{
			if (clothings.Exists(a => a.id == id))
			{
				result = true;
			}
			else
			{
				result = false;
			}
		});
		return result;
	}

	/// <summary>
	/// アバターミッションが達成済みか
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	private bool CheckMissionAvater(CIMstShop detail, int charaId)
	{
		CUser cUser = new CUser();
		bool result = true;

		// result starts true and becomes false only when the callback reports no mission item.
		cUser.GetUserMission(this, detail.shop_id, charaId, missionItem =>
		{
			if (missionItem == null)
			{
				result = false;
			}
			else
			{
				result = true;
			}
		});

		return result;
	}


	/// <summary>
	/// アバターミッションが達成済みか
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	private bool CheckEventMissionAvater(CIMstShop detail, int event_id, int charaId)
	{
		CEvent cEvent = new CEvent();
		bool result = true;

		// Same rule as CheckMissionAvater, with the mission looked up per event.
		cEvent.GetUserMission(this, detail.shop_id, event_id, charaId, missionItem =>
		{
			if (missionItem == null)
			{
				result = false;
			}
			else
			{
				result = true;
			}
		});

		return result;
	}


	/// <summary>
	/// 終盤か
	/// </summary>
	/// <returns></returns>
	public bool IsEnding(int charaId = 0)
	{
		// A charaId of 0 stands for the main character, whose id must arrive from getMainCharacter
		// before getCharacterInfo below.
		if (charaId == 0)
		{
			CUser cUser = new CUser();
			cUser.getMainCharacter(this, mainchara =>
			{
				charaId = mainchara.id;
			});
		}

		CCharacter cCharacter = new CCharacter();
		CIUserCharacter character_info = cCharacter.getCharacterInfo(charaId);

		// Any status other than e_READY counts as ending; this is the same status that makes
		// StartScenario stop early.
		return (character_info.story_status != eStoryStatus.e_READY);
	}

	//エンディングフラグ設定
	private bool setEndingFlag = false;

	/// <summary>
	/// エンディングシナリオの場合
	/// </summary>
	public void SetEndingFlag(int SelectEventEnd = 0)
	{
		// Read and reset by StartScenario when story_progress equals the last story progress.
		setEndingFlag = true;
	}

	/// <summary>
	/// Episode id of the album replay; EndAlubum opens its album entry.
	/// </summary>
	private int StartAlbumId = 0;
	/// <summary>
	/// Set by StartAlbum and used by EndAlubum as its destination.
	/// </summary>
	private SceneList.eScene mNextScene;

	//ビュー・ミッション画面かどうか
	public bool IsEventMissionStoryMode = false;

	/// <summary>
	/// エピソードがイベントであるか
	/// </summary>
	public void IsEventEpisode(int episode_id, Action<bool> result)
	{
		m_Episode.getEpisodeToId(this, episode_id, (CIMstEpisode episode) =>
		{
			// Any nonzero event_id marks an event episode.
			if (episode.event_id != 0)
			{
				result(true);
				return;
			}
			result(false);
		}
		);
	}

	/// <summary>
	/// プロローグの00イニシャルGとかそういう
	/// </summary>
	public void IsPrologueGuide(int episode_id, Action<bool> result)
	{
		m_Episode.getEpisodeToId(this, episode_id, (CIMstEpisode episode) =>
		{
			// These four episode types report true; every other type reports false.
			if (episode.type == 10 || episode.type == 16 || episode.type == 18 || episode.type == 11)
			{
				result(true);
				return;
			}
			result(false);
		}
		);
	}

	//======================================インターフェース/共通処理===================================//
	private class ResUIClass : UINetworkPopup
	{
		/// <summary>
		/// Total number of steps; SetMax must set it before ChangeProgress divides by it.
		/// </summary>
		protected int maxCount;
		/// <summary>
		/// Number of finished steps, raised by AddCount.
		/// </summary>
		protected int nowCount;
		public ReactiveProperty<float> InitProgress = new ReactiveProperty<float>(0);

		#region	ネットワークでんでけ⇓
		
		public override void OnNetworkConnectionStart()
		{
			return;
		}
		public override void OnNetworkConnectionEnd()
		{
			return;
		}
		#endregion

		/// <summary>
		/// プログレスバーによる状態表示
		/// </summary>
		/// <param name="percent">0.0f~1.0f</param>
		public override void ChangeProgress(float percent)
		{
			// Each step is 1/maxCount wide: with maxCount 4, nowCount 1 and percent 0.5 the value
			// is 0.25 + 0.125 = 0.375.
			float rate = 1.0f / maxCount;
			InitProgress.Value = (rate * nowCount + rate * percent);
		}

		/// <summary>
		/// 読み込むシーンの数をセットする関数
		/// </summary>
		/// <param name="maxCount"></param>
		public void SetMax(int maxCount)
		{
			this.maxCount = maxCount;
		}
		/// <summary>
		/// 進行カウント関数
		/// </summary>
		public void AddCount()
		{
			this.nowCount += 1;
			// Shows the start of the next step, for example 1.0 after the only step when maxCount
			// is 1.
			this.ChangeProgress(0.0f);
		}
	}
}
