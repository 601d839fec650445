/*
 * Drives the my-page scene. Wait_Action fetches the main character, stores its id and its story
 * status as endType, and lets SetMenu switch to the normal or end page before the scene goes on.
 * UpdateStart_Action starts playMyPageVoice, which waits for avatar, asset-bundle and data
 * loading, handles any login bonus, and calls ChangeBG. ChangeBG darkens the mask layer, loads
 * either the standing picture or the ending still, fades the mask back, and then runs the tutorial
 * and review checks. On the normal page, a UniRx touch stream turns two-finger pinches into
 * changes of PicSize, which SetPicSizeAndPos maps to scale and position; PicSize is saved in CHash
 * when switching or leaving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Base;
using Core.Scene;
using Core.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MyPageScene : SceneBase
{
    /// <summary>
    /// Standing-picture scale on the normal page runs linearly from PIC_NORMAL_MIN_SIZE at PicSize
    /// 0 to PIC_NORMAL_MAX_SIZE at PicSize 1. The PIC_END pair plays the same role on the end page.
    /// </summary>
    const float PIC_NORMAL_MAX_SIZE = 2.0f;
    const float PIC_NORMAL_MIN_SIZE = 0.45f;
    const float PIC_END_MAX_SIZE = 1.0f;
    const float PIC_END_MIN_SIZE = 0.4f;
    const float AVATAR_SCALE_PERCENT = 0.65f;

    /// <summary>
    /// Cast directly from the main character's story_status. None shows the normal page, and any
    /// other value shows the end page.
    /// </summary>
    public enum eEndType
    {
        None = 0, 
        Normal = 1,
        happy = 2
    }
	eEndType endType = eEndType.None;
    public Sprite mypage_img_normalend = null;
    public Sprite mypage_img_happyend = null;
    public enum eMyPageBg
    {
        StandingPicture,
        Still,
    }

    [SerializeField]
    EndButtonSprites buttonSprites;

    [Serializable]
    class EndButtonSprites
    {
        public Sprite[] ChangeCara;
        public Sprite[] TackComp;
        public Sprite[] MensStory;
        public Sprite[] SpecialMessage;
    }
    /// <summary>
    /// Offset from MinPos to MaxPos. The position is MinPos plus this offset times PicSize, so
    /// PicSize 0 sits at MinPos and 1 sits at MaxPos.
    /// </summary>
    private Vector3 PicOneSize_Pos = Vector3.zero;

	/// <summary>立ち絵フォーカス時のバックグラウンドフェード速度</summary>
	const float BG_FADE_SPEED = 0.3f;
	/// <summary>
	/// Set from the character's normal_mypage entry in SetMenu, and left at zero on the end page.
	/// </summary>
	private Vector3 MaxPos;
	private Vector3 MinPos;
    /// <summary>
    /// Zoom ratio clamped to 0..1 by OnPinch. It defaults to 0.5 and is saved to and restored from
    /// CHash MY_PAGE_CHARA_RATE as a string.
    /// </summary>
    private float PicSize = 0.5f;
    public  StillCanvas stillCanvas;
	public BuyStory BuyStoryPrefab;
    public ErrorStory ErrorStoryPrefab;
    private Transform BGLayer;
    private Transform MaskLayer;
    private GameObject NomalBG;
    private GameObject AvatarBG;

    /// <summary>
    /// Stays -1 until getMainCharacter answers in Wait_Action.
    /// </summary>
    private int CharaId = -1;
    /// <summary>
    /// Format strings that take the character id. LoadEndPic uses index 0 for the normal ending and
    /// index 1 for the happy ending; for example, id 3 with a happy ending formats "26{0}0003" into
    /// "2630003".
    /// </summary>
    private readonly string[] m_still_resource_id = new string[]{"26{0}0002", "26{0}0003" };
    public bool LoginBonusFlg = false;

    //  キャラクターリソース
    private UserStandResource.UserStandResourceData standData;

    //  リソース関係
    bool isAwake = false;
    /// <summary>
    /// True while ChangeBG's fade-and-load sequence runs. It blocks re-entry into ChangeBG and
    /// pinch zooming, and it is cleared only in the closing MaskFade callback.
    /// </summary>
    private bool isChange = false;
    /// <summary>
    /// A non-null value means the pinch stream is already running, so SetPinchStream returns
    /// without building a second one.
    /// </summary>
    private CompositeDisposable _subscribers;

    public override bool mAutomaticTransition { get { return false; } }
    public override string mSceneName { get { return "02_MyPage"; } }
    /// <summary>
    /// The scene waits for the main character and for SetMenu to call back before finishing, so
    /// CharaId and endType are set before any later step reads them.
    /// </summary>
    public override System.Collections.IEnumerator Wait_Action()
    {
        MonoSingleton<Core.Scene.ChangeSceneManager>.instance.SetLongWaitMode();
        
        //  リソーステーブル取得
        standData = UserStandResource.GetUserStandData();

		// Cleared by SetMenu's callback, which itself waits on GetUserOption, so this loop spans
		// both server replies.
		bool wait = true;

		CUser cuser = new CUser();
		cuser.getMainCharacter(this, (mainchara) => {
            CharaId = mainchara.id;
			endType = (eEndType)mainchara.story_status;
            //キャラ等フェードなしで直描き
            SetMenu(() => {
                wait = false;
            });
		});
		while (wait){
			yield return 0;
		}

        //ピンチ状態にする
        if (endType == eEndType.None)
        {
            // Only the normal page uses pinch zoom. If OnEnable already started the stream, this
            // call returns at once.
            SetPinchStream();
        }

		yield return 0;
	}

    /// <summary>
    /// Returns the largest distance between any two touches by checking every pair, and returns 0
    /// for fewer than two touches. For example, touches at (0,0), (3,4) and (6,0) give pair
    /// distances 5, 6 and 5, so the result is 6.
    /// </summary>
    private static float GetMaxLength(Touch[] touches)
    {
        var max = 0f;
        for(var i = 0; i < touches.Length - 1 ;i++)
        {
            for(var j = i + 1; j < touches.Length; j++)
            {
                max = Mathf.Max(max , Vector2.Distance(touches[i].position , touches[j].position));
            }
        }
        return max;
    }

    void OnEnable()
    {
        SetPinchStream();
    }

    void OnDisable()
    {
        // Disposing stops both the shared touch source and the pinch subscription. Nulling the
        // field lets SetPinchStream rebuild the stream on the next OnEnable.
        _subscribers.Dispose();
        _subscribers = null;
    }

    private void SetPinchStream()
    {
        if(_subscribers != null) return;
        _subscribers = new CompositeDisposable();

        // Publish shares one Input.touches read per frame among subscribers, and nothing flows
        // until Connect below.
        var touchsPublish = Observable.EveryUpdate()
        .Select(_ => Input.touches)
        .Publish();
        
        // Buffer(2,1) pairs each frame with the next, and only pairs where both frames have at
        // least two touches pass. The ratio of the newer frame's widest spread to the older one's
        // is the scale change; spreads of 200 then 220 give 1.1, so OnPinch receives 0.1. Skip(1)
        // drops the first ratio.
        var distanceScaleStream = touchsPublish
        .Buffer(2,1)
        .Where(touches => touches.All(touch =>  2 <= touch.Length))
        .Select(touches => GetMaxLength(touches[1]) / GetMaxLength(touches[0]))
        .Skip(1);


        var distanceScale = distanceScaleStream.Subscribe(a => OnPinch(a -1));

        // Connect's disposable is added, so disposing _subscribers also ends the per-frame
        // Input.touches read.
        _subscribers.Add(touchsPublish.Connect());
        _subscribers.Add(distanceScale);
    }

    public override void UpdateStart_Action() {

        // Restores the last saved zoom before any picture is loaded.
        if (CHash.isExistKey(chash_key.MY_PAGE_CHARA_RATE))
        {
            PicSize = Convert.ToSingle(CHash.Get<string>(chash_key.MY_PAGE_CHARA_RATE));
        }

        // The connecting indicator stays up until ChangeBG's endaction hides it.
        CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();

        StartCoroutine(playMyPageVoice());

        //  BGMは外からの入出でなりっぱなしの仕様
        if (endType == eEndType.None)
        {
            SoundManager.instance.bgmPlay(BGMID.MENU,1,false,0.8f);
        }
        else
        {
            SoundManager.instance.bgmPlay(BGMID.MENU, 1, false, 0.8f);
        }

    }
    
    /// <summary>
    /// チュートリアル強制遷移判定
    /// </summary>
    private bool CheckForceSceneJump()
    {
        //  バーゼリンク対処
        return false;
    }

    /// <summary>
    /// リストエイドイベントに遷移してよいかの確認
    /// </summary>
    /// <returns>true : 遷移してよい, false : 条件不足</returns>
    private bool IsAllowEventOPJump()
    {
        //  ゲームスタート時にしか実行してはいけない
        //  リストエイドON
        if (!CHash.isExistKey(chash_key.TUTORIAL_POPUP_FLAG))     return false;
        if (CHash.Get<int>(chash_key.TUTORIAL_POPUP_FLAG) != 1)   return false;

        //  おまけストーリー開放状態
        int StoryProgress = 0;
        CUser cuser = new CUser();
        cuser.getMainCharacter(this, (result) =>
        {
            StoryProgress = result.story_progress;
        });

        //  シナリオ初開放のためのシナリオ進行状況を満たしていない状態ではダメ
        if (StoryProgress < 5) return false;
        
        return true;
    }

    /// <summary>
    /// The end page runs the congratulations timer every frame, and the normal page does nothing
    /// here.
    /// </summary>
    public override void Update_Action() {
        if (endType != eEndType.None)
        {
            EndUpdate();
        }
    }

	public override System.Collections.IEnumerator Removeing_Action() {
        // Saves the zoom so the next visit restores it.
        CHash.Add(chash_key.MY_PAGE_CHARA_RATE, PicSize.ToString());
        // Set only by LoadStill, so caches are cleared only after a still was loaded that way.
        if (IsStillLoadFlag)
        {
            yield return Observable.FromCoroutine(() => CachedMonoSingleton<LoadAssetBundle>.instance.ClearAllCacheAsCoroutine()).ObserveOnMainThread().StartAsCoroutine();
        }
		yield return 0;
	}

	public override System.Collections.IEnumerator StackIn_Action() {
		yield return 0;
	}

    public override float GameMainSize_W { get { return 0.01f; } }
    public override float GameMainSize_H { get { return 0.01f; } }

    IEnumerator playMyPageVoice()
    {
        // When new resources are flagged, stored data is cleared and the scene changes to _Init.
        // The endless loop keeps this coroutine from running its later steps while that change
        // happens.
        if (Utiles.getNewResourcesFlag() == 1)
        {
        //  DLC処理
            DataStorage.instance.Clear();
            SceneManager.instance.ChangeScene(SceneList.eScene._Init, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, false);
            while (true)
            {
                yield return 0;
            }
        }

        // Waits for avatar creation, then asset-bundle loading, then DataStorage.InitPar reaching
        // 1, checking once per frame.
        while(AvatarManager.instance.MAKE_AVATER)
        {
            Debug.Log("アバター生成待機");
            yield return null;
        }
        while (LoadAssetBundle.instance.IsLoadingAssetBundle)
        {
            Debug.Log("アセットバンドル待機");
            yield return null;
        }
        while (DataStorage.instance.InitPar != 1)
        {
            Debug.Log("初期化中");
            yield return null;
        }

        // With a login bonus pending, ChangeBG runs from the server callback. A reply with a
        // nonzero total_login_day sets LoginBonusFlg and goes through the isAwake guard; any other
        // reply calls ChangeBG directly, which isChange blocks if a change is already in progress.
        if (Utiles.getLoginBonusFlag() == 1)
        {
			Debug.Log("ログインボーナス取得");
            //  ログインボーナス表示リクエストあり

            LoginBonusFlg = false;
        	CUser user = new CUser();
			user.getUserLoginBonus(this,((result) => {
				if (result != null && result.total_login_day != 0)
                {
					LoginBonusFlg = true;
					if (!isAwake)
					{
						isAwake = true;
						ChangeBG(false,false);
					}
                    DataCommon.GetPresentCount(true,(chk)=> { 
                    });
				}
                else
                {
	                ChangeBG(false,false);
                }

			}),null);
        }
        else
        {
            if(!isAwake)
            {
                isAwake = true;
                ChangeBG(false, false);
            }
        }

        yield return 0;
    }

    /// <summary>
    /// マイページのキャラによってメニューボタンの変更処理
    /// </summary>
    public void SetMenu(System.Action result = null)
    {
        // The option value is not read; the page switch happens inside the GetUserOption callback.
        // That callback toggles NormalPage and EndPage on both GameMain and UICanvas, and on the
        // normal page it also computes the picture bounds.
        CUser CUserAgent = new CUser();
        CUserAgent.GetUserOption(this, (option) =>
        {
            if(endType == eEndType.None)
            {        
                GameMain.FindChild("NormalPage").gameObject.SetActive(true);
                GameMain.FindChild("EndPage").gameObject.SetActive(false);
           
                // Each lookup is cached after the first call, so later SetMenu calls reuse it.
                if(BGLayer == null) BGLayer = GameMain.FindChild("NormalPage/BGLayer");
                if(MaskLayer == null) MaskLayer = UICanvas.FindChild("NormalPage/MaskLayer");
                if(NomalBG == null)
                {                 
                    NomalBG = GameMain.FindChild("NormalPage/BackGround/Nomal").gameObject;
                }
                if(AvatarBG == null)
                {
                    AvatarBG = GameMain.FindChild("NormalPage/BackGround/Avatar").gameObject;
                }
            
                UICanvas.FindChild("NormalPage").gameObject.SetActive(true);
                UICanvas.FindChild("EndPage").gameObject.SetActive(false);

                // Expects a normal_mypage entry whose id equals CharaId.
                var data = standData.normal_mypage.Find((a) => a.id == CharaId);
                MaxPos = new Vector3(data.posMaxLeftX,data.posMaxLeftY);
                MinPos = new Vector3(data.posMinLeftX,data.posMinLeftY);
                // For example, MaxPos (100,50) and MinPos (-20,10) give (120,40), so PicSize 0.5
                // places the picture at (40,30).
                PicOneSize_Pos = MaxPos - MinPos;
            }
            else
            {
                GameMain.FindChild("NormalPage").gameObject.SetActive(false);
                GameMain.FindChild("EndPage").gameObject.SetActive(true);

                UICanvas.FindChild("NormalPage").gameObject.SetActive(false);
                UICanvas.FindChild("EndPage").gameObject.SetActive(true);
            }

            // Runs after the page switch; this is what ends Wait_Action's wait loop.
            if(result != null)
            {
                result();
            }
        });

    }

    /// <summary>
    /// 画像切り替え
    /// </summary>
    /// <param name="isFade">画像フェードするかどうか</param>
    /// <param name="isEndfade">エンドページにフェードするかどうか</param>
    public void ChangeBG(bool isFade = true, bool isEndfade = true)
    {
        // Ignored while a previous change is still running.
        if (isChange)
        {
            return;
        }
        float speed = BG_FADE_SPEED;
        float alpha = 1;
        // Without fade, the first MaskFade sets alpha 0 instantly instead of fading to opaque over
        // BG_FADE_SPEED.
        if (!isFade)
        {
            speed = 0f;
            alpha = 0f;
        }
        isChange = true;
        MaskFade(alpha,speed,()=>
        {
            // Saved here because loading the picture calls DelGameMainObj, which reloads PicSize
            // from CHash.
            CHash.Add(chash_key.MY_PAGE_CHARA_RATE, PicSize.ToString());
            speed = BG_FADE_SPEED;
            alpha = 0;

            CUser CUserAgent = new CUser();
            CUserAgent.GetUserOption(this, (option) =>
            {
                // With isEndfade false, the reveal after loading is instant too.
                if (!isEndfade) {
                    speed = 0f;
                    alpha = 0f;
                }

                Action endaction = ()=>{
                    // Hiding the indicator and the tutorial check are skipped if the scene object
                    // is gone or being removed.
                    if (this != null && m_SceneState.NowState != SceneBase.eSceneState.Removeing){
                        CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
                        StartCoroutine(CheckTutorial());
                    }
					// isChange is cleared only through this fade's callback, after the mask object
					// is hidden.
					if (MaskLayer != null) {
						MaskFade(alpha, speed, () => {
							MaskLayer.gameObject.SetActive(false);
							isChange = false;
						});
					}
				};

                // The normal page re-initialises the present count, reruns SetMenu and loads the
                // standing picture; the end page reruns SetMenu and loads the ending still.
                if (endType == eEndType.None)
                {
					//プレゼントボタンを設定
					UICanvas.FindChild("NormalPage/PresentButton").GetComponent<PresentBoxCount>().Init();
                    var data = standData.normal_mypage.Find((a)=>a.id == CharaId);
                    SetMenu();
                    LoadNormalPic(data, endaction);
                }
                else
                {
                    SetMenu(null);
                    LoadEndPic(endaction);
                }
            });
        });
    }

    IEnumerator CheckTutorial()
    {
        // Waits one frame before checking the tutorial state.
        yield return null;
        // チュートリアルを終えて初めてのマイページではチュートリアルクリア報酬を出す
        if (MonoSingleton<TutorialManager>.instance.NowState() == TutorialManager.eTutorialState.End && !MonoSingleton<TutorialManager>.instance.IsOpenTutorialClearPopup())
        {
            MonoSingleton<TutorialManager>.instance.OpenTutorialClearPopup();
        }
        CUser c_user = new CUser();
		c_user.getMainCharacter(this, (res) => {
            if(res != null)
            {
                var hash = 0;
				// A story_progress of 0 or less checks tutorial 1, and 5 or more checks tutorial
				// 2. Values 1 to 4 end the screen effect directly. StartTutorial starts the
				// tutorial only if its CHash value is 0 or less, and otherwise moves on to
				// CheckReview.
				if (res.story_progress <= 0)
				{
                    hash = CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_1);
					StartTutorial(0, hash);
				}
				else if (res.story_progress >= 5)
				{
					hash = CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_2);
					StartTutorial(1, hash);
				}
                else
                {
                    SceneManager.instance.EndScreenEffect();
                }
            }
			else
			{
				SceneManager.instance.EndScreenEffect();
			}
		});
    }

    private void CheckReview()
    {
        // The review popup opens only when the previous scene is _StoryResult, MYPAGE_TUTORIAL_2
        // is above 0, and story_progress is below CommonUtils.LastStoryProgress. Every other path
        // ends the screen effect instead.
        string lastSceneName = CHash.Get<String>(chash_key.PREV_SCENE);
        Debug.Log("直前のシーン名 : " + lastSceneName);
        if(lastSceneName == null || lastSceneName != "_StoryResult"){
            Debug.Log("ストーリーリザルトからではない");
            SceneManager.instance.EndScreenEffect();
            return;
        }
        if(CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_2) <= 0){
            Debug.Log("チュートリアル2が終わっていない");
            SceneManager.instance.EndScreenEffect();
            return;
        }

        CUser c_user = new CUser();
		c_user.getMainCharacter(this, (res) => {
            if (res != null)
            {
                if(res.story_progress < CommonUtils.LastStoryProgress){
                    CachedMonoSingleton<AppManager>.instance.OpenReviewPopup();
                }else{
                    SceneManager.instance.EndScreenEffect();
                }
            }
			else
			{
				SceneManager.instance.EndScreenEffect();
			}
		});
    }

    //チュートリアルのスタート
    private void StartTutorial(int type, int hash)
    {
        if (hash <= 0)
        {
            // The screen effect ends only when the tutorial's callback fires.
            CachedMonoSingleton<AppManager>.instance.StartTutorial(type,()=>{
                SceneManager.instance.EndScreenEffect();
            });
        }
        else{
            CheckReview();
        }
    }

    //静止画セットアップ
    private void LoadStill(string data, Action endAction = null)
    {
        CachedMonoSingleton<AssetBundleManager>.instance.LoadStill(data, (obj) =>
        {
            // Set before the scene check, so Removeing_Action clears caches even when the still
            // was discarded.
            IsStillLoadFlag = true;
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();  
            if (!CheckScene())
            {
                UnityEngine.Object.Destroy(obj);
                return;
            }

            // Hides both backgrounds and removes earlier BGLayer children before placing the still
            // under BGLayer.
            NomalBG.SetActive(false);
            if(AvatarBG != null)
            {
                AvatarBG.SetActive(false);
            }
            DelGameMainObj();

            stillCanvas.gameObject.SetActive(true);
            obj.transform.SetParent(BGLayer);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            stillCanvas.SetStill(obj);

            stillCanvas.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-100);
            if(endAction != null)
            {
                endAction();
            }
        });
    }

    //立ち絵セットアップ
    GameObject PicObj;
    public bool IsPushButton = false;
    private bool IsStillLoadFlag = false;
    private void LoadNormalPic(UserStandResource.UserStandResourceData.NormalMypage data, Action endAction = null)
    {
        // Loads the character and then the background sprite in nested callbacks, resetting the
        // loading timer after each. If the scene is no longer current when both have arrived, the
        // character object is destroyed.
        CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(data.character, (obj) =>
        {
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();

            CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(data.background, (bg) =>
            {
                MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();

                if (!CheckScene())
                {
                    UnityEngine.Object.Destroy(obj);
                    return;
                }

                // Clears old BGLayer children and reloads PicSize before the new picture is
                // parented, so SetPicSizeAndPos applies the saved zoom.
                DelGameMainObj();
                obj.ChangeFace(data.face);

                NomalBG.SetActive(true);
                NomalBG.GetComponent<SpriteRenderer>().sprite = bg;
                NomalBG.GetComponent<SpriteSizeToCam>().SetImageSize();
                if(AvatarBG != null)
                {
                    AvatarBG.SetActive(false);
                }
                // Parented after the clear, so the clear does not remove it.
                obj.transform.SetParent(BGLayer);
                PicObj = obj.gameObject;
                SetPicSizeAndPos();  


                if(endAction != null)
                {
                    endAction();
                }
            });
        },true);
    }



    /// <summary>
    /// Returns a depth-first list of every descendant, each child followed by its own subtree. The
    /// root itself is not included, and a leaf gives an empty list.
    /// </summary>
    private List<Transform> AllChild(Transform child)
    {
        var ret = new List<Transform>();
        var childNum = child.childCount;
        for (var i = 0; i < childNum; i++)
        {
            var pickupChild = child.GetChild(i);
            ret.Add(pickupChild);
            if (pickupChild.childCount != 0)
            {
                ret.AddRange(AllChild(pickupChild));
            }
        }
        return ret;
        
    }
    

    /// <summary>画面上のゲームオブジェクトを削除</summary>
    private void DelGameMainObj()
    {
        if (BGLayer != null)
        {
            // Walks the children backwards and destroys all except those named BackGround.
            for (var i = BGLayer.childCount - 1; 0 <= i; i--)
            {
                GameObject Obj = BGLayer.GetChild(i).gameObject;
                if (Obj.name != "BackGround")
                {
                    UnityEngine.Object.Destroy(Obj);
                }
            }
        }
        PicObj = null;
        // Resets to 0.5 unless a saved rate exists in CHash.
        PicSize = 0.5f;
        if (CHash.isExistKey(chash_key.MY_PAGE_CHARA_RATE))
        {
            PicSize = Convert.ToSingle(CHash.Get<string>(chash_key.MY_PAGE_CHARA_RATE));
        }

    }
    /// <summary>拡大・縮小</summary>
    private void OnPinch(float delta)
    {
        // Ignored on the end page and while ChangeBG runs.
        if (endType != eEndType.None)
        {
            return;
        }

        if (isChange)
        {
            return;
        }
        if (PicObj != null)
        {
            // delta is the frame's spread ratio minus 1. It is scaled by _DEFAULT_STACK_TIME_ and
            // the result is clamped to 0..1.
            PicSize += delta* _DEFAULT_STACK_TIME_;
            if (PicSize > 1)
            {
                PicSize = 1;
            }
            if (PicSize < 0)
            {
                PicSize = 0;
            }
            SetPicSizeAndPos();
        }
    }

    /// <summary>アップのサイズとキャラ位置調整</summary>
    private void SetPicSizeAndPos()
    {
        if (PicObj == null)
        {
            return;
        }

        // The transform is set inside a getMainCharacter callback whose result is not read, so the
        // change appears when that call answers.
        CUser CUserAgent = new CUser();
        CUserAgent.getMainCharacter(this, (res) =>
        {

            if (endType != eEndType.None)
            {
                PicObj.transform.localScale = Vector3.one * ((PIC_END_MAX_SIZE - PIC_END_MIN_SIZE) * PicSize + PIC_END_MIN_SIZE);
                PicObj.transform.localPosition = MinPos + PicOneSize_Pos * PicSize;
            }
            else
            {
                // For example, PicSize 0.5 gives scale (2.0-0.45)*0.5+0.45 = 1.225; the end-page
                // formula would give (1.0-0.4)*0.5+0.4 = 0.7.
                PicObj.transform.localScale = Vector3.one * ((PIC_NORMAL_MAX_SIZE - PIC_NORMAL_MIN_SIZE) * PicSize + PIC_NORMAL_MIN_SIZE);
                PicObj.transform.localPosition = MinPos + PicOneSize_Pos * PicSize;
            }
        });

    }

    /// <summary>MyPage黒レイヤーの画像をフェードさせる</summary>
    /// <param name='toAlpha'>100%のときの透明度</param>
    /// <param name='time'>toAlphaにするまでの時間</param>
    private void MaskFade(float toAlpha, float time, Action endaction = null)
    {
        // On the end page the mask is left alone and endaction runs at once.
        if(endType != eEndType.None)
        {
            endaction();
            return;
        }

        Image img = MaskLayer.GetComponent<Image>();
        var nowAlpha = img.color.a;
        if (time != 0)
        {
            // The fade is linear: going from alpha 1 to 0 over 0.3 seconds is -3.33 per second,
            // and each frame adds that rate times Time.deltaTime.
            var alphaPerSecond = (toAlpha - nowAlpha) / time;
            IDisposable update = null;
            update = Observable.EveryUpdate().Subscribe(_ => 
            {
                if (CheckScene())
                {
                    nowAlpha += alphaPerSecond * Time.deltaTime;
                    img.color = new Color(img.color.r, img.color.g, img.color.b, nowAlpha);
                }
                else
                {
                    if (update != null) update.Dispose();
                    update = null;
                }
            });

            // After time seconds the per-frame update stops and alpha snaps to toAlpha, correcting
            // any overshoot. endaction then runs only if the scene is still current.
            StartCoroutine(YieldFunction.WaitYieldFunction(time, () =>
            {

                if (update != null) update.Dispose();
                if (CheckScene())
                {
                    img.color = new Color(img.color.r, img.color.g, img.color.b, toAlpha);
                    if(endaction != null)
                    {
                        endaction();
                    }
                }
            }));
        }
        else
        {
            // A zero time sets the alpha immediately with no per-frame update.
            if (CheckScene())
            {
                img.color = new Color(img.color.r, img.color.g, img.color.b, toAlpha);
                if (endaction != null)
                {
                    endaction();
                }
            }
        }
    }

    private void LoadEndPic(Action endAction = null)
    {
        CUser c_user = new CUser();
		c_user.getMainCharacter(this, (res) => {
            if(res != null)
            {
                // Favorability at or above the master data's happy_favorability picks the happy
                // still, and anything lower picks the normal one.
                var map = DataControllerBase.GetMasterCharacter(this, "id = " + res.id);
                if (map.Count > 0)
                {
                    var resName = string.Empty;
                    var number = (int)eEndType.None;

                    var data = map.Find((a) => a.id == res.id);
                    if (res.favorability >= data.happy_favorability)
                    {
                        number = (int)eEndType.happy;
                    }
                    else
                    {
                        number = (int)eEndType.Normal;
                    }
                    // number-1 selects the format: Normal (1) gives index 0 and happy (2) gives
                    // index 1.
                    resName = string.Format(m_still_resource_id[number-1], res.id);

                    CachedMonoSingleton<AssetBundleManager>.instance.LoadStill(resName, (obj) =>
                    {
                        var endStillCanvas = UICanvas.FindChild("EndPage/StillView/StillLayer").GetComponent<StillCanvas>();
                        var StillObj = GameMain.FindChild("EndPage/StillObj").gameObject;

                        obj.transform.SetParent(StillObj.transform);
                        obj.transform.localPosition = Vector3.zero;
                        obj.transform.localScale = Vector3.one;
                        endStillCanvas.SetStill(obj);


                        // Passes a 0-based chara id. endtype is 0 for happy and 1 for normal, as
                        // MyPageEndManager treats any value above zero as the normal ending.
                        UICanvas.FindChild("EndPage/EndPageManager").GetComponent<MyPageEndManager>().SetUI(res.id - 1, (int)eEndType.happy - number);

                        if (endAction != null)
                        {
                            endAction();
                        }

                    });
                }
                else {
                    // With no master data for the character, the scene reloads my page.
                    Debug.LogError("該当するキャラクターデータがありません");
                    SceneManager.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);

                }
            }
		});
    }

    enum eFadeAnimationState
    {
        Move,
        EndWait,
        FadeOut,
        FadeWait,
    }

    private eFadeAnimationState CongratulalionsState = eFadeAnimationState.Move;

    /// <summary>おめでとうの点滅速度</summary>
    private const float CongratulalionsFadeSpeed = 1f;
    /// <summary>おめでとうの点滅後に消えるまでの時間</summary>
    private const float CongratulalionsLoopWaitTime = 10f;

    /// <summary>
    /// Move starts a 10-second wait before FadeOut, and FadeOut starts a 1-second wait back to
    /// Move. EndWait and FadeWait do nothing, so only one timer runs at a time.
    /// </summary>
    private void EndUpdate()
    {
        switch (CongratulalionsState)
        {
            case eFadeAnimationState.Move:
                CongratulalionsState = eFadeAnimationState.EndWait;
                StartCoroutine(YieldFunction.WaitYieldFunction(CongratulalionsLoopWaitTime, () =>
                {
                    CongratulalionsState = eFadeAnimationState.FadeOut;
                }));
                break;
            case eFadeAnimationState.FadeOut:
                CongratulalionsState = eFadeAnimationState.FadeWait;
                StartCoroutine(YieldFunction.WaitYieldFunction(CongratulalionsFadeSpeed, () =>
                {
                    CongratulalionsState = eFadeAnimationState.Move;
                }));
                break;
        }
    }

	/// <summary>
	/// プレイ情報
	/// </summary>
	public void OpenPlayInfo(){
		// Asks UIPartsManager to load the PlayInfo UI part.
		CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.PlayInfo);
	}
}
