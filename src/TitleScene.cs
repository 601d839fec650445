/*
 * Drives the title screen. After a delay it plays the title BGM, and its public button handlers
 * lead to the next scene, the opening movie, a resource reset, data migration or mail. NextFlag is
 * the shared lock: every handler returns while it is set, and the failure branches clear it so the
 * user can tap again. For an unregistered user, NextScene registers, enables push messages,
 * downloads resource master data and calls itself again. A registered user goes to the tutorial,
 * to the init scene, or through a profile download and an unsent-purchase upload to the init
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Core.Base;
using Core.Sound;
using Core.Scene;

public class TitleScene : SceneBase {
	public ConvertCordSet ConvertCordSet;

	/// <summary>
	/// プレハブ
	/// </summary>
	public DataConvert DataConvertPrefab;
	//バージョン用テキスト
	public Text versionText;
	//タッチアニメーション
	public TouchAnimation touchAnim;
	//環境表示用テキスト
	public Text envText;

	//BGMステート。音楽の切り替えを自動でする
	private enum BGM_STATE
	{
		STOP,	//止まっている
		PLAY_DEFAULT,	//デフォルトBGM
		PLAY_VOCAL,		//ボーカルBGM
	}
	//一度ボタンをタップしたら、もうタップ出来ない
	private bool NextFlag = false;
	//BGMの再生ステート
	BGM_STATE		mBGMState;

	/// <summary>
	/// シーン名変更
	/// </summary>
	public override string mSceneName
	{
		get { return "01_Title"; }
	}


	/// <summary>
	/// 最初に1フレームだけ回る
	/// </summary>
	/// <returns>The action.</returns>
	public override IEnumerator Wait_Action ()
	{
		yield return 0;
	}

	/// <summary>
	/// The setting is stored as the presence of a key. Enabling adds the key only if it is missing
	/// and disabling deletes it only if present, so repeated calls change nothing.
	/// </summary>
	public static void EnableVocalBGM( bool enable )
	{
		if( CHash.isExistKey(chash_key.TITLE_VOCAL_BGM) == true )
		{
			if( enable == false )
			{
				CHash.Del( chash_key.TITLE_VOCAL_BGM );
			}
		}
		else
		{
			if( enable == true )
			{
				CHash.Add( chash_key.TITLE_VOCAL_BGM, 1 );
			}
		}
	}

	/// <summary>
	/// 一定時間待ってからタイトルBGMを再生する
	/// </summary>
	private IEnumerator playBGM()
	{
		// Counts frame time down before loading the BGM, so playback starts after the scene has
		// settled.
		float timer = _DEFAULT_STACK_TIME_;
		while( timer > 0 ){ timer -= Time.deltaTime; yield return 0; }

		// PLAY_VOCAL is recorded only when the vocal key exists; otherwise mBGMState keeps its
		// default, STOP. NextScene fades the BGM out only in the vocal state.
		if( CHash.isExistKey(chash_key.TITLE_VOCAL_BGM) == true )
		{
			//ボーカルBGM
			mBGMState = BGM_STATE.PLAY_VOCAL;
			CachedMonoSingleton<LoadAssetBundle>.instance.LoadBGMInfo("bgm_009", (BgmInfo audioclip) =>
				{
					//タイトル以外に音楽が飛んでいる可能性があるので、アイドルだったら再生。
					if( NextFlag == false )
					{
						MonoSingleton<SoundManager>.instance.bgmPlay( audioclip, 1f, false, 0.8f, false);
					}
				});
		}
		else
		{
			CachedMonoSingleton<LoadAssetBundle>.instance.LoadBGMInfo("bgm_009", (BgmInfo audioclip) =>
				{
					//タイトル以外に音楽が飛んでいる可能性があるので、アイドルだったら再生。
					if( NextFlag == false )
					{
						MonoSingleton<SoundManager>.instance.bgmPlay( audioclip, 1f, false, 0.8f, false);
					}
				});
		}
	}

	/// <summary>
	/// Update開始時に回る
	/// </summary>
	public override void UpdateStart_Action ()
	{
		// The BGM coroutine runs alongside the Utiles init and the title-start event.
		StartCoroutine( playBGM() );
		Utiles.Init();
		AdjustManager.SendAdjustEvent ( AdjustManager.eSendEvent.title_start );
	}

	/// <summary>
	/// 通常Update
	/// </summary>
	public override void Update_Action ()
	{
	}

	/// <summary>
	/// シーン切換え前呼び出し
	/// </summary>
	public override IEnumerator Removeing_Action ()
	{
		yield return 0;
	}

	/// <summary>
	/// 指定解像度に変更
	/// </summary>
	public override float GameMainSize_W{get { return 0.01f;}}
	public override float GameMainSize_H{get { return 0.01f;}} 

	/// <summary>
	/// 初期から
	/// </summary>
	public void Next()
	{
		if( NextFlag == true ){ return; }
		// Stops the looping touch animation and locks further taps before the transition begins.
		touchAnim.IsLoop = false;
		NextFlag = true;
		NextScene();
	}

	/// <summary>
	/// 次のシーンへ（未登録ならユーザー登録から）
	/// </summary>
	private void NextScene()
	{
		if( mBGMState == BGM_STATE.PLAY_VOCAL )
		{
			MonoSingleton<SoundManager>.instance.bgmStop( 1.0f );
		}
		//ユーザー登録済みか
		if (CHash.isExistKey(chash_key.USER_REGIST_FLAG) == false || CHash.Get<int>(chash_key.USER_REGIST_FLAG) != 1) {
			CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
			Debug.Log("User Regist");
			CUser userData = new CUser ();
			// The chain fetches a registration key, registers with it, stores the flag, enables
			// push messages and downloads resource master data. Each failure hides the connecting
			// display and clears NextFlag.
			userData.getUserRegistKey (this, (string registKey) => {
				if (string.IsNullOrEmpty (registKey) == false) {
					userData.userRegist (this, registKey, (bool registResult) => {
						if (registResult) {
							// The flag is written as soon as registration succeeds, so if a later
							// step fails, the next tap skips registration.
							CHash.Add (chash_key.USER_REGIST_FLAG, 1);
							CUser profile = new CUser ();

							profile.GetUserOption (this, (CIUserOption option) => {
								option.push_msg = true;

								profile.SetUserOption (this, option, (bool setResult) => {
									if (!setResult) {
										NextFlag = false;
										CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
										return;
									}

									CCommon ccommon = new CCommon();
									ccommon.DownloadResourceMaster(CachedMonoSingleton<DataStorage>.instance, (bool result, string message) =>
										{
											if(result)
											{
												// Called again with the flag now set, so the
												// registered branch runs.
												NextScene();
											}
											else
											{
												NextFlag = false;
												CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
											}
										}, new NetworkTemplate.NonBasePopUp ());
								}, null);
							});
						} else {
							NextFlag = false;
							CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
						}
					}, new NetworkTemplate.NonBasePopUp ());
				} else {
					NextFlag = false;
					CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
				}
			}, new NetworkTemplate.NonBasePopUp ());
		} else {
			// chashStory stays 0 when the key is absent. A value of 0 starts the tutorial, the
			// finished value refreshes the profile first, and any other value goes straight to the
			// init scene.
			int chashStory = 0;
			if (CHash.isExistKey (chash_key.PROLOGUE_CLEAR_FLAG)) {
				chashStory = CHash.Get<int> (chash_key.PROLOGUE_CLEAR_FLAG);
			}
			
			if (chashStory == 0 ) {
				AdjustManager.SendAdjustEvent ( AdjustManager.eSendEvent.title_end );
				//チュートリアル
				CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
				MonoSingleton<TutorialManager>.instance.StartTutorial( chashStory );
			} else if (chashStory != (int)TutorialManager.TutorialType.TUTORIALTYPE_FINISH_TUTORIAL) {
				//TOPへ
				AdjustManager.SendAdjustEvent ( AdjustManager.eSendEvent.title_end );
				CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
				CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Init, Core.Scene.ChangeSceneManager.eChangeType.Fade ,SceneManager.ChangeType.ALLDestory);
			} else {
				CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
				CCommon common = new CCommon ();
				common.downloadUserProfile (CachedMonoSingleton<DataStorage>.instance, (bool res) => {
					if (res) {
						// Continues only after a successful profile download; CheckBuyData changes
						// the scene inside its own callback.
						CheckBuyData();
					} else {
						Debug.LogError ("RefreshUserProfile");
						NextFlag = false;
						CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
					}
				}, new NetworkTemplate.NonBasePopUp ());
			}
		}

	}

	/// <summary>
	/// ムービーへ
	/// </summary>
	public void PlayMove()
	{
		if( NextFlag == true ){ return; }
		NextFlag = true;
		// PlayMove sets NextFlag and never clears it, since the scene changes away.
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._OpeningMovie, Core.Scene.ChangeSceneManager.eChangeType.Fade ,SceneManager.ChangeType.ALLDestory);
	}

	public void ResourceCure()
	{
		if( NextFlag == true ){ return; }
		// NextFlag is held until AllResourceCure calls back, which blocks the other buttons in the
		// meantime.
		NextFlag = true;
		CachedMonoSingleton<AppManager>.instance.AllResourceCure ( () =>{
			//コールバック
			NextFlag = false;
		});
	}

	/// <summary>
	/// データ引き継ぎ
	/// </summary>
	public void DataConvertShow()
	{
		if( NextFlag == true ){ return; }
		NextFlag = true;
		// Set only by the OK callback; OnCloseAction checks it to tell an OK close from any other
		// close.
		bool isOk = false;
		UIPopupWindow mUIPopupWindow = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "引き継ぎ", string.Empty, ConvertCordSet, ()=>{
			//読み込み開始するのでコネクティング表示
			CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
			isOk = true;
			return true;
		});

		mUIPopupWindow.OnCloseAction += ( object data )=>{
			if(isOk == false)
			{
				NextFlag = false;
				return;
			}

			// The closed popup passes back the entered user ID and migration code.
			ConvertCordSet.ConvetDataInfo info = (ConvertCordSet.ConvetDataInfo)data;

			CUser userData = new CUser ();
			//通信開始
			userData.registMigration (this, info.UserID, info.ConvetCode, (CIRegistMigrationInfo migrationInfo) => {
				// Only a non-null reply with result_code 0 proceeds to the confirmation popup.
				if(migrationInfo != null && migrationInfo.result_code == 0)
				{
					bool isConfirmOk = false;

					UIPopupWindow confirmPopup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "引き継ぎ", string.Empty, DataConvertPrefab ,()=>{
						isConfirmOk = true;
						return true;
					});

					DataConvert convertView = (DataConvert)confirmPopup.GetContent();
					// The confirmation shows the migrated account's name, joined as last name and
					// first name.
					convertView.Set(migrationInfo.last_name + " " + migrationInfo.first_name);


					 confirmPopup.OnCloseAction += ( object convertPopData )=>{
						if(isConfirmOk == true)
						{
							userData.confirmMigration(this, migrationInfo.user_id, migrationInfo.regist_key, (bool result) => {
								if(result == true)
								{
									// After confirmation, local state is rewritten as a registered
									// player who has finished the tutorial. Read info is reset,
									// every guide is opened, and cached resources and scenario
									// save data are cleared.
									CHash.Add( chash_key.USER_REGIST_FLAG, 1 );
									CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, (int)TutorialManager.TutorialType.TUTORIALTYPE_FINISH_TUTORIAL);
									CHash.Add( chash_key.TUTORIAL_POPUP_FLAG, 1 );
									Utiles.setReadInfoId(0);
									MonoSingleton<UseGuidManager>.instance.AllOpenFlag();

									Utiles.dataResourceClear();

									ScenarioSaveData scenarioSaveData = new ScenarioSaveData();
									scenarioSaveData.AllClear();

									// The user options are reset to fixed values before being
									// saved.
									userData.GetUserOption(this, (CIUserOption optionData) =>{
										optionData.vibration = true;
										optionData.my_page_menu = 1;
										optionData.push_msg = true;
										optionData.my_page_menu_type = 0;
										optionData.still_id = 0;
										userData.SetUserOption(this, optionData, (bool optionResult) =>{
											if(optionResult == true)
											{
												// Whether or not the option save succeeds, the app
												// resets after the result popup closes.
												UIPopupWindow resultPop = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "引き継ぎ", "引き継ぎが完了しました。\n再起動します。", null, null, null);
												resultPop.OnCloseAction += ( object _ ) =>
												{
													NextFlag = false;
													CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
													CachedMonoSingleton<AppManager>.instance.ResetApplication();
												};
											}
											else
											{
												UIPopupWindow resultPop = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "引き継ぎ", "引き継ぎに失敗しました。", null, null, null);
												resultPop.OnCloseAction += ( object _ ) =>
												{
													NextFlag = false;
													CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
													CachedMonoSingleton<AppManager>.instance.ResetApplication();
												};
											}
										}, new NetworkTemplate.NonBasePopUp ());
									});
								}
								else
								{
									NextFlag = false ;
									CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
								}
							}, new NetworkTemplate.NonBasePopUp ());
						}
						else
						{
							NextFlag = false;
							CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
						}
					};
				}
				else
				{
					NextFlag = false ;
					CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
				}
			}, new NetworkTemplate.NonBasePopUp ());
		};
	}

	/// <summary>
	/// Moves to the init scene only inside the callback of SendUnsentBuyData.
	/// </summary>
	void CheckBuyData()
	{
		MonoSingleton<PurchaseManager>.instance.SendUnsentBuyData(()=>{
			AdjustManager.SendAdjustEvent ( AdjustManager.eSendEvent.title_end );
			CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
			CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Init, Core.Scene.ChangeSceneManager.eChangeType.Fade ,SceneManager.ChangeType.ALLDestory);
		});
	}

	public void SendMail()
	{
		// SendMail checks NextFlag but does not set it, so it can be tapped again.
		if( NextFlag == true ){ return; }

		CachedMonoSingleton<AppManager>.instance.MakeMail();
	}
}
