/*
 * One tappable app banner. Initialize resets its state, picks the store URL for the current
 * platform from master config, takes the launch scheme from the event's name and starts an
 * asynchronous sprite load. When that load finishes LOAD becomes true, and a failed load also
 * clears ENABLE. OpenApplication opens the scheme if the configured package is installed;
 * otherwise it checks the store URL, sends a banner measurement event and opens the platform
 * store. Fade and SetValue drive the icon's alpha through iTween, and ANIMATION is true while a
 * fade runs. BannerDestroy fades the icon out and then clears ENABLE so the owner can destroy the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System;
using Core.Base;

public class AppliBannerButton : MonoBehaviour
{
    public UnityEngine.UI.Image _banner_icon;

    /// <summary>
    /// Delay in StartDestory before ENABLE is cleared. The fade-out itself is fixed at 0.3 seconds,
    /// so a smaller value clears ENABLE before that fade finishes.
    /// </summary>
    public float _frame;

    private bool m_Enable = false;
    public bool  ENABLE
    {
        get { return m_Enable; }
    }

    private bool m_Load = false;
    public bool LOAD
    {
        get { return m_Load; }
    }

    private bool m_Animation = false;
    public bool ANIMATION
    {
        get { return m_Animation; }
    }

    /// <summary>
    /// Once set, OpenApplication returns at once. It is set when a launch or store open begins, and
    /// while the app is paused. m_Destroy keeps it set after resume once destruction has started.
    /// </summary>
    private bool m_TouchFlag = false;
    private bool m_Destroy = false;
    public bool TOUCH
    {
        get { return m_TouchFlag; }
    }
   
    /// <summary>
    /// Reused by SendAdjustEvent, which clears both lists on each send.
    /// </summary>
    private List<string> m_KeyList;
    private List<string> m_ParamList;

    private string m_SchemeName = string.Empty;
    private string m_StoreURL = string.Empty;

    /// <summary>
    /// Native functions bound to code linked statically into the player build through "__Internal".
    /// </summary>
    [DllImport("__Internal")]
    private static extern bool SchemeCheck();

    [DllImport("__Internal")]
    private static extern bool SchemeOpenCheck(string url);

    public void Initialize(CIMstEvent event_data, int number)
    {
        name = "AppliBanner" + number;
        m_Enable = true;
        m_Load = false;
        m_SchemeName = string.Empty;
        m_StoreURL = string.Empty;
        m_TouchFlag = false;
        m_KeyList = new List<string>();
        m_ParamList = new List<string>();
        // The icon starts fully transparent and shows only after Fade or SetValue raises its
        // alpha.
        _banner_icon.color = new Color(1f,1f,1f,0f);

        GetSchemeName(event_data);
    }
    

    public void OpenApplication()
    {
        // 終了時のタッチ判定
        if (m_TouchFlag)
        {
            return;
        }
        if (m_SchemeName == string.Empty)
        {
            return;
        }

        // The package name is the first GOOGLE_PACKAGE_NAME entry; with no entry it stays empty
        // and is passed on as such.
        List<CIMstConfig> list = DataControllerBase.GetMasterConfig();
        list = list.FindAll(a => a.key == CONFIG.GOOGLE_PACKAGE_NAME.ToString());
        string package = string.Empty;
        if (list.Count > 0)
        {
            package = list[0].value;
        }

        if (CustomUrlSchemeAndroid.IsPackageInstalled(package))
        {
            // A true result ends the tap here without setting the touch flag, so a later tap can
            // try again.
            if (CommonUtils.CheckLaunchFromCustomUrlScheme(m_SchemeName))
            {
                return;
            }
            // Set before OpenURL, so further taps are ignored while the other app is opening.
            m_TouchFlag = true;
            Application.OpenURL(m_SchemeName);
        }
        else
        {
             if (m_StoreURL == string.Empty)
            {
                return;
            }
            WWW store_www = new WWW(m_StoreURL);
            // The store is opened, and the event sent, only when the request reports an empty
            // error; otherwise the flag stays clear and the tap can be retried.
            if (string.IsNullOrEmpty(store_www.error))
            {
                m_TouchFlag = true;
                SendAdjustEvent();
                // Opens the store through Utiles.OpenPlatformStore, not through m_StoreURL.
                Utiles.OpenPlatformStore();
            }
            store_www.Dispose();
        }
    }

    /// <summary>
    /// Same flow as OpenApplication, but it asks the native SchemeOpenCheck whether the scheme can
    /// be opened. It also yields on the store request so the error is read after the request
    /// completes.
    /// </summary>
    IEnumerator CheckIOS()
    {
        //スキーム名(scheme://)にアプリケーションが対応しているか調べる
        if (SchemeOpenCheck(m_SchemeName))
        {
            if (CommonUtils.CheckLaunchFromCustomUrlScheme(m_SchemeName))
            {
                yield break;
            }
            m_TouchFlag = true;
            Application.OpenURL(m_SchemeName);
        }
        else
        {
            if (m_StoreURL == string.Empty)
            {
                yield break;
            }
            WWW store_www = new WWW(m_StoreURL);
            yield return store_www;
            if (string.IsNullOrEmpty(store_www.error))
            {
                m_TouchFlag = true;
                SendAdjustEvent();
                Utiles.OpenPlatformStore();
            }
            store_www.Dispose();
        }
    }


    void GetSchemeName(CIMstEvent event_data)
    {
        //スマホ閣機種別ストアURL取得
        List<CIMstConfig> list = DataControllerBase.GetMasterConfig();
        // Apple reads STORE_URL_APPLE, Google reads STORE_URL_GOOGLE, and any other platform (the
        // editor) falls back to the Apple key; with no matching entry m_StoreURL stays empty.
        switch (Utiles.getPlatformType())
        {
            case platform.APPLE:
                //スマホ閣機種別ストアURL取得
                list = list.FindAll(a => a.key == CONFIG.STORE_URL_APPLE.ToString());
                if (list.Count > 0)
                {
                    m_StoreURL = Utiles.decode(list[0].value);
                }
                break;

            case platform.GOOGLE:
                //スマホ閣機種別ストアURL取得
                list = list.FindAll(a => a.key == CONFIG.STORE_URL_GOOGLE.ToString());
                if (list.Count > 0)
                {
                    m_StoreURL = Utiles.decode(list[0].value);
                }
                break;

            default://エディタ用
                //スマホ閣機種別ストアURL取得
                list = list.FindAll(a => a.key == CONFIG.STORE_URL_APPLE.ToString());
                if (list.Count > 0)
                {
                    m_StoreURL = list[0].value;
                }
                break;
        
        }
        m_StoreURL = Utiles.decode(m_StoreURL);
        //サーバー登録用スキーマ名取得
        m_SchemeName = event_data.name;

        /*
         * バナー画像読み込み
         */
        LoadAssetBundle.instance.LoadSprite(event_data.resource_name.Replace(".unity3d",string.Empty), (spr) =>
        {
            // LOAD is set whether or not a sprite arrived, so the manager's wait loop can move
            // past this banner once the callback runs. A null sprite clears ENABLE instead, and
            // the manager then removes the banner.
            m_Load = true;
            if (spr != null)
            {
                _banner_icon.sprite = spr;
            }
            else
            {
                m_Enable = false;
                Debug.LogError("バナー画像が読み込めませんでした");
            }
        });
    }

    /// <summary>
    /// Called each frame as iTween's onupdate with the tweened alpha; the colour stays white.
    /// </summary>
    public void SetValue(float alpha)
    {
        _banner_icon.color = new Color(1f, 1f, 1f, alpha);
    }


    /// <summary>
    /// Keys are the names of every BANNER_START_DEV event, but only two params (device id, platform
    /// number) are added, so the send is skipped by the length check unless exactly two such events
    /// exist.
    /// </summary>
    void SendAdjustEvent()
    {
        /*
         * アプリリンクから入るバナーの表示アドジャストリンク計測
         */
        List<CIMstEvent> list = DataControllerBase.GetMasterEvent(this, "type = " + (int)CIMstEvent.EVENT_TYPE.BANNER_START_DEV);
        // With no BANNER_START_DEV events, nothing is sent.
        if (list.Count > 0)
        {
            m_KeyList.Clear();
            m_ParamList.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                m_KeyList.Add(list[i].name);
            }
            m_ParamList.Add(SystemInfo.deviceUniqueIdentifier);
            int platform_number = (int)Utiles.getPlatformType();
            m_ParamList.Add(platform_number.ToString());

            AdjustManager.SendAdjustCallBackEvent(AdjustManager.eSendEvent.banner, m_KeyList, m_ParamList);
        }
    }

    /// <summary>
    /// アプリケーション一時停止 (ホームボタン)
    /// </summary>
    /// <param name="state">true/false</param>
    void OnApplicationPause(bool state)
    {
        // Pausing blocks taps. On resume the flag is reset to m_Destroy, so a banner being
        // destroyed stays untappable while the others accept taps again.
        if(state)
        {
            m_TouchFlag = true;
        }
        else
        {
            m_TouchFlag = m_Destroy;
        }
    }

    public void StopCrossFade()
    {
        // Stops every tween on this object and forces full opacity. ANIMATION is cleared at once,
        // though a running CrossFadeAnimation still clears it again when its wait ends.
        iTween.Stop(gameObject);
        m_Animation = false;
        _banner_icon.color = Color.white;
    }

    public void Fade(bool fade, float frame)
    {
        // A fade requested while another is running is dropped, not queued.
        if (m_Animation)
        {
            return;
        }

        StartCoroutine(CrossFadeAnimation(fade, frame));
    }

    IEnumerator CrossFadeAnimation(bool fade, float frame)
    {
        m_Animation = true;
        if (fade)
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", frame,
                "onupdate", "SetValue"));
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash(
               "from", 1f,
               "to", 0f,
               "time",  frame,
               "onupdate", "SetValue"));
        }

        // Waiting the same time as the tween keeps ANIMATION true for the whole fade; the manager
        // polls it to know when a swap has finished.
        yield return new WaitForSeconds(frame);
        m_Animation = false;
    }

    public void BannerDestroy()
    {
        if (_banner_icon != null)
        {
            m_TouchFlag = true;
            m_Destroy = true;
            StartCoroutine(StartDestory());
        }
    }

    IEnumerator StartDestory()
    {
        // Lets any running cross-fade finish before the fade-out starts.
        while (m_Animation)
        {
            yield return null;
        }

        iTween.ValueTo(_banner_icon.gameObject, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", 0.3f,
            "onupdate", "SetValue"));

        // Clearing ENABLE is the signal AppliBannerManager.DestroyBanner polls before it destroys
        // this object.
        yield return new WaitForSeconds(_frame);
        m_Enable = false;
    }

}
