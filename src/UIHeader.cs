/*
 * Runs the top header bar. It shows money, the stone total and a love gauge fetched through CUser,
 * and slides a subtitle strip, a back button and the whole header with iTween. The subtitle and
 * back-button setters only raise flags, and Update turns those flags into slide-in moves. On the
 * frame a scene change is first seen, Update slides both parts out instead. The top menu button
 * opens the global menu, and the avatar icon changes scene to the closet. While a timed header
 * move is running, further show or hide calls are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Scene;
using System.Collections.Generic;

public class UIHeader : UIPartsBase
{
    /// <summary>
    /// This is the duration passed to MoveTo for both the subtitle and the back-button slides.
    /// </summary>
    public const float SUBTITLE_MOVE_SPEED = 0.3f;
    /// <summary>
    /// This constant is not referenced.
    /// </summary>
    const int LAVE_MATER_MAX = 1000;

    /// <summary>
    /// Set while a timed header slide runs and cleared by a coroutine after the same time. While it
    /// is true, SetHideHeader and SetShowHeader return at once.
    /// </summary>
    private bool headerMoveFlag = false;
    

    ///CatchingCache
    private RectTransform mSubTitle;
    private Text mMoneyText;
    private Text mStoneText;
    private Button mTopMenuButton;
    private Slider mLoveGaugeSlider;
    private Image mAvatarFaceImage;
    private RectTransform mBackButton;
    private Button mIconButton;

    /// <summary>
    /// Pending-show flags, raised by the setters and cleared by Update when it starts the slide-in.
    /// </summary>
    private bool SetShowSubTitle;
    private bool SetShowBackButton;

    //ロード画面での処理分岐用
    private bool LastChange;

    /// <summary>
    /// Each property below finds its child by path on first access and caches it. A renamed child
    /// makes that first access throw.
    /// </summary>
    private RectTransform SubTitle
    {
        get
        {
            if (mSubTitle == null)
            {
                mSubTitle = cachedTransform.FindChild("SubTitle").GetComponent<RectTransform>();
            }
            return mSubTitle;
        }
    }
    private Text MoneyText
    {
        get
        {
            if (mMoneyText == null)
            {
                mMoneyText = cachedTransform.FindChild("Money/Bar/Text").GetComponent<Text>();
            }
            return mMoneyText;
        }
    }
    private Text StoneText
    {
        get
        {
            if (mStoneText == null)
            {
                mStoneText = cachedTransform.FindChild("Stone/Bar/Text").GetComponent<Text>();
            }
            return mStoneText;
        }
    }
    private Button TopMenuButton
    {
        get
        {
            if (mTopMenuButton == null)
            {
                mTopMenuButton = cachedTransform.FindChild("TopMenu").GetComponent<Button>();
            }
            return mTopMenuButton;
        }
    }
    private Slider LoveGaugeSlider
    {
        get
        {
            if (mLoveGaugeSlider == null)
            {
                mLoveGaugeSlider = cachedTransform.FindChild("LoveGauge/base/LoveGauge").GetComponent<Slider>();
            }
            return mLoveGaugeSlider;
        }
    }
    private Image AvatarFaceImage
    {
        get
        {
            if (mAvatarFaceImage == null)
            {
                mAvatarFaceImage = cachedTransform.FindChild("IconBase/Mask/Icon").GetComponent<Image>();
            }
            return mAvatarFaceImage;
        }
    }
    private RectTransform BackButton
    {
        get
        {
            if (mBackButton == null)
            {
                mBackButton = cachedTransform.FindChild("BackButton").GetComponent<RectTransform>();
            }
            return mBackButton;
        }
    }
    private Button IconButton
    {
        get
        {
            if (mIconButton == null)
            {
                mIconButton = cachedTransform.FindChild("IconBase/IconFrame").GetComponent<Button>();
            }
            return mIconButton;
        }
    }
    //アイコン設定中かどうか
    public bool IsIconState { get { return IconButton.enabled; } }

    private void Awake()
    {
    }

    void Start()
    {
        TopMenuButton.onClick.AddListener(() =>
        {
            UIPartsManager.GrobalType type = UIPartsManager.GrobalType.Normal;
            CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIGrobalMenu, type, null);
        });

        IconButton.onClick.AddListener(() =>
        {
            CachedMonoSingleton<SceneManager>.instance.ChangeScene(
              SceneList.eScene._closet,
              ChangeSceneManager.eChangeType.Fade,
              SceneManager.ChangeType.ALLDestory);
        });

        // Runs after the listeners are added, so header values are requested once when the header
        // starts.
        Reload();
    }

    #region gui2
    public void SetSubTitle(HeaderTitleList.eHeaderMesId textid)
    {
        // The enum is used as an index into HeaderMesList, so enum order must match the list.
        SubTitle.FindChild("Text").GetComponent<Text>().text = HeaderTitleList.HeaderMesList[(int)textid];

        SetShowSubTitle = true;
    }

    public void SetSubTitleAsText(string text)
    {
        SubTitle.FindChild("Text").GetComponent<Text>().text = text;
        SetShowSubTitle = true;
    }
    void ShowSubTitle()
    {
        iTween.Stop(SubTitle.gameObject);
        // (0, -102) is the shown position and (500, -102) the hidden one. Stopping any running
        // tween first keeps the two moves from overlapping on the same object.
        SubTitle.MoveTo(new Vector2(0, -102), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true);
    }
    public void HideSubTitle()
    {
        iTween.Stop(SubTitle.gameObject);
        SubTitle.MoveTo(new Vector2(500, -102), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true);
    }

    public void SetBackButton(string text, UnityEngine.Events.UnityAction call)
    {
        BackButton.FindChild("Text").GetComponent<Text>().text = text;
        // Old listeners are cleared so each call replaces the previous callback. The sound
        // listener is added before call, so it runs first.
        BackButton.GetComponent<Button>().onClick.RemoveAllListeners();
        BackButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);
        });
        BackButton.GetComponent<Button>().onClick.AddListener(call);
        SetShowBackButton = true;
    }

    void ShowBackButton()
    {
        iTween.Stop(BackButton.gameObject);
        // (10, -180) is the shown position and (-200, -180), in HideBackButton, the hidden one.
        BackButton.MoveTo(new Vector2(10, -180), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true);
    }
    public void HideBackButton()
    {
        iTween.Stop(BackButton.gameObject);
        BackButton.MoveTo(new Vector2(-200, -180), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true);
    }


    void Update()
    {
        //シーン変更中ならヘッダを隠し、そうでなければ表示ボタンを押せる状態にしておく
        if (!LastChange && CachedMonoSingleton<SceneManager>.instance.IsChange)
        {
            // This branch runs only on the first frame IsChange is true, because LastChange is
            // still false then.
            HideSubTitle();
            HideBackButton();
        }
        else
        {
            // On every other frame, including later frames of the same scene change, pending flags
            // are consumed and the parts slide in.
            if (SetShowSubTitle)
            {
                SetShowSubTitle = false;
                ShowSubTitle();
            }
            if (SetShowBackButton)
            {
                SetShowBackButton = false;
                ShowBackButton();
            }
        }
        // Stored after the check. For frames where IsChange reads false, true, true, the parts
        // hide on the second frame, and pending flags are acted on again on the third.
        LastChange = CachedMonoSingleton<SceneManager>.instance.IsChange;
    }
    #endregion

    /// <summary>
    /// グロメニボタンの押せる状態を設定します
    /// </summary>
    /// <param name="state">未設定ならtrue</param>
    public void GlobalMenuButtonState(bool state)
    {
        // TopMenu uses interactable while the icon uses enabled, which is the value IsIconState
        // reads back.
        TopMenuButton.interactable = state;
        IconButton.enabled = state;
    }

    public void SetBackButtonState(bool state)
    {
        BackButton.GetComponent<Button>().enabled = state;
    }

    public void MoveHeader()
    {
        // This is the same exact-zero toggle as the bottom bar. A header hidden at y 230 by
        // SetHideHeader is not 0, so this call brings it back to 0.
        if (transform.GetComponent<RectTransform>().anchoredPosition.y == 0f)
        {
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 1500);
        }
        else
        {
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
    }

    /// <summary>
    /// loadEndAction is never invoked. Both requests are asynchronous, so the texts
    /// and gauge update when each response arrives.
    /// </summary>
    public void Reload(System.Action loadEndAction = null)
    {
        CUser cuser = new CUser();
        // Each callback sets its own texts when its response arrives. The stone text is the sum of
        // paid and free stones, so 120 paid and 30 free shows 150.
        cuser.getUserProfile(this, (result) =>
        {
            //お金
            MoneyText.text = result.money.ToString();
            //宝石
            StoneText.text = (result.paid_stone + result.free_stone).ToString();
        });

        // The master list is read before the character request is sent, and the callback captures
        // it.
        List<CIMstCharacter> mastCharaList = DataControllerBase.GetMasterCharacter(this, null);
        // キャラ
        cuser.getMainCharacter(this, (result) =>
        {
            // The character is matched by id. No match, or a happy_favorability of 0, empties the
            // gauge and skips the division.
            CIMstCharacter mc = mastCharaList.Find(a => a.id == result.id);

            //ラブゲージ
            if (mc == null || mc.happy_favorability == 0)
            {
                LoveGaugeSlider.value = 0;

                return;
            }

            // Reaching happy_favorability fills 75% of the gauge. Favorability 400 of 800 gives
            // 0.5 × 0.75 = 0.375. At 1200 of 800 the result is 1.125, which Clamp01 caps at 1.
            float lovegage = (float)result.favorability / mc.happy_favorability * 0.75f;
            LoveGaugeSlider.value = Mathf.Clamp01(lovegage);
        });
    }

    /// <summary>
    /// アイコンボタンの状態を設定
    /// 3DモデリングデータをDLしてないならfalse
    /// </summary>
    /// <param name="state"></param>
    public void SetIconState(bool state)
    {
        IconButton.enabled = state;
    }

    public void SetHideHeader(float time = 1f)
    {
        if (headerMoveFlag)
        {
            return;
        }

        // A time of zero or less snaps the header to y 230 at once and never sets headerMoveFlag.
        if (time <= 0f)
        {
            this.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 230f);
        }
        else
        {
            headerMoveFlag = true;
            this.GetComponent<RectTransform>().MoveTo(new Vector2(0f, 230f), time, iTween.EaseType.easeInOutSine, true);

            // The flag is cleared after the same time as the tween, so a show or hide call during
            // the slide is dropped rather than queued.
            StartCoroutine(YieldFunction.WaitYieldFunction(
                time,
                () =>
                {
                    headerMoveFlag = false;
                }));
        }
    }

    public void SetShowHeader(float time = 1f)
    {
        if (headerMoveFlag)
        {
            return;
        }

        // A time of zero or less snaps the header to y 0 without touching headerMoveFlag.
        if (time <= 0f)
        {
            this.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        }
        else
        {
            headerMoveFlag = true;
            this.GetComponent<RectTransform>().MoveTo(new Vector2(0f, 0f), time, iTween.EaseType.easeInOutSine, true);

            StartCoroutine(YieldFunction.WaitYieldFunction(
                time,
                () =>
                {
                    headerMoveFlag = false;
                }));
        }
    }

    /// <summary>
    /// 好感度加算してスライダーを移動させる
    /// </summary>
    /// <param name="value"></param>
    public void AddEffectLoveGauge(float value)
    {
        List<CIMstCharacter> mastCharaList = DataControllerBase.GetMasterCharacter(this, null);
        // キャラ
        CUser cuser = new CUser();
        cuser.getMainCharacter(this, (result) =>
        {
            CIMstCharacter mc = mastCharaList.Find(a => a.id == result.id);

            if (mc == null || mc.happy_favorability == 0)
            {
                LoveGaugeSlider.value = 0;
                return;
            }

            // value is added only to this display; the method sets the slider and nothing else.
            // For example, 400 + 100 of 800 gives 0.625 × 0.75 ≈ 0.469.
            float lovegage = (float)(result.favorability + value) / mc.happy_favorability * 0.75f;
            LoveGaugeSlider.value = Mathf.Clamp01(lovegage);
        });
    }
}
