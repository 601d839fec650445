/*
 * Runs after a story episode. Outside album and prologue modes it reads the saved scenario and
 * waits for the event flag and main character. When the previous scene is "_Story", it records the
 * ticket count and favourability and then saves progress through EpisodeManager. NextCheck then
 * either calls CheckStartScenario once the character's progress reaches LastStoryProgress, or
 * opens the result popup comparing old and new favourability and tickets, with mypage and next
 * buttons. IsEventEpisodeAsCoroutine and getMainCharacter turn the callback-based lookups into
 * coroutines that can be waited on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StoryResult : SceneBase 
{
	// Stryポップ
	public StoryResultPopup storyResultPop;
	/// <summary>
	/// Static, so these values outlive this scene instance. NextCheck reads nextEpisode, the episode
	/// that saveProgress answers (the one just cleared), for its progress.
	/// </summary>
	private static int nextEpisode = -1;
	/// <summary>
	/// Before-save ticket count and favourability, set only when arriving from "_Story"; any other
	/// arrival passes the values from the last such run, or -1 if there was none.
	/// </summary>
	private static int lastTicket = -1;
	private static int lastFab = -1;

	public override bool mAutomaticTransition
	{
		get
		{
			return true;
		}
	}

	public override string mSceneName {
		get {
			return "04_StoryResult";
		}
	}
	
	public override IEnumerator Wait_Action ()
	{
		yield return 0;
	}

	public override void UpdateStart_Action ()
	{

		// Album and prologue playback end through EpisodeManager and never show the result popup.
		if(Core.Base.MonoSingleton<EpisodeManager>.instance.IsAlbumMode)
		{
			Core.Base.MonoSingleton<EpisodeManager>.instance.EndAlubum(true);
		}
		else if(Core.Base.MonoSingleton<EpisodeManager>.instance.IsPrologueMode)
		{
			Core.Base.MonoSingleton<EpisodeManager>.instance.EndPrologue();
		}
		else
		{
			this.StartCoroutine(StartStoryResult());
		}
	}

	private IEnumerator StartStoryResult()
	{
		// ロード中
		Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.CreateLoadingBG(LoadingBG.Type.TOWER, transform.Find("UI/Canvas"));
		Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowConnecting(0f);

		string lastScene = CHash.Get<string>(chash_key.PREV_SCENE);
		// シナリオセーブデータから取得
		var saveData = new ScenarioSaveData();
		saveData.Load(Core.Save.eSaveUnitType.System);
		// The saved scenario name is parsed as the numeric scenario id.
		int scenarioId = System.Convert.ToInt32(saveData.ScenarioName);
		int SendType = 0;
		bool isEvent = false;
		CIUserCharacter mainChara = null;
		CUser user = new CUser();
		CIUserProfile UserProfile;

		// イベントストーリーかどうか
		yield return StartCoroutine(IsEventEpisodeAsCoroutine(scenarioId, (a) =>{
			isEvent = a;
		}));

		// メインキャラを取得
		yield return StartCoroutine(getMainCharacter((a) =>{
			mainChara = a;
		}));
			
		// The banner is created only after the tutorial has ended and while story_progress is
		// below LastStoryProgress - 1. For example, if LastStoryProgress were 10, progress 8 gets
		// a banner and 9 does not.
		if(Core.Base.MonoSingleton<TutorialManager>.instance.NowState() == TutorialManager.eTutorialState.End)
		{
			if(mainChara.story_progress < CommonUtils.LastStoryProgress - 1)
			{
				Core.Base.CachedMonoSingleton<AppManager>.instance.CreateBanner();
			}
		}

		user.getUserProfile(this, delegate (CIUserProfile profile)
		{
			UserProfile = profile;

			if (lastScene == "_Story")
			{
				// These are read before SaveProgress runs, so they are the pre-clear values the
				// popup compares against.
				lastTicket = DataCommon.getStoryCurrentData(UserProfile.story_vitality, UserProfile.story_vitality_update);
				lastFab = mainChara.favorability;
			}

			Core.Base.MonoSingleton<EpisodeManager>.instance.GetScenarioData(scenarioId, (episode, scenarioInfo) =>
			{

				// SendType stays 0 unless the scenario has a left or right option and the save
				// recorded one of those two choices.
				if(scenarioInfo.Exists((a) => a.type == (int)scenario_info_type.OPTION_LEFT || a.type == (int)scenario_info_type.OPTION_RIGHT))
				{
					if(saveData.SelectType == (int)scenario_info_type.OPTION_LEFT || saveData.SelectType == (int)scenario_info_type.OPTION_RIGHT)
					{
						SendType = saveData.SelectType;
					}
				}
				var Choice = Core.Base.MonoSingleton<EpisodeManager>.instance.IsGoodChoice(SendType, scenarioInfo);
				
				if (lastScene == "_Story")
				{
					Debug.Log("SendType:" + Core.Extension.EnumExtension.IndexToEnum<scenario_info_type>(SendType).ToString());
					
					// The mission counter keyed by this character's id is reset to 0 before
					// progress is saved.
					CHash.Add(EpisodeManager.KEY_MISSION_STORY + mainChara.id, 0);
					
					Core.Base.MonoSingleton<EpisodeManager>.instance.SaveProgress(SendType, (saveResult) =>
					{
						// A null save result stops here and no popup is opened.
						if (saveResult == null)
							return;

						nextEpisode = saveResult.episode_id;

						StartCoroutine(NextCheck(scenarioId, episode.name, Choice, lastFab, lastTicket, isEvent, saveResult.side_tutorial_flag));
					});  
					
				}
				else
				{
					StartCoroutine(NextCheck(scenarioId, episode.name, Choice, lastFab, lastTicket, isEvent));
				}
			});
			
			
		});
		
		yield return 0;
	}
	
	/// <summary>
	/// isEvent and the main character are fetched again and overwrite the arguments; maxFab is the
	/// master character's happy_favorability.
	/// </summary>
	private IEnumerator NextCheck(int scenarioId, string clearTitle, StoryResultPopup.eChoiceType Choice, int oldfavorability, int oldticket, bool isEvent, int isSideStory = 0)
	{
		// イベントストーリーかどうか
		yield return StartCoroutine(IsEventEpisodeAsCoroutine(scenarioId, (a) =>{
			isEvent = a;
		}));

		CIUserCharacter mainChara = null;
		// メインキャラを取得
		yield return StartCoroutine(getMainCharacter((a) =>{
			mainChara = a;
		}));

		int maxFab = 0;
		int fab = 0;
		CUser user = new CUser();
		
		var mastCharaList = DataControllerBase.GetMasterCharacter(this);
		var mastChara = mastCharaList.Find((a)=> a.id == mainChara.id);
		
		maxFab = mastChara.happy_favorability;
		fab = mainChara.favorability;

		// At or beyond LastStoryProgress no popup is shown; CheckStartScenario is called instead.
		if(mainChara.story_progress >= CommonUtils.LastStoryProgress)
		{
			Core.Base.MonoSingleton<EpisodeManager>.instance.CheckStartScenario();
		}
		else
		{
			user.getUserProfile(this, (CIUserProfile profile) =>
			{
				// The ticket count is read now, after saving, and pairs with oldticket in the
				// popup.
				int ticket = DataCommon.getStoryCurrentData(profile.story_vitality, profile.story_vitality_update);
					
				Core.Base.MonoSingleton<EpisodeManager>.instance.GetScenarioData(nextEpisode, (episode, scenarioInfo) =>
				{
					bool ChapterClear = false;
					// Progress divisible by 5 marks a chapter clear: 5 and 10 do, 7 does not.
					if(episode.episode_progress % 5 == 0)
					{
							ChapterClear = true;// チャプタークリアも見る
					}
					// The first-story tutorial flag is set to 1 for progress 1 or lower while it
					// is not yet positive.
					if(episode.episode_progress <= 1 && CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_1_STORY) <= 0)
					{
						CHash.Add(chash_key.MYPAGE_TUTORIAL_1_STORY, 1);
					}
					

					System.Action Action = () =>
					{
						var miniWindow = UIPopupWindow.Open(clearTitle + "クリア", storyResultPop);
						var content = (StoryResultPopup)miniWindow.GetContent();

						// The choice section is shown whenever Choice is not None.
						content.Set(ChapterClear, !(Choice == StoryResultPopup.eChoiceType.None), Choice, null, oldfavorability, fab,  maxFab,
							0, 0, oldticket, ticket, mainChara.id);

						// プロローグじゃなくて最後のほうじゃない場合だけ次へ
						if(episode.episode_progress < CommonUtils.LastStoryProgress - 1)
						{
							Core.Base.CachedMonoSingleton<AppManager>.instance.SetBannerButtonStart(true);
						}

						// ボタン
						Sprite buttonSprite = Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_ui_common)[(int)Core.Atlas.AtlasTable._Common.eui_common.common_mypage_btn];
						// The mypage button changes to _MyPage with a fade and destroys the
						// banner.
						miniWindow.addOriginalButton("", buttonSprite, 0, 0, () =>
						{
							Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
							Core.Base.CachedMonoSingleton<AppManager>.instance.BannerDestroy();
							return true;
						}).SetFontSize(20);

						miniWindow.OnOpenAction += () =>
						{
						};

						// The saved choice is cleared once the popup is built, so the next result
						// does not reuse it. The save is reloaded from storage, not taken from
						// saveData.
						ScenarioSaveData save_data = new ScenarioSaveData();
						save_data.Load(Core.Save.eSaveUnitType.System);

						// 選択肢を削除
						save_data.StoryOptionClear();

						save_data.Save(Core.Save.eSaveUnitType.System);

						// 教えて♡設定
						if(CHash.isExistKey(chash_key.PROLOGUE_CLEAR_FLAG))
						{
							// When the prologue flag equals the SCENARIO tutorial state, the
							// tutorial advances one step.
							if(CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG) == (int)TutorialManager.eTutorialState.SCENARIO)
							{
								Core.Base.MonoSingleton<TutorialManager>.instance.NextTutorial();
							}

							// Still inside the prologue-flag block, the next button is added
							// unless this is progress 5 while MYPAGE_TUTORIAL_2 is 0 or less. The
							// button destroys the banner and runs CheckStartScenario, whose
							// callback changes to _MyPage.
							if(!(episode.episode_progress == 5 && CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_2) <= 0))
							{
								buttonSprite = Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_ui_common)[(int)Core.Atlas.AtlasTable._Common.eui_common.common_next_btn];
								miniWindow.addOriginalButton("", buttonSprite, 0, 0, () =>
								{
									Core.Base.CachedMonoSingleton<AppManager>.instance.BannerDestroy();
									Core.Base.MonoSingleton<EpisodeManager>.instance.CheckStartScenario(() =>
									{
										Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
										return true;
									});
									return true;
								}).SetFontSize(20);
							}
						}
					};

					Action();
				});
			});
		}
		
		yield return 0;
	}

	private IEnumerator IsEventEpisodeAsCoroutine(int scenarioId, System.Action<bool> result)
	{
		// Polls until the callback clears loop, then waits one more frame. If the callback runs at
		// once the wait loop is skipped; if it never runs, the coroutine never ends.
		bool loop = true;

		Core.Base.MonoSingleton<EpisodeManager>.instance.IsEventEpisode(scenarioId, (a) =>
		{
			result(a);
			loop = false;
		});

		while (loop)
		{
			yield return 0;
		}

		yield return 0;
	}

	private IEnumerator getMainCharacter(System.Action<CIUserCharacter> result)
	{
		// Same polling pattern as IsEventEpisodeAsCoroutine, here for the main character.
		bool loop = true;

		var user = new CUser();

		user.getMainCharacter(this, (mainChara) =>
		{
			result(mainChara);
			loop = false;
		});

		while (loop)
		{
			yield return 0;
		}

		yield return 0;
	}
	/// <summary>
	/// Updates the scene.
	/// </summary>
	public override void Update_Action (){}

	/// <summary>
	/// This scene is removing action.
	/// </summary>
	public override IEnumerator Removeing_Action ()
	{
		yield return 0;
	}
	
	/// <summary>
	/// This scene is stack in action.
	/// </summary>
	public override IEnumerator StackIn_Action ()
	{
		yield return 0;
	}

	#region Scene
	/// <summary>
	/// Gets the m main size_ w percent.
	/// </summary>
	/// <value>The m main size_ w percent.</value>
	public override float GameMainSize_W
	{
		get { return 0.01f; }
	}
	
	/// <summary>
	/// Gets the m main size_ h percent.
	/// </summary>
	/// <value>The m main size_ h percent.</value>
	public override float GameMainSize_H
	{
		get { return 0.01f; }
	}
	#endregion
}
