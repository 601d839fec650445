/*
 * Acts as the application-wide singleton that owns the three UI roots (App, System, Scene), runs
 * one-time system startup, and hosts the handlers that menu buttons call to change scenes or open
 * popups. Startup begins in OnInitialize, which calls SystemInitialize. That asks DataStorage to
 * wake, then runs the SystemLoad coroutine, and only when it finishes are queued callbacks run and
 * IsSystemAwake set. Popups built through OpenTemplateWindow share a DefaultPopup record whose
 * moving flag keeps the open and close coroutines from overlapping. ResetApplication tears down UI
 * children and cached references and reloads scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Scene;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using Mathe;
using Core.Extension;
using Core.Atlas;
using Core.Sound;
using Core;
using UniRx;

/// <summary>
/// アプリのマネージャ.
/// </summary>
public class AppManager : CachedMonoSingleton<AppManager>
{
	/// <summary>
	/// Prefab and component references assigned in the Inspector; the menu handlers pass these to
	/// UIPopupWindow.OpenTemplate or UIPopupWindow.Open as popup contents.
	/// </summary>
	[System.Serializable]
	private class Objects
	{
		public GrobalOptionWindow GrobalOptionWindow;
		public ConvertCordView ConvertCordPrefab;
		public SetPlayerName SetPlayerNamePrefab;
		public SerialInput SerialCordSetBasePrefab;
		public Support SupportBasePrefab;
		public UIInvite InviteBasePrefab;
	}
	[SerializeField]
	private Objects Objs;

	/// <summary>
	/// ビューポート X.
	/// </summary>
	public const float _SCREEN_WIDTH = 640f;


	/// <summary>
	/// ビューポート Y.
	/// </summary>
	public const float _SCREEN_HEIGHT = 1136f;

	/// <summary>
	/// デフォルト品質
	/// </summary>
	private const OptionGraphicQuality.eGraphicQuality DEFAULT_QUALITY = OptionGraphicQuality.eGraphicQuality.Medium;

	/// <summary>
	/// BGMのゲーム内ボリューム.
	/// </summary>
	public const float _BGM_GAME_VOLUME = 1f;

	/// <summary>
	/// SEのゲーム内ボリューム.
	/// </summary>
	public const float _SE_GAME_VOLUME = 0.7f;

	/// <summary>
	/// ジングルのゲーム内ボリューム.
	/// </summary>
	public const float _JINGLE_GAME_VOLUME = 1f;

	/// <summary>
	/// Cached by the MainCamera getter; ResetApplication sets it back to null so the next access
	/// searches again.
	/// </summary>
	private Camera m_mainCamera;	/*!< メインカメラ. */

	/// <summary>
	/// Filled lazily by MainScalableCamera from the main camera and cleared again in
	/// ResetApplication.
	/// </summary>
	private ScalableCamera mScalableCamera;

	/// <summary>
	/// UI.
	/// </summary>
	public AppUI UI = new AppUI();

	/// <summary>
	/// システム初期化終了後
	/// </summary>
	private System.Action SystemInitializeEndAction = delegate() {};

	/// <summary>
	/// システム初期化が終わっているかどうか
	/// </summary>
	private bool IsSystemAwake;

	/// <summary>
	/// メインカメラ
	/// </summary>
	/// <value>The main camera.</value>
	public Camera MainCamera
	{
		get
		{
			// Looked up under this object's own transform by the child name "Main Camera"; Unity's
			// null check is also true for a destroyed camera, so a replaced camera is found again
			// on the next access.
			if (this.m_mainCamera == null)
			{
				// 探す.
				this.m_mainCamera = this.cachedTransform.FindChild("Main Camera").GetComponent<Camera>();
			}
			DebugCommon.ASSERT(this.m_mainCamera != null, "Main Camera not found");

			return this.m_mainCamera;
		}
	}

	/// <summary>
	/// メインカメラに貼り付いているスケーラブルカメラ
	/// </summary>
	/// <value>The main scalable camera.</value>
	public ScalableCamera MainScalableCamera
	{
		get
		{
			if (this.mScalableCamera == null)
			{
				// Goes through MainCamera, so it depends on that getter's lookup of the camera
				// child.
				this.mScalableCamera = this.MainCamera.GetComponent<ScalableCamera>();
			}
			return this.mScalableCamera;
		}
	}

	/// <summary>
	/// 起動時の初期化.
	/// </summary>
	protected override void OnInitialize()
	{
		// The roots are bound here by searching under this object's own transform; AppUI's getters
		// fall back to a scene-wide GameObject.Find only when these references are missing.
		this.UI = new AppUI();
		this.UI.App = this.cachedTransform.FindChild("UI/App").GetComponent<RectTransform>();
		this.UI.System = this.cachedTransform.FindChild("UI/System").GetComponent<RectTransform>();
		this.UI.Scene = this.cachedTransform.FindChild("UI/Scene").GetComponent<RectTransform>();

		// Passing null starts startup without queuing a callback; later callers of
		// SystemInitialize attach their own.
		this.SystemInitialize(null);

		#region DEBUG
		// The debug button is shown only in debug builds and only when neither ScriptCheck nor
		// StillCheck is set, the same pair that also decides whether SystemLoad calls
		// SetResolution.
		if (Utiles.debug
			&& 
			!Utiles.ScriptCheck
			&&
			!Utiles.StillCheck)
		{
			base.transform.FindChild("UI/Core/DebugButton").gameObject.SetActive(true);
		}
		#endregion
	}



	protected override void OnFinalize()
	{
	}

	/// <summary>
	/// システム初期化が必須のMonoバヒヘイビアーの読み込み
	/// </summary>
	public void SystemInitialize(System.Action onCreateAction)
	{
		// 終わっていたらそのまま登録されている動作を実行する
		if(IsSystemAwake)
		{
			// Once startup has finished, a callback runs immediately and synchronously instead of
			// being queued.
			if(onCreateAction != null)
			{
				onCreateAction();
			}

			return;
		}

		// 初期化動作を積んでいく
		if(onCreateAction != null)
		{
			// addAction is declared before the lambda is assigned so the lambda can name itself
			// and unsubscribe after its first run; each queued callback therefore fires once, in
			// the order the callbacks were added.
			System.Action addAction = null;
			addAction += ()=>{
				Debug.Log("onCreateAction");
				onCreateAction();
				SystemInitializeEndAction -= addAction;
			};
			SystemInitializeEndAction += addAction;
		}

		// IsSystemInit stops a second SystemLoad from starting when SystemInitialize is called
		// again while one is still running; such calls only add to the queue.
		if(!IsSystemInit) // システム初期化中でなければ初期化
		{
			IsSystemInit = true;	
			DataStorage.instance.AwakeInit(
				()=>{
				Debug.Log("[SystemInit] Start");
				// コルーチン実行
				// ただし、終了まで待たない
				Observable.FromCoroutine(
					()=>{
							return this.SystemLoad();
					}
				)
				.Subscribe((_)=>{
					// Runs when SystemLoad's coroutine completes. The flags are flipped before the
					// queue is invoked, so a callback that calls SystemInitialize again runs at
					// once rather than being queued. Since the delegate starts as an empty
					// delegate and each callback removes only itself, it is never null here.
					Debug.Log("[SystemInit] End");
					IsSystemInit = false;
					IsSystemAwake = true;

					// ロード後の動作を登録
					SystemInitializeEndAction();
				});
			});
		}
	}
	// システム初期化が終わるまで待機
	private bool IsSystemInit = false;

	// 初期化時に1回呼ばれる
	int CharacterNum = 0;
	/// <summary>
	/// Polls each frame until StartCore.main exists and reports isInit, brings the master and user
	/// databases up to the versions held in Utiles, then loads user options and applies volumes
	/// before optionally lowering the resolution.
	/// </summary>
	IEnumerator SystemLoad()
	{
		Debug.Log("SystemLoad");

		// スタートアップ観察まち
		while(StartCore.main == null || !StartCore.main.isInit)
		{
			yield return 0;
		}
		Debug.Log("StartCore Check End");

		// マスタデータベースバージョンチェック
		Debug.Log("getMasterDBVersion");
		{
			string ver = Utiles.getMasterDBVersion();
			// An empty or differing stored version triggers an update, and the new version is
			// stored only after the update call returns, so a run that stops before that point
			// updates again on the next launch.
			if( string.IsNullOrEmpty(ver) || (ver != Utiles.MASTER_DB_VERSION) )
			{
				Debug.Log("MasterDataBaseUpdate." + ver + "→" + Utiles.MASTER_DB_VERSION );
				Utiles.updateMasterDataBase();
				Utiles.setMasterDBVersion( Utiles.MASTER_DB_VERSION );
			}
		}


		// ユーザーデータベースバージョンチェック
		{
			string ver = Utiles.getUserDBVersion();
			if( string.IsNullOrEmpty(ver) || (ver != Utiles.USER_DB_VERSION) )
			{
				Debug.Log("UserDataBaseUpdate." + ver + "→" + Utiles.USER_DB_VERSION );
				Utiles.updateUserDataBase();
				Utiles.setUserDBVersion( Utiles.USER_DB_VERSION );
			}
		}

		// loop is polled below with one-frame yields until the GetUserOption callback clears it,
		// so the rest of SystemLoad waits for the options.
		bool loop = true;
		CUser api = new CUser();
		api.GetUserOption(this, (CIUserOption result)=> {
			// A missing USER_REGIST_FLAG or any value other than 1 counts as a first run, and the
			// default options are sent back through SetUserOption.
			if (!CHash.isExistKey(chash_key.USER_REGIST_FLAG) || CHash.Get<int>(chash_key.USER_REGIST_FLAG) != 1)
			{
				// 初回の場合
				result.bgm_volume = _BGM_GAME_VOLUME;
				// Stored as 1 rather than _SE_GAME_VOLUME because the game factor is applied
				// below: 1 × 0.7 gives an SE master volume of 0.7.
				result.se_volume  = 1f;
				result.voice_volume = _JINGLE_GAME_VOLUME;
				result.vibration = true;
				result.my_page_menu = 1;
				result.my_page_menu_type = 0;
				api.SetUserOption(this, result, null);
			}

			// ゲーム内ボリュームを展開
			{
				// Stored user volumes are multiplied by the per-channel game constants; a
				// bgm_volume of 0.5 gives 0.5 × 1 = 0.5, while an se_volume of 0.5 gives 0.35.
				MonoSingleton<SoundManager>.instance.bgmSetMasterVolume( result.bgm_volume * _BGM_GAME_VOLUME );
				MonoSingleton<SoundManager>.instance.seSetMasterVolume( result.se_volume * _SE_GAME_VOLUME );
				MonoSingleton<SoundManager>.instance.jingleSetMasterVolume(result.voice_volume * _JINGLE_GAME_VOLUME);
			}
			loop = false;
		});
		while (loop) yield return 0;

		if (!Utiles.ScriptCheck && !Utiles.StillCheck)
		{
			SetResolution();
		}

		yield break;
	}

	/// <summary>
	/// SystemUIのクリア
	/// </summary>
	public void ClearSystemUI()
	{
		// Iterates from the last child down because DestroyImmediate detaches each child at once;
		// counting upward would shift the indices and skip every other child.
		for(int i = this.UI.System.childCount - 1;i >= 0;i--)
		{
			DestroyImmediate(this.UI.System.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// AppUIのクリア
	/// </summary>
	public void ClearAppUI()
	{
		for(int i = this.UI.App.childCount - 1;i >= 0;i--)
		{
			DestroyImmediate(this.UI.App.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// 解像度設定.
	/// </summary>
	public void SetResolution()
	{
		Debug.Log("SetResolution");
		// The standard height is the Medium quality entry. ratio scales the screen down to it and
		// is capped at 1, so screens at or below that height are never upscaled. If the entry were
		// 720 on a 1080×1920 screen, ratio = 720/1920 = 0.375, giving 405×720.
		float standard_height = OptionGraphicQuality.GraphicQualityData[(int) DEFAULT_QUALITY];	 // 基準の縦解像度
		float ratio = standard_height / Screen.height;   // 縦解像度差分
		if (ratio > 1.0f) ratio = 1.0f;
		int width = (int)(Screen.width * ratio);		// 基準の横解像度　を　差分解像度で割る
		int height = (int)(Screen.height * ratio);		// 基準の縦解像度　を　差分解像度で割る
		Screen.SetResolution(width, height, true, 15);	// 15fpsに制限
	}

	/// <summary>
	/// アプリの初期化.
	/// </summary>
	public void ResetApplication()
	{
		// 切り替え中だったらゲームで保存されているデータだけでも初期化
		DataStorage.instance.Clear ();
		// アセットバンドルのキャッシュ削除
		LoadAssetBundle.instance.ClearAllCache(()=>{
			// シーン削除
			int childCount = this.UI.Scene.childCount;
			// Everything below runs inside ClearAllCache's completion callback. Destroy is
			// deferred to the end of the frame, so the children stay in place and indexing upward
			// by the count taken beforehand reaches each one.
			for(int i = 0;i < childCount;i++)
			{
				Transform child = this.UI.Scene.GetChild(i);
				// SceneBlack is kept out of the destruction; its reference in SceneManager is set
				// to null further down instead.
				if(child != SceneManager.instance.SceneBlack.transform)
				{
					Destroy(child.gameObject); // Unity5化で遅いらしいので・・・
				}
			}

			// UIも消しておく
			childCount = this.UI.App.childCount;
			for(int i = 0;i < childCount;i++)
			{
				Transform child = this.UI.App.GetChild(i);
				Destroy(child.gameObject); // Unity5化で遅いらしいので・・・
			}

			childCount = this.UI.System.childCount;
			for(int i = 0;i < childCount;i++)
			{
				Transform child = this.UI.System.GetChild(i);
				Destroy(child.gameObject); // Unity5化で遅いらしいので・・・
			}

			// 削除関係は即参照が外れるように
			m_mainCamera = null;
			// From here until the reload, any code reading AppManager.UI gets null.
			UI = null;
			// Both startup flags are reset so the next SystemInitialize call runs SystemLoad again
			// from the start.
			IsSystemAwake = false;
			mScalableCamera = null;
			IsSystemInit = false;
			SceneManager.instance.SceneBlack = null;
			// ログビューリセット
			DebugLogger.Clear();
			// SQLファイル閉じておく
			SqlDBInstance.closeAllDB();

			// シーン切り替え
			Application.LoadLevel(0);
		}, null);
	}

	/// <summary>
	/// デバッグ用の最終手段。
	/// シーン遷移用UIを出している
	/// </summary>
	public void SceneTest()
	{
		// Adds one button per SceneList.eScene value to a scrolling popup; each button closes the
		// popup and fades to its scene.
		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "シーンを開く", string.Empty);
		popup.SetContent(UIManager.instance.contentPrefab.ScroolContent);
		ScrollObject content = popup.GetContent() as ScrollObject;

		int sceneNum = EnumExtension.GetEnumNum<SceneList.eScene>();
		VerticalLayoutGroup layout = content.transform.FindChild("Scroll/Content").GetComponent<VerticalLayoutGroup>();
		layout.spacing = 5;
		for(int i = 0;i < sceneNum;i++)
		{
			UICommonButton uiButton = GameObject.Instantiate(UIManager.instance.contentPrefab.UIButton);
			uiButton.SetWidth(400);
			uiButton.SetHeight(75);
			// Button i takes its label from ScenePathTable[i] and switches to the enum value at
			// index i, so the table order and the enum order have to match.
			uiButton.SetButtonText(SceneList.ScenePathTable[i].Replace("Scene/", string.Empty));
			uiButton.SetButtunSprite(AtlasTable._Common.eui_common.common_btn_red);

			// A for-loop variable is shared by every closure made in the loop, so i is copied into
			// id; otherwise each button would use the final value, sceneNum.
			int id = i;
			uiButton.SetOnClickLisner(()=>{
				Debug.Log(id);
				uiButton.GetComponentInParent<UIPopupWindow>().Close();
				// シーンチェンジ
				SceneManager.instance.ChangeScene(EnumExtension.IndexToEnum<SceneList.eScene>(id), ChangeSceneManager.eChangeType.Fade);
			});

			content.AddObject(uiButton.gameObject);
		}
	}

	/// <summary>
	/// メニューボタン マイページ
	/// </summary>
	public void menu_btn_mypage()
	{
		// The scene change is requested before UIGrobalMenu is destroyed, the same order the other
		// menu_btn scene handlers use.
		SceneManager.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade);
		// リソース解放
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
	}

	/// <summary>
	/// メニューボタン ストーリー
	/// </summary>
	public void menu_btn_story()
	{
		EpisodeManager.instance.CheckStartScenario();
	}

	/// <summary>
	/// メニューボタン ガチャ
	/// </summary>
	public void menu_btn_gacha_top()
	{
		SceneManager.instance.ChangeScene(SceneList.eScene._Gacha_Top, ChangeSceneManager.eChangeType.Fade);
		// リソース解放
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
	}

	/// <summary>
	/// メニューボタン ショップ
	/// </summary>
	public void menu_btn_shop()
	{
		// Demo mode disables this button, while menu_btn_shop_story_ticket opens the same scene
		// without that check.
		if (Utiles.DemoMode)
		{
			return;
		}

		SceneManager.instance.ChangeScene(SceneList.eScene._ShopStoryTicket, ChangeSceneManager.eChangeType.Fade);
		// リソース解放
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
	}

	/// <summary>
	/// ストーリーチケット 
	/// </summary>
	public void menu_btn_shop_story_ticket()
	{
		SceneManager.instance.ChangeScene(SceneList.eScene._ShopStoryTicket, ChangeSceneManager.eChangeType.Fade);
		// リソース解放
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
	}

	/// <summary>
	/// メニューボタン アイテム
	/// </summary>
	public void menu_btn_item()
	{
		SceneManager.instance.ChangeScene(SceneList.eScene._Item, ChangeSceneManager.eChangeType.Fade);
		// リソース解放
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
	}


	/// <summary>
	/// メニューボタン お知らせ
	/// </summary>
	public void menu_btn_message()
	{
		SceneManager.instance.ChangeScene(SceneList.eScene._Present, ChangeSceneManager.eChangeType.Fade);
		// リソース解放
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
	}

	public void menu_btn_prologue()
	{
		// Master episodes are fetched with a condition string on type; only the first match is
		// used.
		List<CIMstEpisode> episode_list = DataControllerBase.GetMasterEpisode("type = " + ((int)CConst.EPISODE_TYPE.PROLOGUE));

		// 閲覧チエック
		if(episode_list.Count > 0)
		{
			CAlbum album = new CAlbum();
			// StartAlbum runs whatever CheckUserAlbum reports in res, so the prologue plays once
			// the check answers.
			album.CheckUserAlbum(this, (int)CConst.ALBUM_TYPE.PROLOGUE, episode_list[0].id, (bool res) => 
			{
				EpisodeManager.instance.StartAlbum(episode_list[0].id, SceneList.eScene._MyPage, 0, true);
			});
		}
		else
		{
			// なかった場合でもそれなりに見れるようにしておく
			EpisodeManager.instance.StartAlbum(Utiles.PROLOGUE_ID_01, SceneList.eScene._MyPage, 0, true);
		}
	}

	// リワード解決
	public void menu_btn_serial(System.Action act = null)
	{
		if (Utiles.DemoMode)
		{
			return;
		}

		// isOk is set only by the OK callback, so the close handler below can tell OK from Cancel.
		bool isOk = false;
		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "シリアルコード", string.Empty, Objs.SerialCordSetBasePrefab, ()=>
		{
			isOk = true;
			return true;
		});
		popup.OnCloseAction += (data)=>
		{
			// The close data is cast to string and taken as the code entered in the SerialInput
			// content.
			string serialCode = (string)data;
			if (isOk)
			{
				if (string.IsNullOrEmpty(serialCode))
				{
					// An empty code shows an error popup and sends nothing to the server.
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "シリアルコード", "シリアルコード入力エラー");
					return;
				}
				
				CUser api = new CUser();
				api.registSerialCode(this, serialCode, (CIRegistSerialCode result) =>
				                         {
					// Only result_code 0 gives feedback here; a null result or any other code ends
					// silently in this handler, and act runs only from the OK button of the
					// success popup.
					if( result != null )
					{
						// 情報登録済み
						if (result.result_code == 0)
						{
							UIPopupWindow popup2 = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "シリアルコード", string.Format("{0}のシリアルコードを確認しました。\nプレゼントBOXを確認してください。", result.name));
							popup2.addButton("OK", AtlasTable._Common.eui_common.common_btn_red, 0, 0, ()=>{
								if (act != null)
								{
									act();
								}
								return true;
							});
						}
					}
				});
			}
		};
	}

	/// <summary>
	/// アルバム呼び出し
	/// </summary>
	public void menu_btn_album()
	{
		SceneManager.instance.ChangeScene(SceneList.eScene._Album, ChangeSceneManager.eChangeType.Fade);
		// リソース解放
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
	}

	/// <summary>
	/// 友達招待
	/// </summary>
	public void menu_btn_invite()
	{
		if (Utiles.DemoMode)
		{
			return;
		}

		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "友達招待", string.Empty, Objs.InviteBasePrefab);
	}

	/// <summary>
	/// サポート
	/// </summary>
	public void menu_btn_support()
	{
		if (Utiles.DemoMode)
		{
			return;
		}

		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "サポート", string.Empty, Objs.SupportBasePrefab);
		// The Support content found in the popup has Init called after the popup has been built.
		popup.GetComponentInChildren<Support>().Init();
	}


	/// <summary>
	/// オプション
	/// </summary>
	public void menu_btn_option()
	{
		UIPopupWindow pop = UIPopupWindow.Open("Option", Objs.GrobalOptionWindow);
		pop.addOKButton(null, 0, 0, ()=>
		                {
			// On OK, IsSaveFlag is set on the GrobalOptionWindow content taken from the popup.
			MethodChain.Chain(pop.GetContent() as GrobalOptionWindow, (GrobalOptionWindow x)=> {
				x.IsSaveFlag = true;
			});
			return true;
		});
	}

	/// <summary>
	/// INFORMATIOPN
	/// </summary>
	public void menu_btn_info(System.Action act = null)
	{
		CUser api = new CUser();
		// The profile is fetched first so the name form opens filled with the stored last and
		// first name.
		api.getUserProfile(this, (CIUserProfile profile) => 
		{
			// Set by OK; act runs on OK before the entered name is checked.
			bool l_okButton = false;
			UIPopupWindow pop = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "登録情報", string.Empty, Objs.SetPlayerNamePrefab, () => 
			{
				if (act != null)
				{
					act();
				}
				l_okButton = true;
				return true;
            });
			SetPlayerName content = pop.GetContent() as SetPlayerName;
			content.SetName(profile.last_name, profile.first_name);
			pop.OnCloseAction += (object retunData) => 
			{
				// A null return means the content rejected the name: the flag is cleared and an
				// error popup shown. Otherwise the data is a string array whose element 1 and
				// element 0 are passed, in that order, to setUserName.
				if (l_okButton)
				{
					// 空で帰ってき場合はキャンセル
					if (retunData == null)
					{
						l_okButton = false;
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "名前登録エラー", "入力された名前は登録出来ません。入力されていない、もしくは空白が含まれている可能性がございます。\n申し訳ありませんがお名前をご確認の上、再度ご入力下さい。");
					}
					else
					{
						string[] text = retunData as string[];
						CUser user = new CUser();
						user.setUserName(this, text[1], text[0], (bool res)=> 
						{

						});
					}
				}
			};
		});
	}

	/// <summary>
	/// キャラ変更
	/// </summary>
	/// <param name="PushCloseAction">Push close action.</param>
	public void menu_btn_cc(System.Action PushCloseAction = null)
	{
		// PushCloseAction runs right after the scene change is requested and before UIGrobalMenu
		// is destroyed.
		SceneManager.instance.ChangeScene(SceneList.eScene._SwitchChara, ChangeSceneManager.eChangeType.Fade);
		if (PushCloseAction != null)
		{
			PushCloseAction.Invoke();
		}
		// リソース解放
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="charaId">Chara identifier.</param>
	/// <param name="ResetAction">Reset action.</param>
	public void ResetCharacter(int charaId, System.Action ResetAction = null)
	{
		// Local scenario save data is cleared only when the server reports success; on failure
		// neither the save data nor ResetAction is touched.
		CCharacter api = new CCharacter();
		api.resetCharacter(this, charaId , (bool result) => {
			if (result)
			{
				// 保存データ受取
				ScenarioSaveData saveData = new ScenarioSaveData ();
				// Loaded before Clear and Save so the cleared state is written back under the same
				// charaId.
				saveData.Load (charaId);
				// シナリオデータクリア＆保存
				saveData.Clear ();
				saveData.Save (charaId);

				// ハートの数を再取得
				if (UIPartsManager.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader))
				{
					// When the header is loaded, ResetAction waits for its Reload so the caller
					// sees refreshed header values; without a header the action runs at once.
					UIHeader header = UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal) as UIHeader;
					header.Reload(()=>
					{
						if (ResetAction != null)
						{
							ResetAction.Invoke();
						}
					});
				}
				else
				{
					if (ResetAction != null)
					{
						ResetAction.Invoke();
					}
				}
			}
		}, null);
	}

	/// <summary>
	/// データ移行
	/// </summary>
	public void menu_btn_data(System.Action act = null)
	{
		if (Utiles.DemoMode)
		{
			return;
		}

        // The popup text comes from the JSON resource text/ConvertCordPut, mapped into
        // TextMessageData.
        TextAsset file = Resources.Load<TextAsset>("text/ConvertCordPut");
		TextMessageData text = JsonMapper.ToObject<TextMessageData>(file.text);
		// Close does nothing here: a window takes a close only once it has opened.
		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "引き継ぎコード発行", text, () => 
		{
			// OK starts the server sequence in OpenMigrationCodePopUp and then runs act; act does
			// not wait for that sequence.
			OpenMigrationCodePopUp();

			if (act != null)
			{
				act.Invoke();
			}
			return true;
		});
		popup.Close();
	}	

	/// <summary>
	/// Fetches the profile, then requests a migration code, and shows the user_id and the code in
	/// the ConvertCordView popup; a null profile or null code ends the chain with only a log entry.
	/// </summary>
	private void OpenMigrationCodePopUp()
	{
		CUser api = new CUser();
		api.getUserProfile(this, (CIUserProfile userProfile) => 
		                       {
			if( userProfile == null )
			{ 
				Debug.Log("userProfile : " + userProfile);
				return;
			}
			api.publishMigrationCode(this, (string Code)=>  
			{
				if (Code == null)
				{ 
					Debug.Log("Code : " + Code);
					return;
				}
				UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "引き継ぎコード発行", string.Empty, Objs.ConvertCordPrefab);
				ConvertCordView content = popup.GetContent() as ConvertCordView;
				content.Set(userProfile.user_id, Code);
			});
        });
    }

	/// <summary>
	/// プレゼントBOXボタン
	/// </summary>
	public void mypage_btn_present()
	{
		if (Utiles.DemoMode)
		{
			return;
		}

		// 開く前にガイドチェック
		if(MonoSingleton<UseGuidManager>.instance.StartGuid(UseGuidManager.eGuidId.MessageBox, -1))
		{	
			return;
		}
		// Reached only when StartGuid returned false, so a started guide takes precedence over
		// opening the present scene.
		SceneManager.instance.ChangeScene(SceneList.eScene._Present, ChangeSceneManager.eChangeType.Fade);
	}

	/// <summary>
	/// お問合せメール起動.
	/// </summary>
	public void MakeMail()
	{
		// Builds a mailto link from the text/inquiry template: lines are grouped by section
		// markers, the body's {0}–{4} placeholders are filled with user and device values, and the
		// link is opened with Application.OpenURL.
		CUser api = new CUser();
		api.getUserProfile(this, (CIUserProfile userProfile) => 
		{
			if (userProfile == null)
			{
				return;
			}

			TextAsset inquiryData = Resources.Load<TextAsset>("text/inquiry");
			string[] inquiryArray = inquiryData.text.Split('\n');
			string mailtoFormat = "＜mailto＞";
			string subjectFormat = "＜subject＞";
			string bodyFormat = "＜body＞";
			string endFormatText = "―――――――――――――――――――――――――";
			
			string subject = null;
			string subjectBody = null;
			string mailBody = null;
			
			bool readMailto = false;
			bool readSubject = false;
			bool readBody = false;
			// A marker line switches to its section and is itself dropped; the rule line closes
			// any section. Lines in the mailto section are skipped, since the address is set in
			// code below. Lines A and B under the subject marker become the subject "A\nB".
			for (int i = 0; i < inquiryArray.Length; i++)
			{
				if (inquiryArray[i].IndexOf(mailtoFormat) != -1)
				{
					readMailto = true;
				}
				else if (inquiryArray[i].IndexOf(subjectFormat) != -1)
				{
					readSubject = true;
				}
				else if (inquiryArray[i].IndexOf(bodyFormat) != -1)
				{
					readBody = true;
				}
				else if (inquiryArray[i].IndexOf(endFormatText) != -1)
				{
					readMailto = false;
					readSubject = false;
					readBody = false;
				}
				else
				{
					if (readMailto)
					{
						continue;
					}
					else if (readSubject)
					{
						if (subjectBody == null)
						{
							subjectBody = inquiryArray[i];
						}
						else
						{
							subjectBody += "\n" + inquiryArray[i];
						}
					}
					else if (readBody)
					{
						if (mailBody == null)
						{
							mailBody = inquiryArray[i];
						}
						else
						{
							mailBody += "\n" + inquiryArray[i];
						}
					}
				}
			}
			
			string user_id = string.Empty;
			string user_lastname = string.Empty;
			string user_firstname =string.Empty;
			
			user_id = userProfile.user_id;
			user_lastname = userProfile.last_name;
			user_firstname = userProfile.first_name;
			
			
			// Empty profile fields fall back to values stored locally through Utiles.
			if (string.IsNullOrEmpty(user_id))
			{
				user_id = Utiles.getUserID();
			}
			if (string.IsNullOrEmpty(user_lastname))
			{
				user_lastname = Utiles.getUserLastName();
			}
			if (string.IsNullOrEmpty(user_firstname))
			{
				user_firstname = Utiles.getUserFirstName();
			}
			
			// Placeholders map {0} to user id, {1} to last name joined directly to first name, {2}
			// to OS version, {3} to app version and {4} to device model.
			mailBody = mailBody.Replace("{0}", user_id);
			mailBody = mailBody.Replace("{1}", user_lastname + user_firstname);
			mailBody = mailBody.Replace("{2}", Utiles.getOSVersion());
			mailBody = mailBody.Replace("{3}", Utiles.AppVer);
			mailBody = mailBody.Replace("{4}", Utiles.getDeviceModel());
			
			// Each part is passed through Utiles.escape before being joined into the mailto query.
			string url = "mailto:" + Utiles.escape("support@contact.example") + "?subject=" + Utiles.escape(subjectBody) + "&body=" + Utiles.escape(mailBody);
			Application.OpenURL(url);
		});
	}	

	/// <summary>
	/// 全キャラクターの数を取得
	/// </summary>
	/// <returns>The character count.</returns>
	public int GetCharacterNum()
	{
		// A count of 0 or less triggers a server request. If its callback has not run when this
		// method returns, the cached value, 0 on first use, is returned and a later call picks up
		// res.Count; a null response leaves the count unchanged.
		if (this.CharacterNum <= 0)
		{
			CUser api = new CUser();
			api.getCharacterList(this, (List<CIUserCharacter> res) =>
			{
				if (res != null)
				{
					CharacterNum = res.Count;
				}
			});
		}
		return this.CharacterNum;
	}

	/// <summary>
	/// 汎用ポップアップ表示
	/// </summary>
	/// <param name="content">Content.</param>
	/// <param name="OpenAction">Open action.</param>
	/// <param name="CloseAction">Close action.</param>
	public PopupContentBase OpenTemplateWindow(DefaultPopupBase content, System.Action OpenAction = null, System.Action CloseAction = null, System.Action<GameObject> content_action = null)
	{
		// マスクの設定
		Image Mask = this.SetMask();

		// プレハブセット
		PopupContentBase popup = SetContentPrefab(content);

		// ポップアップ情報セット
		DefaultPopup Regist = new DefaultPopup();
		// The record ties the instantiated content, its mask and both callbacks together; the open
		// and close coroutines read and update it, including its moving flag.
		Regist.content = popup;
		Regist.Mask = Mask;
		Regist.position = Vector3.zero;
		Regist.open_action = OpenAction;
		Regist.close_action = CloseAction;

		// Close wiring is set up before the open animation starts, so close buttons already
		// respond while opening, though CloseAnimation exits at once while moving is still true.
		SetCloseAction((DefaultPopupBase)popup, Regist);

		// アニメーション呼び出し
		StartCoroutine(OpenAnimation(Regist, content_action));

		// The returned object is the copy made under UI.System, not the content argument; callers
		// that passed a scene instance destroy it themselves, as OpenReviewPopup and WaitOpen do
		// in content_action.
		return popup;
	}

	/// <summary>
	/// open_sec_rate = 1 / 1 × 0.3 = 0.3; the coroutines advance rate by deltaTime / 0.3, so a full
	/// open or close takes about 0.3 s, and the mask fades over the same time.
	/// </summary>
	const float open_sec = 1f;
	const float open_sec_rate = 1 / open_sec * 0.3f;

	/// <summary>
	/// オープン時の動作追加：ボタンがあるものはこちらで設定
	/// </summary>
	/// <param name="PopupUI">Popup UI.</param>
	/// <param name="popup">Popup.</param>
	public void SetOpenAction(DefaultPopupBase PopupUI, DefaultPopup popup)
	{
		// Attaches a listener to _open_button that starts the close animation for popup.
		if(PopupUI._open_button != null)
		{
			PopupUI._open_button.onClick.AddListener(() =>
			                                          {
				StartCoroutine(CloseAnimation(popup));
			});
		}
		if(PopupUI._open_button)
		{
			PopupUI._open_button.onClick.AddListener(() =>
			                                          {
				StartCoroutine(CloseAnimation(popup));
			});
		}
	}

	/// <summary>
	/// オープンアニメーション
	/// </summary>
	/// <returns>The animation.</returns>
	/// <param name="popup">Popup.</param>
	/// <param name="content_action">Content action.</param>
	private IEnumerator OpenAnimation(DefaultPopup popup, System.Action<GameObject> content_action)
	{
		// A popup already animating is left alone, so a repeated open request is dropped rather
		// than restarting the motion.
		if (popup.moving)
		{
			yield break;
		}
		popup.moving = true;

		// AnchorPointを0にしとく
		popup.content.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

		// rate runs from 0 to 1 and the rotation about Y is 90 × (1 − rate) degrees, so the
		// content turns from edge-on to facing the camera. At 60 fps each frame adds about 0.0167
		// / 0.3 ≈ 0.056, reaching 1 after about 18 frames.
		float rate = 0;
		while (rate < 1)
		{
			rate += Time.deltaTime * (1 / open_sec_rate);

			// On the final step the callbacks run before the rotation is set to 0 and moving is
			// cleared, so a close started from open_action or content_action returns at once.
			if (rate >= 1)
			{
				rate = 1;

				// オープン時の動作
				if (popup.open_action != null)
				{
					popup.open_action.Invoke();
				}

				if (content_action != null)
				{
					content_action(popup.content.gameObject);
				}

				popup.content.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(90 * (1 - rate), new Vector3(0f, 1f, 0f));	
				popup.moving = false;
				yield break;
			}

			popup.content.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(90 * (1 - rate), new Vector3(0f, 1f, 0f));
			yield return 0;
		}

		yield break;
	}

	/// <summary>
	/// クローズ時の動作追加
	/// </summary>
	/// <param name="PopupUI">Popup UI.</param>
	/// <param name="popup">Popup.</param>
	public void SetCloseAction(DefaultPopupBase PopupUI, DefaultPopup popup)
	{
		// Replacing close_action here means a close through PopupCloseAction calls
		// PopupUI.OnCloseAction instead of the CloseAction given to OpenTemplateWindow, while the
		// close buttons keep the original.
		PopupUI.PopupCloseAction = () =>
		{
			popup.close_action = () => { PopupUI.OnCloseAction(); };
			StartCoroutine(CloseAnimation(popup));
		};

		if(PopupUI._close_button != null)
		{
			// Each close button starts the animation directly, without changing close_action.
			PopupUI._close_button.ForEach(btn =>{
				btn.onClick.AddListener(() =>
				                                          {
					StartCoroutine(CloseAnimation(popup));
				});
			});
		}
		if(PopupUI._open_button)
		{
			PopupUI._open_button.onClick.AddListener(() =>
			                                         {
				StartCoroutine(CloseAnimation(popup));
			});
		}
	}

	/// <summary>
	/// クローズアニメーション
	/// </summary>
	/// <returns>The animation.</returns>
	/// <param name="popup">Popup.</param>
	private IEnumerator CloseAnimation(DefaultPopup popup)
	{
		// Ignored while an open or close is running; the popup stays until a later request.
		if (popup.moving)
		{
			yield break;
		}
		popup.moving = true;

		if (popup.Mask != null)
		{
			// The mask fades to alpha 0 over the same 0.3 s as the rotation, ignoring time scale.
			popup.Mask.CrossFadeAlpha(0, open_sec_rate, true);
		}

		// rate falls from 1 to 0, turning the content from 0 to 90 degrees until it is edge-on;
		// close_action runs before the mask and content are destroyed, so it can still reach the
		// content.
		float rate = 1;
		while (rate > 0)
		{
			rate -= Time.deltaTime * (1 / open_sec_rate);

			if (rate <= 0)
			{
				rate = 0;

				if (popup.close_action != null)
				{
					popup.close_action();
				}
				if (popup.Mask != null)
				{
					Destroy(popup.Mask.gameObject); 				
				}
				// DestroyImmediate removes the content at once, while the mask goes through the
				// deferred Destroy.
				DestroyImmediate(popup.content.gameObject);
				popup.moving = false;
				yield break;
			}

			popup.content.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(90 * (1 - rate), new Vector3(0f, 1f, 0f));
			yield return 0;
		}
		
		yield break;
	}

	/// <summary>
	/// ポップアップをAppUIにセット
	/// </summary>
	/// <returns>The content.</returns>
	private PopupContentBase SetContentPrefab(PopupContentBase prefab)
	{
		// Instantiates a copy, parents it under UI.System with worldPositionStays false so it
		// keeps its local layout, resets its scale to 1 and activates it in case the source was
		// inactive.
		PopupContentBase content = GameObject.Instantiate(prefab);
		content.transform.SetParent(CachedMonoSingleton<AppManager>.instance.UI.System, false);
		content.transform.GetComponent<RectTransform>().localScale = Vector3.one;
		content.gameObject.SetActive(true);

		return content;
	}

	/// <summary>
	/// マスクをセット
	/// </summary>
	/// <returns>The mask.</returns>
	private Image SetMask()
	{
		// The mask is parented with its world position kept, so scale, size and position are reset
		// afterwards. Alpha is snapped to 0 and then faded toward 1.5 over 0.3 s.
		GameObject Mask = GameObject.Instantiate(UIManager.instance.prefab.UIMask);
		RectTransform mask_transform = Mask.GetComponent<RectTransform>();
		mask_transform.SetParent(CachedMonoSingleton<AppManager>.instance.UI.System);
		mask_transform.localScale = Vector3.one;
		mask_transform.sizeDelta = new Vector2(0,0);
		mask_transform.anchoredPosition3D = Vector3.zero;
		Image maskImage = Mask.GetComponent<Image>();
		maskImage.CrossFadeAlpha(0, 0, false);
		maskImage.CrossFadeAlpha(1.5f, open_sec_rate, false);
		
		return maskImage;
	}

	/// 汎用ポップアップパブリック
	public class DefaultPopup
	{
		public Image Mask;
		public PopupContentBase content;
		public Button open_button;
		public Button close_button;
		public System.Action open_action;
		public System.Action close_action;
		public Vector3 position;
		/// <summary>
		/// True while an open or close coroutine runs for this popup; both coroutines check it
		/// first and set it.
		/// </summary>
		public bool moving = false;
	}

	#region Review
	/// <summary>
	/// 保存先DL名
	/// </summary>
	private readonly string _review_dl_name = "review_popup.unity3d";

	/// <summary>
	/// prebabの名前
	/// </summary>
	private readonly string _prefab_name = "ReviewPopup";
	/// <summary>
	/// Downloads the popup bundle and ends the current screen effect either way. It shows the popup
	/// only when InitText succeeds and CheckCreateReview allows it; otherwise the downloaded
	/// instance is destroyed.
	/// </summary>
	public void OpenReviewPopup()
	{
		CheckServerResource((GameObject obj) =>
		{
			// ポップアップがあれば
			if (obj != null)
			{
				SceneManager.instance.EndScreenEffect();
				ReviewManager review_prefab = obj.GetComponent<ReviewManager>();
				if (!review_prefab.InitText())
				{
                    GameObject.Destroy(review_prefab.gameObject);
					return;
				}

				if (!CheckCreateReview(review_prefab))
				{
                    GameObject.Destroy(review_prefab.gameObject);
					Debug.Log("ポップアップは表示できません");
					return;
				}

				StartCoroutine(OpenReviewPopup(review_prefab));
			}
			else
			{
				SceneManager.instance.EndScreenEffect();
				Debug.Log("リソースはありません");
			}
		});
	}

	/// <summary>
	/// レビューポップアップを開く
	/// </summary>
	/// <returns>The review popup.</returns>
	private IEnumerator OpenReviewPopup(ReviewManager review_pop)
	{
		// シーンが動作していたらリソースを差し止める
		while (Core.Scene.ChangeSceneManager.instance.IsUse)
		{
			// Waits one frame at a time while a scene change is in use, so the popup never opens
			// during a transition.
			yield return null;
		}

		// Runs once the copy has finished opening: the copy is initialized and the downloaded
		// template instance is destroyed.
		System.Action<GameObject> initialize = delegate(GameObject res) {
			if (res != null)
			{
				res.GetComponent<ReviewManager>().Initialize();
				GameObject.Destroy(review_pop.gameObject);
			}
		};

		OpenTemplateWindow(review_pop, null, null, initialize);
	}
    
	/// <summary>
	/// レビューポップアップリソースを取得する
	/// </summary>
	/// <param name="callback">取得後の動作</param>
    private void CheckServerResource(System.Action<GameObject> callback)
    {	
        // The download base comes from the image environment matching the current environment id;
        // the bundle name is prefixed with /android_ and appended.
        string strurl = Utiles.findImgEnv((Utiles.EnvType)Utiles.getCurrentEnvId()).url;
        Debug.Log("接続先URL : " + strurl);

		// prefab名作成
		string url = this._review_dl_name;
        url = "/android_" + url;

        StartCoroutine(CheckResource(strurl + url, (GameObject result) =>
		{
			callback(result);
		}));
    }

    /// <summary>
    /// リソースの取得
    /// </summary>
    /// <returns>The resource.</returns>
    /// <param name="url">URL.</param>
    private IEnumerator CheckResource(string url, System.Action<GameObject> callback)
    {
		//キャッシュの設定.
		Caching.CleanCache();

		// Because the whole cache is cleaned first, LoadFromCacheOrDownload with version 1 fetches
		// the bundle again on each call instead of reusing a cached copy.
		Debug.Log("リソースURL : " + url);

		// The download waits until Caching.ready before it starts.
		while (!Caching.ready)
		{
			yield return null;
		}

		// リソース取得.
		WWW www = WWW.LoadFromCacheOrDownload(url, 1);

		yield return www;

		string error = www.error;
		if (string.IsNullOrEmpty(error))
		{
			// Unload(false) below frees the bundle but keeps the instantiated object alive.
			AssetBundle bundle = www.assetBundle;
			// If the bundle has no main asset, the prefab is loaded by the name in _prefab_name;
			// either way a new instance is passed to callback before the bundle is unloaded.
			if (bundle.mainAsset == null)
			{
				callback(GameObject.Instantiate(bundle.Load(_prefab_name)) as GameObject);
			}
			else
			{
				//アセットの取得.
				callback(GameObject.Instantiate(bundle.mainAsset) as GameObject);
			}

			//アセットバンドルの解放.
			bundle.Unload(false);
		}
		else
		{
			Debug.Log("エラー : " + error);
			// Any download error reaches callback as null, which OpenReviewPopup treats as no
			// resource.
			callback(null);
		}
		www.Dispose();
    }

	/// <summary>
	/// ポップアップを出していいのかどうか
	/// </summary>
	/// <returns><c>true</c>, if create review was checked, <c>false</c> otherwise.</returns>
	/// <param name="review">Review.</param>
	private bool CheckCreateReview(ReviewManager review)
	{
		// Returns false for a null manager, for a stored version number at or above the current
		// app version, or when the show-time interval has not passed. The interval check runs last
		// because it writes a new timestamp when it passes.
		if (review == null)
		{
			Debug.LogError("prefabがありません");
			return false;
		}

		string hash = string.Empty;
		#region ハッシュの中身からバージョンを確認してチェック
		// hashを取得
		hash = CHash.Get<string>(chash_key.REVIEW_VERSION);
		if(hash != null && hash != string.Empty)
		{
			// Both version strings pass through Mathematics.GetVersion2int so they compare as
			// integers; a null or empty stored value skips this check.
			int build_version = Mathematics.GetVersion2int(Utiles.getAppVer());
			int have_version = Mathematics.GetVersion2int(hash);

			Debug.Log("現在のver : " + build_version);
			Debug.Log("レビューしたver : " + have_version);

			// 1以上は阻止
			if( have_version >= build_version)
			{
				return false;
			}
		}
		#endregion

		#region 時間のチェック
		hash = string.Empty;
		// hash値の取得
		hash = CHash.Get<string>(chash_key.USER_REVIEW_INTERVAL);
		// The interval in hours is the downloaded manager's REVIEW_SHOW_TIME text.
		if (!CheckHashConfig(CONFIG.REVIEW_SHOW_TIME, hash, review.GetParamText(ReviewManager.TEXT_ID.REVIEW_SHOW_TIME)))
		{
			return false;
		}
		#endregion

		return true;
	}

	/// <summary>
	/// ハッシュに保存されたコンフィグIDと比較し
	/// </summary>
	/// <returns><c>true</c>, if hash config was checked, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="hash">Hash.</param>
	/// <param name="hour">Hour.</param>
	private bool CheckHashConfig(CONFIG id, string hash, string hour)
	{
		// ハッシュ値が見つからなければ表示出来るように
		bool is_okey = true;

		// Only REVIEW_SHOW_TIME is handled; any other id returns true.
		switch (id)
		{
			// レビューポップアップを表示出来る時間か
			case CONFIG.REVIEW_SHOW_TIME:
				DateTime now = DateTime.Now;
				#region チェック
				// ハッシュ値の中身は
				// 年,月,日,時,分,秒
				// のデータを入れてる
				// ないとき（基本）はポップアップ出来るように
				if (hash != null && hash != string.Empty)
				{
					// The stored value holds six comma-separated integers in local time: year,
					// month, day, hour, minute and second.
					string[] main = hash.Split(',');
					if (main.Length < 6)
					{
						Debug.LogError("取得した日付データ数は" + main.Length + "個でした");
						// データ数足りてないので飛ばす
						is_okey = false;	
					}

					DateTime clientDate = new DateTime(int.Parse(main[0]), int.Parse(main[1]), int.Parse(main[2]), int.Parse(main[3]), int.Parse(main[4]), int.Parse(main[5]));
					// For an hour value of "72", a timestamp 50 hours old gives TotalHours 50 ≤ 72
					// and blocks the popup without touching the stored time; at 80 hours the check
					// passes and now replaces it, starting a new interval.
					TimeSpan span = now - clientDate;
					// 指示時間と比較
					if(span.TotalHours <= int.Parse(hour))
					{
						Debug.Log("前回表示してから指定期間が経っていません");
						is_okey = false;
					}
					else
					{
						string val = string.Empty;
						val = now.Year.ToString() + "," + now.Month.ToString() + "," + now.Day.ToString() + "," + 
							now.Hour.ToString() + "," + now.Minute.ToString() + "," + now.Second.ToString();
						// 時間を保存
						CHash.Add(chash_key.USER_REVIEW_INTERVAL, val);
					}
				}
				else
				{
					// No stored timestamp allows the popup and saves the current time, so the next
					// check measures from now.
					string val = string.Empty;
					val = now.Year.ToString() + "," + now.Month.ToString() + "," + now.Day.ToString() + "," + 
						now.Hour.ToString() + "," + now.Minute.ToString() + "," + now.Second.ToString();
					// 時間を保存
					CHash.Add(chash_key.USER_REVIEW_INTERVAL, val);
				}
				#endregion
				break;
		}

		return is_okey;
	}
	#endregion

	/// <summary>
	/// バナー設定
	/// </summary>
	public AppliBannerManager _banner;
	private AppliBannerManager m_Banner;

	/// <summary>
	/// バナーがロード終わったかどうか
	/// </summary>
	/// <returns><c>true</c>, if banner load check was ed, <c>false</c> otherwise.</returns>
	public bool CheckBannerLoad()
	{
		// True when no banner has been created or the created one reports LOAD_END; a destroyed
		// banner compares equal to null under Unity's rules and also counts as loaded.
		return m_Banner == null || m_Banner.LOAD_END;
	}

	/// <summary>
	/// バナーを作成
	/// </summary>
	public void CreateBanner()
	{
		// Instantiates the _banner prefab under UI.System; an earlier instance is not destroyed
		// here, only the reference to it is replaced.
		this.m_Banner = GameObject.Instantiate(_banner);
		this.m_Banner.transform.SetParent(UI.System.transform);
		this.m_Banner.transform.localScale = Vector3.one;
		this.m_Banner.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
	}

	/// <summary>
	/// バナーのウィンドウ表示
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void SetBannerButtonStart(bool flag)
	{
		if (this.m_Banner != null)
		{
			if (flag)
			{
				// Moving it to the last sibling index draws it above the other UI.System children
				// before the show starts; false destroys the instance instead of hiding it.
				this.m_Banner.transform.SetSiblingIndex(UI.System.transform.childCount - 1);
				this.m_Banner.BannerShowStart();
			}
			else
			{
				Destroy(this.m_Banner.gameObject);
			}
		}
	}

	/// <summary>
	/// バナー破棄
	/// </summary>
	public void BannerDestroy()
	{
		// Teardown is left to the banner itself; m_Banner is not cleared here.
		if (this.m_Banner != null)
		{
			this.m_Banner.BannerDestroy();
		}
	}

	/// <summary>
	/// ステータスポップアップ表示設定
	/// </summary>
	public StatusPopup _status_pop;

	/// <summary>
	/// アイテム使用結果ポップアップ
	/// </summary>
	public UseResultPopup _result_popup;

	/// <summary>
	/// マイページチュートリアル
	/// </summary>
	public MyPageTutorialManager _tuto_manager;

	/// <summary>
	/// ステータスポップアップを開く
	/// </summary>
	public void OpenStatusPopup()
	{
		if (this._status_pop != null)
		{
			StartCoroutine(WaitOpen());
		}
		else
		{
			Debug.LogError("ステータスポップアップがありません");
		}
	}

	/// <summary>
	/// ステータスポップアップ待機表示
	/// </summary>
	/// <returns>The open.</returns>
	private IEnumerator WaitOpen()
	{
		// The instance loads after Create; once LOAD turns false, a copy is shown through
		// OpenTemplateWindow and this loaded instance is destroyed as soon as the copy has opened.
		StatusPopup popup = GameObject.Instantiate(_status_pop);
		popup.Create();

		// ロード待ち
		while (popup.LOAD)
		{
			yield return null;
		}

		OpenTemplateWindow(popup, null, null, ((GameObject res)=>{ GameObject.DestroyImmediate(popup.gameObject); }));
	}

	/// <summary>
	/// アイテム使用結果を開く
	/// </summary>
	/// <param name="before_have">使用前の所持数</param>
	/// <param name="before_vital">使用前のストーリーチケット数</param>
	/// <param name="use_num">使用数</param>
	/// <param name="act">ストーリーを読む時の動作</param>
	public void OpenUseReslut(int before_have, int before_vital, int use_num, System.Action act)
	{
		// The content is found by its instantiated name UseResulPopup(Clone) under ContentRoot, so
		// this path depends on the prefab's name.
		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "アイテム使用結果", string.Empty, _result_popup);
		UseResultPopup result = popup.transform.FindChild("ContentRoot/UseResulPopup(Clone)").GetComponent<UseResultPopup>();
		// Shown as before→after: with before_have 5, before_vital 1 and use_num 2, the lines read
		// 5→3 and 1→3.
		result.AddDetail("所持数", string.Format("{0}→{1}", before_have, before_have - use_num));
		result.AddDetail("現在のストーリーチケット数", string.Format("{0}→{1}", before_vital, before_vital + use_num));

		// The second button sits at x offset 230 from the first; both run their action and return
		// true.
		popup.addOriginalButton("マイページ", AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)[(int)AtlasTable._Common.eui_common.common_btn_blue], 0, 0, ()=>
		{
			SceneManager.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade);
			return true;
		});
		popup.addOriginalButton("ストーリーを読む", AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)[(int)AtlasTable._Common.eui_common.common_btn_red], 230, 0, ()=>
		{
			act();
			return true;
		});
	}

	/// <summary>
	/// チュートリアル開始
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="act">ロード後の動作</param>
	public void StartTutorial(int type, System.Action act)
	{
		// act runs in the first frame in which the tutorial's LOAD flag is false after
		// Create(type).
		MyPageTutorialManager tutorial = GameObject.Instantiate(_tuto_manager);
		tutorial.Create(type);
		StartCoroutine(TutorialLoadWait(tutorial, act));
	}

	/// <summary>
	/// チュートリアルのロード待ち
	/// </summary>
	private IEnumerator TutorialLoadWait(MyPageTutorialManager prefab, System.Action act)
	{
		while (prefab.LOAD)
		{
			yield return null;
		}
		act();
	}

	/// <summary>
	/// どんな形でも発生する強制リソース再取得処理
	/// </summary>
	public void ResourceCure()
	{
		// Debug builds only; pos++ places the buttons in rows 0 to 4 and the close button in row
		// 5.
		if(Utiles.debug)
		{
			UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "デバッグ", "リソース修復メニュー");
			int pos = 0;
			popup.addButton( "全リソース修復", AtlasTable._Common.eui_common.common_btn_red, 300, pos++, ()=>
				{
					AllResourceCure(null);
					return true;
				});
			
			popup.addButton( "DB修復", AtlasTable._Common.eui_common.common_btn_red, 300, pos++, ()=>
				{
					CureDB();
					return true;
				});

			popup.addButton( "再ダウンロード", AtlasTable._Common.eui_common.common_btn_red, 300, pos++, ()=>
				{
					ResourceOnlyCure();
					return true;
				});

			popup.addButton( "M系修復", AtlasTable._Common.eui_common.common_btn_red, 300, pos++, ()=>
				{
					CureMDB();
					return true;
				});

			popup.addButton( "T系修復", AtlasTable._Common.eui_common.common_btn_red, 300, pos++, ()=>
				{
					CureTDB();
					return true;
				});
			
			popup.addCloseButton(null, 0, pos);
		}
	}

	/// <summary>
	/// 全リソースのダウンロードを開始
	/// </summary>
	public void AllResourceCure(System.Action closeAct = null)
	{
		TextAsset file = Resources.Load<TextAsset>("text/RecoveryInfo");
		TextMessageData text = JsonMapper.ToObject<TextMessageData>(file.text);
		// OK stops BGM and shows a buttonless progress popup. Only after that popup has opened are
		// resources cleared; after 0.5 s it is replaced by a completion popup whose OK runs
		// closeAct and resets the application. Cancel runs closeAct alone.
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "リソース修復", text, ()=>{
			MonoSingleton<SoundManager>.instance.bgmStop(0f);
			TitleScene.EnableVocalBGM(false);
			UIPopupWindow popUp = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "リソースの修復", "リソースを削除中です。");
			// The clear is tied to OnOpenAction so the progress popup is on screen before the work
			// starts.
			popUp.OnOpenAction+= ()=>{
				// リソースクリア
				Utiles.dataResourceClear();
				// ファイルが削除されるまで少し待つ
				StartCoroutine(YieldFunction.WaitYieldFunction(0.5f, ()=>{
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "リソースの修復", "完了しました。", null, ()=>{
						if (closeAct != null)
						{
							closeAct();
						}
						ResetApplication();
						return true;
					});
					popUp.Close();
				}));
			};
			return true;
		}, ()=>{
			if (closeAct != null)
			{
				closeAct();
			}
			return true;
		});
	}

	/// <summary>
	/// DBのみ削除
	/// </summary>
	private void CureDB()
	{
		// Same flow as AllResourceCure but clearing the databases through Utiles.updateDataBase;
		// the reset afterwards happens in every scene.
		UICommonButton.ButtonAction action = ()=>{
			UIPopupWindow popUp = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "リソースの修復", "リソースを削除中です。");
			popUp.OnOpenAction+= ()=>{
				// データベースとバージョン情報を削除
				Utiles.updateDataBase();
				Utiles.setResourceRevisionNo(1);//リビジョン0が入ってしまうと、不具合が起きるので、修理時に1にして入る。

				// ファイルが削除されるまで少し待つ
				StartCoroutine(YieldFunction.WaitYieldFunction(0.5f, ()=>{
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "リソースの修復", "完了しました。", null, ()=>{
						ResetApplication();
						return true;
					});
					popUp.Close();
				}));
			};
			return true;};

		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "DBの修復", "壊れたデータベースを修復します\nプレイデータは削除されません。", null, action);
	}

	/// <summary>
	/// ロゴ・タイトル以外のシーンならアプリを初期化
	/// </summary>
	private void ResetApplicationIfInGame()
	{
		// No reset happens when there is no current scene or when it is 00_Logo or 01_Title.
		if (SceneManager.instance.getNowScene() != null
			&& SceneManager.instance.getNowScene().mSceneName != "00_Logo"
			&& SceneManager.instance.getNowScene().mSceneName != "01_Title")
		{
			ResetApplication();
		}
	}

	/// <summary>
	/// 保存されたリソースのみ削除して再ダウンロード
	/// </summary>
	private void ResourceOnlyCure()
	{
		// Clears stored resources like AllResourceCure, but resets only through
		// ResetApplicationIfInGame.
		UICommonButton.ButtonAction action = ()=>{
			UIPopupWindow popUp = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "リソースの修復", "リソースを削除中です。");
			popUp.OnOpenAction+= ()=>{
				// リソースクリア
				Utiles.dataResourceClear();

				// ファイルが削除されるまで少し待つ
				StartCoroutine(YieldFunction.WaitYieldFunction(0.5f, ()=>{
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "リソースの修復", "完了しました。", null, ()=>{
						ResetApplicationIfInGame();
						return true;
					});
					popUp.Close();
				}));
			};
			return true;};

		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "リソースの修復", "保存されたデータを一旦削除して再度ダウンロードします。\nプレイデータは削除されません。", null, action);
	}

	/// <summary>
	/// T系DBの修復
	/// </summary>
	private void CureTDB()
	{
		UICommonButton.ButtonAction action = ()=>{
			// Only DL_TDB_FLAG is set to 0; no files are removed before the conditional reset.
			CHash.Add(chash_key.DL_TDB_FLAG, 0);
			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "リソースの修復", "完了しました。", null, ()=>{
				ResetApplicationIfInGame();
				return true;
			});
			return true;};

		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "リソースの修復", "T系を修復します。", null, action);
	}

	/// <summary>
	/// M系DBの修復
	/// </summary>
	private void CureMDB()
	{
		UICommonButton.ButtonAction action = ()=>{
			// Besides setting DL_MDB_FLAG to 0, the resource revision is set to 1, as CureDB does.
			CHash.Add(chash_key.DL_MDB_FLAG, 0);
			Utiles.setResourceRevisionNo(1);
			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "リソースの修復", "完了しました。", null, ()=>{
				ResetApplicationIfInGame();
				return true;
			});
			return true;};

		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "リソースの修復", "M系を修復します。", null, action);
	}
}
