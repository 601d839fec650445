/*
 * Runs the opening logo scene. It cycles through logo sprites behind a mask fade, starts system
 * initialization and purchase setup, and downloads popup notices in parallel. Wait_Action starts
 * the download, UpdateStart_Action starts system init, and Update_Action drives a 3-second timer
 * for each sprite. After the last sprite, once init is done and purchasing is ready or
 * unsupported, NextScene jumps to a debug or demo scene or runs CheckInformation. CheckInformation
 * waits up to 25 seconds for the download, shows each eligible notice one at a time, and then
 * changes to the title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Core.Base;
using Core.Sound;
using Core.Scene;
using Mathe;

/// <summary>
/// ロゴシーン　
/// </summary>
public class LogoScene : SceneBase
{
	//通信待ち時間秒数
	const float m_limit_connect = 25.0f;


	/// <summary>
	/// System初期化チェック
	/// </summary>
	bool SystemInit = false;
	/// <summary>
	/// 移動中判定
	/// </summary>
	bool isMove = false;
	/// <summary>
	/// ロゴスプライト
	/// </summary>
	public Sprite[] LogoSprites;
	/// <summary>
	/// ロゴイメージ
	/// </summary>
	public Image LogoImage;
	/// <summary>
	/// マスクイメージ
	/// </summary>
	public Image MaskImage;
	/// <summary>
	/// スプライト切り替えカウンター
	/// </summary>
	int SpriteIndex = 0;




	
	/// <summary>
	/// 切り替えタイマー
	/// </summary>
	Timer GotoTimer = new Timer(3f);

	/// <summary>
	/// ロゴ切り替え
	/// </summary>
	bool changeLogo = true;

	/// <summary>
	/// ゲーム解説
	/// </summary>
	public NewsWindow _news_content;

	/// <summary>
	/// 表示するポップアップ一覧
	/// </summary>
	List<CIMstPopMessages> m_MessageList = null;
	/// <summary>
	/// 通信待ち時間
	/// </summary>
	float m_ConnectTime = 0.0f;
	/// <summary>
	/// 表示済みポップアップ保存用
	/// </summary>
	string m_key;
	/// <summary>
	/// Set true by the download callback whether the download succeeded or failed; CheckInformation
	/// polls it to end its wait.
	/// </summary>
	bool m_Connect = false;

	/// <summary>
	/// シーン名変更
	/// </summary>
	public override string mSceneName{ get { return "00_Logo"; } }

	/// <summary>
	/// 指定解像度に変更
	/// </summary>
	public override float GameMainSize_W { get { return 1f; } }
	public override float GameMainSize_H { get { return 1f; } }


	/// <summary>
	/// 最初に1フレームだけ回るやつ
	/// </summary>
	public override IEnumerator Wait_Action()
	{
		// Starts the popup-message download before UpdateStart_Action starts
		// system init; CheckInformation later waits on m_Connect, which this callback sets.
		LoadPopMessages ();

		yield return 0;
	}

	/// <summary>
	/// お知らせ一覧の取得（一覧が空なら表示済みIDを消す）
	/// </summary>
	void LoadPopMessages()
	{
		// Cleared so that the wait counted in CheckInformation starts from zero for this download.
		m_ConnectTime = 0.0f;
		NetworkTemplate.NonBasePopUp nonBasePopUp = new NetworkTemplate.NonBasePopUp ();
		

		CCommon common = new CCommon ();
		m_Connect = false;
		common.DownloadPopMessages(this,(bool res)=>{
			// This is set before res is checked, so a failed download still ends the wait.
			// m_MessageList then stays null and CheckInformation goes straight to the title.
			m_Connect = true;
			if(res)
			{
				m_MessageList = DataControllerBase.GetMasterPopMessages(this);
				// An empty notice list also deletes the stored list of dismissed notice IDs.
				if(m_MessageList.Count <= 0)
				{
					CHash.Del(chash_key.TITLE_POPUP.ToString());
				}
			}
		},nonBasePopUp);
	}

	/// <summary>
	/// 更新開始時に回るやつ
	/// </summary>
	public override void UpdateStart_Action()
	{
		// Cleared so Update_Action can trigger NextScene once this scene is ready.
		isMove = false;

		//短期情報初期化
		CachedMonoSingleton<AppManager>.instance.SystemInitialize( ()=>{
			AdjustManager.Init();
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.appli_start);
			//コールバックを受けたら
			SystemInit = true;
			//サウンドストップ
			MonoSingleton<SoundManager>.instance.bgmStop(0.8f);

			//課金情報の読み込みも同時に行う
			MonoSingleton<PurchaseManager>.instance.Setup();

			//イメージへ代入
			if(LogoSprites.Length <= 0)
			{
				Debug.Log("LogoSpritesがない");
			}
			if(LogoImage == null)
			{
				Debug.Log("LogoImageがない");
			}
			else
			{
				// SpriteIndex is still 0 here, so the first logo is shown.
				LogoImage.sprite = LogoSprites[SpriteIndex];
			}
			Debug.Log("LogoSprites Init");

			//マスク画像を非表示にする
			if(MaskImage == null)
			{
				Debug.Log("MaskImageがない");
			}
			else
			{
				// A duration of 0 makes the mask fully transparent at once.
				MaskImage.CrossFadeAlpha (0, 0, false);
			}
			Debug.Log("CrossFadeAlpha");
			// Turns on the timer-driven sprite cycling in Update_Action.
			changeLogo = true;
		});
	}

	/// <summary>
	/// 次のスプライトに切り替え
	/// </summary>
	public void NextSprite()
	{
		// With 3 sprites, the third call raises the index to 3 and ends cycling, so Update_Action
		// moves on to waiting for init and purchasing.
		SpriteIndex++;
		if(SpriteIndex >= LogoSprites.Length)
		{
			//次のシーンへ進む
			changeLogo = false;
			return;
		}

		// The mask snaps to clear and then fades to opaque over 0.5 s, which hides the sprite
		// swap.
		MaskImage.CrossFadeAlpha (0, 0, false);
		MaskImage.CrossFadeAlpha (1, 0.5f, true);
		// After 0.5 s, while the mask is opaque, the sprite is swapped, the mask fades out, and
		// the timer that Update_Action paused restarts from zero.
		StartCoroutine( YieldFunction.WaitYieldFunction( 0.5f, ()=>{
			LogoImage.sprite = LogoSprites[SpriteIndex];
			MaskImage.CrossFadeAlpha (0, 0.5f, true);
			GotoTimer.TimerResume ();
			GotoTimer.Reset ();
		}));
	}

	/// <summary>
	/// 通常Update
	/// </summary>
	public override void Update_Action()
	{
		//デバック時はすぐにシーンを進める
		if(Utiles.ScriptCheck || Utiles.StillCheck)
		{
			// In script-check or still-check mode the logos are skipped as soon as system init
			// completes; isMove makes sure NextScene runs only once.
			if( SystemInit == true )
			{
				if( isMove == false ){ isMove = true; NextScene(); }
				return;
			}
		}

		if( true == changeLogo )
		{
			// When the 3-second timer ends it is reset and paused so it cannot fire again during
			// the fade; NextSprite resumes it.
			GotoTimer.Update (Time.deltaTime);
			if (GotoTimer.IsEnd ()) {
				GotoTimer.Reset ();
				GotoTimer.TimerPause ();
				NextSprite ();
			}
		}
		else
		{
			// The logos are finished. The scene waits for system init, and for purchasing to be
			// ready unless the platform has no purchase support.
			if (SystemInit == true && isMove == false)
			{
				if (MonoSingleton<PurchaseManager>.instance.IsReady || !MonoSingleton<PurchaseManager>.instance.IsSupport)
				{
					isMove = true;
					if (Utiles.debug)
					{
						NextScene();
					}
					else
					{	
						NextScene();
					}
				}
			}
		}
	}

	/// <summary>
	/// シーン切換え前呼び出し
	/// </summary>
	public override IEnumerator Removeing_Action()
	{
		//解像度戻し
		CachedMonoSingleton<AppManager>.instance.SetResolution();

		yield return 0;
	}

	/// <summary>
	/// デバック用,他のシーンに飛べる
	/// </summary>
	private void NextScene()
	{
		// Priority order is ScriptCheck, then StillCheck, then DemoMode; demo mode goes to the
		// init scene and skips notices.
		if( Utiles.ScriptCheck == true )
		{
			CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ScriptCheck, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
		}
		else if( Utiles.StillCheck == true )
		{
			CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._StillTest, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
		}
		else
		{
			if (Utiles.DemoMode) //DEMOモード
			{
				CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Init, Core.Scene.ChangeSceneManager.eChangeType.Fade , SceneManager.ChangeType.ALLDestory);
			}
			else
			{
				//お知らせ情報取得してダメなら無視してタイトルへ
				StartCoroutine( CheckInformation() );
			}
		}
	}

	/// <summary>
	/// お知らせ確認・開く
	/// </summary>
	/// <returns>The information.</returns>
	private IEnumerator CheckInformation()
	{
		//通信待ち
		while(m_Connect == false)
		{
			// m_ConnectTime grows only while this loop waits; once it passes 25 seconds the scene
			// goes to the title without showing notices.
			m_ConnectTime += Time.deltaTime;
			if(m_limit_connect < m_ConnectTime)
			{
				Debug.LogError("通信時間が" + m_limit_connect.ToString() + "秒を超えました");
				ChangeSceneTitle();
				yield break;
			}
			yield return null;
		}

		//お知らせ一覧取得に失敗していたらタイトルへ
		if( null == m_MessageList || 0 >= m_MessageList.Count )
		{
			// A failed download leaves the list null, and an empty list has nothing to show; both
			// go straight to the title.
			ChangeSceneTitle();
			yield break;
		}

		int count = 0;
		bool end = false;
		m_key = string.Empty;
		string[] check_array = null;

		//キー取得
		m_key = CHash.Get<string>(chash_key.TITLE_POPUP.ToString());
		if(null != m_key)
		{
			check_array = m_key.Split(',');
		}

		while(count < m_MessageList.Count)
		{
			// Notices are offered only when their priority is at least the app version converted
			// to an integer.
			int user_version = Mathematics.GetVersion2int(Utiles.getAppVer());

			//優先度
			if(user_version <= m_MessageList[count].priority)
			{
				//表示領域チェック
				StartCoroutine( OpenInformation(check_array, m_MessageList[count], (bool r)=>{
					end = r;
				}));

				//待機
				while(end == false)
				{
					yield return null;
				}

			}
			// Cleared so the next notice's wait starts fresh.
			end = false;
			count++;
		}
		ChangeSceneTitle();
	}

	/// <summary>
	/// タイトルに飛ぶ
	/// </summary>
	private void ChangeSceneTitle()
	{
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Title, Core.Scene.ChangeSceneManager.eChangeType.Fade , SceneManager.ChangeType.ALLDestory);
	}

	/// <summary>
	/// お知らせポップアップを表示
	/// </summary>
	/// <returns>The information.</returns>
	private IEnumerator OpenInformation(string[] check_array, CIMstPopMessages message, System.Action<bool> end )
	{
		//表示済みのIDが存在した場合はreturn
		if(null != check_array && 0 < check_array.Length)
		{
			// The loop stops one entry early because the trailing comma leaves an empty last
			// element, which int.Parse could not read.
			for(int i = 0; i < check_array.Length - 1; i++)
			{
				if(message.id == int.Parse(check_array[i]))
				{
					end(true);
					yield break;
				}
			}
		}

		//有効プラットフォームチェック
		if(message.platform != (int)Utiles.getPlatformType())
		{
			end(true);
			yield break;
		}

		//表示期限チェック
		string from = message.date_from;
		string to = message.date_to;
		if(!Mathematics.CheckDate(from, to))
		{
			end(true);
			yield break;
		}

		//テンプレートを読み込み対象に当てはめてコールバックする
		NewsWindow popup = _news_content;
		popup.SetInformation(message.message);
		popup = (NewsWindow)UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "お知らせ", string.Empty, popup,
			()=>{
			//チェックボックスのチェックがない場合は表示済みIDの記載なし
			if(popup.GetShowFlag())
			{
				// Appending "id," keeps the trailing-comma format that OpenInformation expects, so
				// "3," plus id 7 becomes "3,7,". A null m_key concatenates as an empty string.
				m_key += message.id.ToString() + ",";
				CHash.Add(chash_key.TITLE_POPUP.ToString(), m_key);
			}

			// Releases the wait loop in CheckInformation.
			end(true);
			return true;
		}).GetContent();
	}
}

/// <summary>
/// お知らせウィンドウ内で更新をするコンポーネント
/// </summary>
public class NewsWindow : PopupContentBase
{
	/// <summary>
	/// Indexes into _text; NUM is the entry count.
	/// </summary>
	enum TEXT
	{
		MESSAGE,
		SHOW,
		NUM
	}
	//本文とチェックボックスを含んだ文字配列
	public Text[] _text;
	public GameObject _switch;
	//チェックボックス
	public Toggle _toggle;

	//本文の長さによってMask部分の高さ調整
	public override float ContentHeight{ get{ 
			// Reading this property also sets both LayoutElements' minHeight to their current rect
			// heights, then returns their sum; a 300-high message and a 60-high switch give 360.
			_text [(int)TEXT.MESSAGE].GetComponent<LayoutElement> ().minHeight = _text[(int)TEXT.MESSAGE].rectTransform.sizeDelta.y;
			_switch.GetComponent<LayoutElement>().minHeight = _switch.GetComponent<RectTransform>().sizeDelta.y;
			return _text[(int)TEXT.MESSAGE].rectTransform.sizeDelta.y + _switch.GetComponent<RectTransform>().sizeDelta.y; } }


	/// <summary>
	/// 次起動時にポップアップ表示するかのフラグ
	/// </summary>
	/// <returns><c>true</c>, if show flag was gotten, <c>false</c> otherwise.</returns>
	public bool GetShowFlag()
	{
		return _toggle.isOn;
	}

	/// <summary>
	/// ポップアップ表示
	/// </summary>
	/// <param name="message">Message.</param>
	public void SetInformation(string message)
	{
		// The checkbox is cleared for every notice, so the user chooses dismissal separately each
		// time.
		_toggle.isOn = false;
		// Each <br> tag in the message text becomes a newline.
		_text [(int)TEXT.MESSAGE].text = message.Replace ("<br>", "\n");
		_text [(int)TEXT.SHOW].text = "今後は表示しない";
	}

	public void TapOkButton()
	{
	}
}
