/*
 * Shows one character's album page. Create stores the EpisodeInfo built by AlbumMainManager, swaps
 * ending buttons to their unread sprites, loads the still thumbnail when the still has been read,
 * and wires the ending buttons to start album playback. The owner adds icon and still click
 * actions through SetIconButton and SetStillButton, and switches visibility with ChangeShowPage,
 * which tracks the shown state in m_Show. Buttons left unassigned in page_obj are skipped
 * everywhere they are used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// 【アルバムメインページ】
/// シーン：07-01_AlbumMain
/// ====================
///  画像
///  ヒロインボタン
///  テキスト
///  HEボタン
///  NEボタン
///  テキスト
///  スチル画像
/// </summary>
public class AlbumPage : MonoBehaviour
{
    /// <summary>
    /// ウィンドウオブジェクト
    /// </summary>
    [Serializable]
    private class PageObject
    {
        public Button _icon;
        public Text _story_text;
        public Button _he_button;
        public Button _ne_button;
        public Text _still_text;
        public Button _still_view;

        public PageObject()
        {
            _icon = null;
            _story_text = null;
            _he_button = null;
            _ne_button = null;
            _still_text = null;
            _still_view = null;
        }
    }

    /// <summary>
    /// エピソード情報
    /// 
    /// character_id:   キャラクターID
    /// he_read:        HEストーリーを読んだかどうか
    /// ne_read:        Neストーリーを読んだかどうか
    /// still_read:     スチルを見たかどうか
    /// he_episode:     HEストーリー情報
    /// ne_episode:     Neストーリー情報
    /// still:          スチル情報
    /// </summary>
    public class EpisodeInfo
    {
        public int character_id;
        public bool he_read;
        public bool ne_read;
        public bool still_read;
        public CIMstEpisode he_episode;
        public CIMstEpisode ne_episode;
        public CIMstStill still;

        public EpisodeInfo()
        {
            character_id = 0;
            he_read = false;
            ne_read = false;
            still_read = false;
            he_episode = null;
            ne_episode = null;
            still = null;
        }

        public EpisodeInfo(int _character_id, bool _he_read, bool _ne_read, bool still_read, CIMstEpisode _he_episode, CIMstEpisode _ne_episode, CIMstStill _still)
        {
            this.character_id = _character_id;
            this.he_read = _he_read;
            this.ne_read = _ne_read;
            this.still_read = still_read;
            this.he_episode = _he_episode;
            this.ne_episode = _ne_episode;
            this.still = _still;
        }
    }

    [SerializeField]
    private PageObject page_obj;

    public Sprite _icon_on;
    public Sprite _icon_off;
    
    public Sprite _he_button_on;
    public Sprite _he_button_off;

    public Sprite _ne_button_on;
    public Sprite _ne_button_off;

    public GameObject Page;

    /// <summary>
    /// Null until Create receives non-null info; INFO returns it as is.
    /// </summary>
    private EpisodeInfo m_EpisodeInfoStruct;
    private bool m_Read;
    /// <summary>
    /// Whether Page is treated as shown; ChangeShowPage only acts when the request differs from it.
    /// </summary>
    private bool m_Show;

    public bool SHOW
    {
        get { return m_Show; }
        set { m_Show = value; }
    }

    public bool READ
    {
        get { return m_Read; }
        set { m_Read = value; }
    }

    public EpisodeInfo INFO
    {
        get { return m_EpisodeInfoStruct; }
    }

    /// <summary>
    /// アルバムページを作成
    /// </summary>
    /// <param name="info"></param>
    public void Create(EpisodeInfo info)
    {
        // With null info nothing is wired or displayed, INFO stays null and m_Read is false.
        // Otherwise the page counts as shown and read, though Page's active state is not touched
        // here.
        if (info != null)
        {
            m_EpisodeInfoStruct = info;
            m_Show = true;
            m_Read = true;
            SetUI();
            SetButtonAction();
        }
        else
        {
            m_Read = false;
            Debug.LogError("エピソード情報がありません");
        }
    }

    /// <summary>
    /// UIをセットする（必要なものをお願いします）
    /// </summary>
    private void SetUI()
    {
        // Only the unread case changes a sprite; a read ending button keeps the sprite it already
        // shows.
        if (page_obj._he_button != null)
        {
            // ボタンを読んでない時の見た目に変更
            if(m_EpisodeInfoStruct.he_read == false)
            {
                page_obj._he_button.GetComponent<Image>().sprite = _he_button_off;
            }
            
        }
        if (page_obj._ne_button != null)
        {
            // ボタンを読んでない時の見た目に変更
            if(m_EpisodeInfoStruct.ne_read == false)
            {
                page_obj._ne_button.GetComponent<Image>().sprite = _ne_button_off;
            }
        }

        if (page_obj._still_view != null)
        {
            //スチル一覧開放画像
            if(m_EpisodeInfoStruct.still_read)
            {
                // The thumbnail URL is built from the still id and the still album type. When the
                // loader returns a sprite, the button image takes it and resizes to its native
                // size; a null sprite leaves the image unchanged. still must be set whenever
                // still_read is true.
                var path = Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(m_EpisodeInfoStruct.still.id, (int)CommonDefine.ALBUM_TYPE.STILL, 0);
                Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadSprite(path, (spr) =>
                {
                    if (spr != null)
                    {
                        var img = page_obj._still_view.GetComponent<Image>();
                        img.sprite = spr;
                        img.SetNativeSize();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Each call adds another listener, so two calls run act twice per click; nothing is registered
    /// when _icon is unassigned.
    /// </summary>
    public void SetIconButton(Action act)
    {
        if(page_obj._icon != null)
        {
            page_obj._icon.onClick.AddListener(() =>
            {
                act();
            });
        }
    }

    public void SetStillButton(Action act)
    {
        if(page_obj._still_view != null)
        {
            page_obj._still_view.onClick.AddListener(() =>
            {
                act();
            });
        }
    }

    private void SetButtonAction()
    {
        // Both buttons stay clickable when unread; the Read methods return early for an unread
        // ending.
        if (page_obj._he_button != null)
        {
            page_obj._he_button.onClick.AddListener(() =>
            {
                ReadHappyEpisode();
            });
        }

        if(page_obj._ne_button != null)
        {
            page_obj._ne_button.onClick.AddListener(() =>
            {
                ReadNormalEpisode();
            });
        }
    }

    /// <summary>
    /// ハッピーエンドのエピソードを読む
    /// </summary>
    private void ReadHappyEpisode()
    {
        // An unread ending is ignored; a read one passes its episode id and the _Album scene to
        // StartAlbum.
        if(m_EpisodeInfoStruct.he_read == false)
        {
            return;
        }
        if (m_EpisodeInfoStruct.he_episode != null)
        {
            var episode = m_EpisodeInfoStruct.he_episode;
            Core.Base.MonoSingleton<EpisodeManager>.instance.StartAlbum(episode.id, SceneList.eScene._Album);
        }
        else
        {
            Debug.LogError("ＨＥ情報がありません");
        }
    }

    /// <summary>
    /// ノーマルエピソードを読む
    /// </summary>
    private void ReadNormalEpisode()
    {
        if (m_EpisodeInfoStruct.ne_read == false)
        {
            return;
        }

        if (m_EpisodeInfoStruct.ne_episode != null)
        {
            var episode = m_EpisodeInfoStruct.ne_episode;
            Core.Base.MonoSingleton<EpisodeManager>.instance.StartAlbum(episode.id, SceneList.eScene._Album);
        }
        else
        {
            Debug.LogError("NＥ情報がありません");
        }
    }

    /// <summary>
    /// スチルを見る
    /// </summary>
    private void ReadStill()
    {
        // Same read gate as the endings, but StartAlbum receives the still's id.
        if (m_EpisodeInfoStruct.still_read == false)
        {
            return;
        }

        if (m_EpisodeInfoStruct.still != null)
        {
            var still = m_EpisodeInfoStruct.still;
            Core.Base.MonoSingleton<EpisodeManager>.instance.StartAlbum(still.id, SceneList.eScene._Album);
        }
        else
        {
            Debug.LogError("スチル情報がありません");
        }
    }

    /// <summary>
    /// Acts only on a change of state: Create sets m_Show to true, so the first
    /// ChangeShowPage(true) after Create leaves Page and the icon as they are. The first
    /// ChangeShowPage(false) deactivates Page and shows _icon_off. Each change resizes the icon to
    /// its sprite's native size.
    /// </summary>
    public void ChangeShowPage(bool show)
    {
        if(show)
        {
            if(m_Show == false)
            {
                Page.SetActive(true);
                if (page_obj._icon != null)
                {
                    var img = page_obj._icon.GetComponent<Image>();
                    img.sprite = _icon_on;
                    img.SetNativeSize();
                }
                m_Show = true;
            }
        }
        else
        {
            if(m_Show)
            {
                Page.SetActive(false);
                if (page_obj._icon != null)
                {
                    var img = page_obj._icon.GetComponent<Image>();
                    img.sprite = _icon_off;
                    img.SetNativeSize();
                }
                m_Show = false;
            }
        }
    }
}
