/*
 * Displays one still in a viewer with header, footer, title and buttons. Create takes the still
 * record, sets the title, wires the screen button and starts in full-screen mode, and SetCloseBtn
 * adds the close behaviour. The screen button toggles between the two modes using m_FullScreen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スチル
/// 改修前名：still_view
/// なのでここにスチルと表示する表示するオブジェクトの注釈を
///  ヘッダ
///  フッタ
///  タイトル
///  ボタン：画面サイズチェンジ
///  ボタン：閉じる
/// </summary>
public class AlbumStillView : MonoBehaviour
{
    public StillCanvas _still_canvas;
    public GameObject _header;
    public GameObject _footer;
    public Text _title;
    public Button _screen_btn;
    public Button _close_btn;

    private bool m_FullScreen;

    private CIMstStill m_Still;

    /// <summary>
    /// アルバムを作成
    /// テキストなど
    /// 出すものがある場合は"Create"で
    /// </summary>
    /// <param name="Status"></param>
    public void Create(CIMstStill Status)
    {
        if (Status != null)
        {
            m_Still = Status;
            if (_title != null)
            {
                // Every "<br>" in the still name is removed from the title text.
                _title.text = Status.name.Replace("<br>", string.Empty);
            }
            SetButtonAction();

            SetFullScreenMode();
        }
        else
        {
            Debug.LogError("スチル情報がありません");
        }
    }

    /// <summary>
    /// ボタンの動作を設定
    /// 主に"SetButtonAction"で
    /// </summary>
    private void SetButtonAction()
    {
        if (_screen_btn != null)
        {
            _screen_btn.onClick.AddListener(() =>
            {
                if(m_FullScreen)
                {
                    SetNormalScreenMode();
                }
                else
                {
                    SetFullScreenMode();
                }
            });
        }
    }

    /// <summary>
    /// 画面を大きくする
    /// </summary>
    private void SetFullScreenMode()
    {
        m_FullScreen = true;
        // Full-screen mode mirrors the header and footer vertically with a y scale of -1; normal
        // mode restores a scale of one.
        _header.transform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
        _footer.transform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
    }

    /// <summary>
    /// 画面を小さく戻す
    /// </summary>
    public void SetNormalScreenMode()
    {
        m_FullScreen = false;
        _header.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        _footer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    private void Start()
    {
        m_FullScreen = true;
    }

    public void SetCloseBtn(System.Action act)
    {
        if(_close_btn != null)
        {
            _close_btn.onClick.AddListener(() =>
            {
                // Needs Create to have set m_Still first. The bundle named by the still id is
                // unloaded and this viewer destroyed before act runs, so act must not use this
                // view.
                Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.UnloadAssetBundle(m_Still.id.ToString(), true);
                DestroyImmediate(this.gameObject);
                act();
            });
        }
    }

}
