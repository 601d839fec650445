/*
 * Builds and runs modal popup windows on the system UI layer. The static factories (OpenTemplate,
 * EventOpenTemplate, Open) call setup to create a fading mask and a window under
 * AppManager.instance.UI.System. SettingPopup then asks for a background sprite, buttons are
 * placed in rows made on demand, and content is a supplied prefab, a scrolling text block, or a
 * scroll list built from TextMessageData entries. Each frame Update advances a state machine:
 * OPEN_INIT waits for the background callback, OPEN rotates the window in, CONTROL/NOTCONTROL pick
 * the frontmost window by sibling order, and CLOSE rotates out, reports the content result and
 * destroys window and mask.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Linq;
using System.Collections.Generic;
using LitJson;
using Core.Base;
using Core.Extension;
using Core.Atlas;
using Core.Sound;
using Core.Scene;

public class UIPopupWindow : CachedMonoBehaviour
{
  /// <summary>
  /// Spacing given to every button row's HorizontalLayoutGroup; with zero, buttons in a row touch
  /// and childForceExpandWidth spreads them across the row.
  /// </summary>
  private const float BUTTON_SPACING = 0f;
  /// <summary>
  /// Upper bound ResetContentSize applies to the content's reported height when sizing ContentRoot;
  /// a content reporting 950 gets a minHeight of 700.
  /// </summary>
  public const float _CONTENT_HEIGHT_MAX = 700f;

  [Serializable]
  public class UIPopupParts
  {
    public ScrollObject UIScrollObject;
    public ScrollText UIScrollText;
    public Dial UIDial;
    public UIInput UIInput;
    public UIPopupImage UIPopImage;
    public Button CloseButton;
  }

  [Serializable]
  public class UIScroolObjParts
  {
    public GameObject UIBoxText;
    public GameObject UIImage;
    public GameObject UIText;
    public GameObject UITextButton;
    public GameObject UIPullDown;
  }

  /// <summary>
  /// Chooses which preset buttons the template factories add. NOBUTTON matches no switch case, so
  /// such a window gets only the optional close button.
  /// </summary>
  public enum Type
  {
    NOBUTTON = 0,
    OK = 1,
    CANCEL_OK,
    CANCEL_OK_CLOSE,
    DECIDE,
    CANCEL_DECIDE,
    CANCEL_DECIDE_CLOSE,
    NO_YES,
    TITLE,
    TITLE_RETRY,
    UPDATE,
    CANCEL,
    CLOSE,
    OK_PINK
  }
  [SerializeField]
  public UIPopupParts UIContentParts;
  [SerializeField]
  public UIScroolObjParts UIScroolObjectParts;

  public float _button_width = 400.0f;
  /// <summary>
  /// _popup_bg and _popup_bg_id are parallel lists: the sprite at index i belongs to the id at
  /// index i, and AddPopupImage/DelPopupImage add and remove at matching positions to keep them
  /// aligned.
  /// </summary>
  public List<Sprite> _popup_bg;                  //ポップアップ背景
  public List<int> _popup_bg_id;                //ポップアップ背景ID
  /// <summary>
  /// SettingPopup hides every non-null entry when the last event id is nonzero.
  /// </summary>
  public GameObject[] _kira;                    //キラ

  /// <summary>
  /// Raised by the background-image callback in SettingPopup. Update holds the window in OPEN_INIT
  /// until it is true, so if the callback never runs the window stays edge-on and never reaches
  /// CONTROL.
  /// </summary>
  public bool _wait_popimage_set_flg = false;

  /// <summary>
  /// Lifecycle state of this window; other windows read it through State in Update and IsLastPopUp
  /// to decide which one is frontmost.
  /// </summary>
  private State<eWindowState> m_State = new State<eWindowState>();

  /// <summary>
  /// Button rows in creation order; the index passed to the add*Button methods selects a row here,
  /// and GetButtonLayer appends rows until the index exists.
  /// </summary>
  private List<Transform> ButtonLayer = new List<Transform>();
  /// <summary>
  /// Filled lazily by the ContentRoot property on first access.
  /// </summary>
  private RectTransform m_ContentRoot;
  /// <summary>
  /// Instance created by SetContent, not the prefab; its OnClose result goes to the close
  /// callbacks, and it is cleared when the close animation ends.
  /// </summary>
  private PopupContentBase Content;
  /// <summary>
  /// Anchored position stored by SetAnchoredPosition; applied in Start, when OPEN completes and on
  /// each CONTROL/NOTCONTROL switch. Zero unless set.
  /// </summary>
  private Vector3 mPos;
  /// <summary>
  /// Open progress from 0 (rotated 90 degrees, edge-on) to 1 (facing the camera); OPEN raises it,
  /// CLOSE lowers it, syncOpenRate turns it into rotation.
  /// </summary>
  private float mOpenRate;

  /// <summary>
  /// Both callbacks start as no-op delegates so Update can invoke them without null checks even
  /// when nobody subscribed.
  /// </summary>
  private Action<object> m_ClosedCallback = a => { };
  private Action m_OpenCallback = () => { };

  /// <summary>
  /// Subscribers receive Content.OnClose() when content exists, otherwise null, once the close
  /// animation reaches zero.
  /// </summary>
  public event Action<object> OnCloseAction
  {
    add { m_ClosedCallback += value; }
    remove { m_ClosedCallback -= value; }
  }

  /// <summary>
  /// Raised once, on the frame the open animation reaches 1 and the window enters CONTROL.
  /// </summary>
  public event Action OnOpenAction
  {
    add { m_OpenCallback += value; }
    remove { m_OpenCallback -= value; }
  }

  [HideInInspector]
  public Image Mask;

  /// <summary>
  /// Normal path: Start sets OPEN_INIT, the background callback allows OPEN, finishing the rotation
  /// gives CONTROL; CONTROL and NOTCONTROL swap as other windows appear; Close() sets CLOSE, and
  /// after the fade the object is destroyed.
  /// </summary>
  public enum eWindowState
  {
    CLOSED = 0,

    OPEN_INIT,

    OPEN,

    NOTCONTROL,

    CONTROL,

    CLOSE
  }
  /// <summary>
  /// Seconds for the open and close rotation and the mask fades. At 60 fps the rate moves by about
  /// 0.0167 / 0.3 ≈ 0.056 per frame, so roughly 18 frames.
  /// </summary>
  const float OPEN_SEC = 0.3f;
  /// <summary>
  /// Alpha target handed to CrossFadeAlpha when the mask dims the screen, both on open and when a
  /// window becomes frontmost.
  /// </summary>
  const float MAX_ALPHA = 1.5f;
  /// <summary>
  /// Steps run in order: setup creates mask and window, SettingPopup requests the background,
  /// preset buttons follow type, AddCloseButton wires or removes the corner button, then content.
  /// Cancel buttons are added before OK so they come first in the row. A supplied content prefab
  /// wins; otherwise a non-empty message fills a ScrollText; with neither, no content is set and
  /// ContentRoot's minHeight stays 0.
  /// </summary>
  public static UIPopupWindow OpenTemplate(UIPopupWindow.Type type, string title, string message, PopupContentBase content = null, UICommonButton.ButtonAction buttonOKAction = null, UICommonButton.ButtonAction buttonCancelAction = null, bool add_close_button = false)
  {
    UIPopupWindow window = setup(title);
    window.SettingPopup();
    switch(type)
    {
      case UIPopupWindow.Type.OK:
        window.addOKButton("OK", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_OK:
        window.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        window.addOKButton("OK", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_OK_CLOSE:
        window.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        window.addOKButton("OK", 0.0f, 0, buttonOKAction);
        // Index 1 makes GetButtonLayer create a second row under the first. The null action
        // becomes a default that returns true, so this button just closes the window.
        window.addCloseButton("閉じる", 0.0f, 1, null);
        break;

      case UIPopupWindow.Type.DECIDE:
        window.addOKButton("決定", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_DECIDE:
        window.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        window.addOKButton("決定", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_DECIDE_CLOSE:
        window.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        window.addOKButton("決定", 0.0f, 0, buttonOKAction);
        window.addCloseButton("閉じる", 0.0f, 1, null);
        break;

      case UIPopupWindow.Type.NO_YES:
        window.addCancelButton("いいえ", 0.0f, 0, buttonCancelAction);
        window.addOKButton("はい", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.TITLE:
        // A width above zero makes p_addButton call SetWidth(250) on this button.
        window.addOKButton("タイトルに戻る", 250.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.TITLE_RETRY:
        window.addCancelButton("タイトルに戻る", 250.0f, 0, buttonCancelAction);
        window.addOKButton("リトライ", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.UPDATE:
        window.addOKButton("更新する", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL:
        window.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        break;

      case UIPopupWindow.Type.CLOSE:
        window.addCloseButton("閉じる", 0.0f, 0, buttonCancelAction);
        break;

      case UIPopupWindow.Type.OK_PINK:        // OKボタン（ピンク色）を追加
        window.addOKPinkButton("OK", 0.0f, 0, buttonOKAction);
        break;
    }

    // Runs for every type; with add_close_button false the prefab's close button is destroyed, so
    // each window gets exactly one call.
    window.AddCloseButton(add_close_button, buttonCancelAction);

    // Tests the prefab reference through its implicit bool conversion, so a null content falls
    // through to the message branch.
    if (content)
    {

      window.SetContent(content);

    } else if( !String.IsNullOrEmpty(message) )
    {
      // SetContent instantiates the prefab, and GetContent returns that clone, so SetText edits
      // the window's own copy rather than the shared prefab.
      window.SetContent(UIManager.instance.contentPrefab.ContentScrollText);

      ScrollText content2 = window.GetContent() as ScrollText;

      //改行文字列置き換え
      content2.SetText(message);
    }

    return window;
  }

  //プレゼント枠からのお知らせ表示用UIポップアップOpenメソッド
  public static UIPopupWindow OpenTemplate(UIPopupWindow.Type type, string title, TextMessageData message,
    UICommonButton.ButtonAction buttonOKAction = null, UICommonButton.ButtonAction buttonCancelAction = null, bool add_close_button = false)
  {
    // Same sequence as the string overload, but the body comes from structured TextMessageData
    // shown in a scroll list; there is no content-prefab parameter.
    UIPopupWindow window = setup( title );
    window.SettingPopup();
    switch( type )
    {
      case UIPopupWindow.Type.OK:
        window.addOKButton("OK", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_OK:
        window.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        window.addOKButton("OK", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_OK_CLOSE:
        window.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        window.addOKButton("OK", 0.0f, 0, buttonOKAction);
        window.addCloseButton("閉じる", 0.0f, 1, null);
        break;

      case UIPopupWindow.Type.DECIDE:
        window.addOKButton("決定", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_DECIDE:
        window.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        window.addOKButton("決定", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_DECIDE_CLOSE:
        window.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        window.addOKButton("決定", 0.0f, 0, buttonOKAction);
        window.addCloseButton("閉じる", 0.0f, 1, null);
        break;

      case UIPopupWindow.Type.NO_YES:
        window.addCancelButton("いいえ", 0.0f, 0, buttonCancelAction);
        window.addOKButton("はい", 0.0f, 0, buttonOKAction);

        break;

      case UIPopupWindow.Type.TITLE:
        window.addOKButton("タイトルに戻る", 250.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.TITLE_RETRY:
        window.addCancelButton("タイトルに戻る", 250.0f, 0, buttonCancelAction);
        window.addOKButton("リトライ", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.UPDATE:
        window.addOKButton("更新する", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL:
        window.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        break;

      case UIPopupWindow.Type.CLOSE:
        window.addCloseButton("閉じる", 0.0f, 0, buttonCancelAction);
        break;

      case UIPopupWindow.Type.OK_PINK:        // OKボタン（ピンク色）を追加
        window.addOKPinkButton("OK", 0.0f, 0, buttonOKAction);
        break;
    }

    window.AddCloseButton(add_close_button, buttonCancelAction);

    // With a null message no content is created and the window shows only title and buttons.
    if (message != null)
    {
      window.SetContent(UIManager.instance.contentPrefab.ScroolContent);
      ScrollObject content = window.GetContent() as ScrollObject;
      // The layout group lives at "Scroll/Content" inside the instantiated scroll prefab; spacing
      // is applied before SetupMessageContent adds elements.
      VerticalLayoutGroup layout = content.transform.FindChild("Scroll/Content").GetComponent<VerticalLayoutGroup>();
      layout.spacing = message.spacing;
      SetupMessageContent(message, content);

    }

    return window;
  }

  /// <summary>
  /// イベント用のポップアップを開く
  /// </summary>
  public static UIPopupWindow EventOpenTemplate( UIPopupWindow.Type type, string title, TextMessageData message, bool event_bg_flag, UICommonButton.ButtonAction buttonOKAction = null, UICommonButton.ButtonAction buttonCancelAction = null, bool add_close_button = false)
  {
    // Differs from OpenTemplate by passing event_bg_flag to SettingPopup and by taking its buttons
    // from AddPopUpButton.
    UIPopupWindow window = setup(title);
    window.SettingPopup(event_bg_flag);

    AddPopUpButton( type, window, buttonOKAction, buttonCancelAction );
    window.AddCloseButton(add_close_button, buttonCancelAction);

    if (message != null)
    {
      // Same content build as the TextMessageData OpenTemplate: scroll prefab, spacing from the
      // message, then one element per datum.
      window.SetContent(UIManager.instance.contentPrefab.ScroolContent);
      var content = window.GetContent() as ScrollObject;
      VerticalLayoutGroup layout = content.transform.FindChild("Scroll/Content").GetComponent<VerticalLayoutGroup>();
      layout.spacing = message.spacing;
      SetupMessageContent(message, content);

    }

    return window;
  }

  /// <summary>
  /// イベント用のポップアップを開く
  /// </summary>
  public static UIPopupWindow EventOpenTemplate( UIPopupWindow.Type type, string title, string message, bool event_bg_flag, PopupContentBase content = null, UICommonButton.ButtonAction buttonOKAction = null, UICommonButton.ButtonAction buttonCancelAction = null, bool add_close_button = false )
  {
    // String-message event variant; content selection follows OpenTemplate: supplied prefab first,
    // else non-empty message as ScrollText.
    UIPopupWindow window = setup(title);
    window.SettingPopup(event_bg_flag);

    AddPopUpButton( type, window, buttonOKAction, buttonCancelAction );
    window.AddCloseButton(add_close_button, buttonCancelAction);

    if (content)
    {
      window.SetContent(content);

    }
    else if( !String.IsNullOrEmpty(message) )
    {
      window.SetContent(UIManager.instance.contentPrefab.ContentScrollText);

      ScrollText content2 = window.GetContent() as ScrollText;
      //改行文字列置き換え
      content2.SetText(message);
    }

    return window;
  }

  /// <summary>
  /// ポップアップウィンドウにボタンを追加
  /// </summary>
  private static void AddPopUpButton( UIPopupWindow.Type type, UIPopupWindow popup, UICommonButton.ButtonAction buttonOKAction = null, UICommonButton.ButtonAction buttonCancelAction = null )
  {
    // The same Type-to-button table is written out in both OpenTemplate overloads, so changing a
    // layout here leaves those two unchanged unless they are edited too.
    switch(type)
    {
      case UIPopupWindow.Type.OK:
        popup.addOKButton("OK", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_OK:
        popup.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        popup.addOKButton("OK", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_OK_CLOSE:
        popup.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        popup.addOKButton("OK", 0.0f, 0, buttonOKAction);
        popup.addCloseButton("閉じる", 0.0f, 1, null);
        break;

      case UIPopupWindow.Type.DECIDE:
        popup.addOKButton("決定", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_DECIDE:
        popup.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        popup.addOKButton("決定", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL_DECIDE_CLOSE:
        popup.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        popup.addOKButton("決定", 0.0f, 0, buttonOKAction);
        popup.addCloseButton("閉じる", 0.0f, 1, null);
        break;

      case UIPopupWindow.Type.NO_YES:
        popup.addCancelButton("いいえ", 0.0f, 0, buttonCancelAction);
        popup.addOKButton("はい", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.TITLE:
        popup.addOKButton("タイトルに戻る", 250.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.TITLE_RETRY:
        popup.addCancelButton("タイトルに戻る", 250.0f, 0, buttonCancelAction);
        popup.addOKButton("リトライ", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.UPDATE:
        popup.addOKButton("更新する", 0.0f, 0, buttonOKAction);
        break;

      case UIPopupWindow.Type.CANCEL:
        popup.addCancelButton("キャンセル", 0.0f, 0, buttonCancelAction);
        break;

      case UIPopupWindow.Type.CLOSE:
        popup.addCloseButton("閉じる", 0.0f, 0, buttonCancelAction);
        break;

      // OKボタン（ピンク色）を追加
      case UIPopupWindow.Type.OK_PINK:
        popup.addOKPinkButton("OK", 0.0f, 0, buttonOKAction);
        break;
    }
  }

  /// <summary>
  /// 行の間隔を設定
  /// </summary>
  public void SettingSpacing( float space )
  {
    // Works only when the content is a ScrollText; otherwise the as-cast yields null and the next
    // call throws a NullReferenceException. The same holds for SettingFontSize and SettingAnchor.
    ScrollText content = GetContent() as ScrollText;
    content.SetSpacing( space );
  }

  /// <summary>
  /// フォントサイズを変更する
  /// </summary>
  public void SettingFontSize( int size )
  {
    ScrollText content = GetContent() as ScrollText;
    content.SetFontSize( size );
  }

  /// <summary>
  /// 上下のセンタニング指定
  /// </summary>
  public void SettingAnchor( TextAnchor anchor )
  {
    ScrollText content = GetContent() as ScrollText;
    content.SetTextAnchor( anchor );
  }


  /// <summary>
  /// Close処理を付け加えるかどうか
  /// </summary>
  public void AddCloseButton( bool add_close, UICommonButton.ButtonAction pushAction = null )
  {
    // When requested, the listener runs pushAction and closes only if it returns true; a missing
    // action becomes one that returns true, so the button simply closes.
    if( add_close )
    {
      if (pushAction == null)
      {
        pushAction = delegate () {
          return true;
        };
      }

      // AddListener adds to any listeners the prefab already has instead of replacing them.
      UIContentParts.CloseButton.onClick.AddListener(() => {
        if( pushAction() )
        {
          Close();
        }
      });

    }
    else
    {
      // Removes the close button from the window entirely, so it cannot be re-enabled later on
      // this instance.
      GameObject.DestroyObject(UIContentParts.CloseButton.gameObject); // 破棄
    }
  }

  // ポップアップが開かれた時の処理
  public void SettingPopup(bool event_bg = false)
  {
    var bg = this.GetComponent<Image>();
    int EventId = SceneManager.instance.LastEventId;

    if(EventId != 0)
    {
      for( int i = 0; i < this._kira.Length; ++ i )
      {

        if(_kira[i] != null)
        {
          _kira[i].SetActive(false);
        }
      }
    }

    // The callback keeps the prefab background when the result is null but still raises the wait
    // flag, so the window opens either way.
    UIPartsManager.instance.GetPopupImage(EventId, (result) =>
      {
        if(result != null)
        {
          bg.sprite = result;
        }
        _wait_popimage_set_flg = true;
        Debug.Log(EventId + " : " + result + " : " + _wait_popimage_set_flg);
      }
    );

  }

  //ポップアップリストに追加
  public void AddPopupImage(int Id, Sprite Img)
  {
    // A duplicate id is ignored, so the first sprite registered for an id stays.
    int index = this._popup_bg_id.FindIndex(id => id == Id);
    if (index != -1 ) return;
    this._popup_bg.Add(Img);
    this._popup_bg_id.Add(Id);
  }

  //ポップアップリストから削除
  public void DelPopupImage(int Id)
  {
    // An unknown id does nothing; otherwise the same index is removed from both lists so they stay
    // aligned.
    int index = this._popup_bg_id.FindIndex(id => id == Id);
    if(index == -1) return;

    this._popup_bg.RemoveAt(index);
    this._popup_bg_id.RemoveAt(index);
  }

  // ポップ＋アップウィンドウを開く
  public static UIPopupWindow Open(string title, PopupContentBase content = null, UICommonButton.ButtonAction buttonCancelAction = null, bool add_close_button = false )
  {
    // Adds no preset buttons and has no message fallback; only the optional close button and an
    // optional content prefab.
    UIPopupWindow window = setup(title);
    window.SettingPopup();

    window.AddCloseButton( add_close_button, buttonCancelAction );

    if (content)
    {
      window.SetContent(content);
    }

    return window;
  }

  /// <summary>
  /// Missing action and caption get defaults, so the button closes the window. The exact caption
  /// "OK" picks the common_ok_btn sprite and calls SetButtonVisible(false); any other caption gets
  /// the red sprite and has its text set. If the atlas lookup finds no sprite, null is passed and
  /// p_addButton keeps the prefab image.
  /// </summary>
  public UICommonButton addOKButton(string caption = null, float width = 0.0f, int index = 0, UICommonButton.ButtonAction pushAction = null)
  {
    if (pushAction == null)
    {
      pushAction = delegate () {
        return true;
      };
    }

    if (string.IsNullOrEmpty(caption))
    {
      caption = "OK";
    }

    Sprite sprite = null;
    bool hide = false;
    if (caption == "OK")
    {
      hide = true;
      sprite = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common))
                  .Find(x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common(AtlasTable._Common.eui_common.common_ok_btn));
    } else
    {
      sprite = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common))
                  .Find(x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common(AtlasTable._Common.eui_common.common_btn_red));
    }

    // Sound is set after p_addButton so it is attached to the created instance.
    UICommonButton button = p_addButton(caption, sprite, width, index, pushAction);
    button.SetSE(SEID.BUTTON_OK);

    if (hide)
    {
      button.SetButtonVisible(false);
    }
    else if (caption != null)
    {
      button.SetButtonText(caption);
    }

    return button;
  }

  /// <summary>
  /// Takes the same steps and picks the same sprites as addOKButton, including the common_ok_btn
  /// branch for the caption "OK".
  /// </summary>
  public UICommonButton addOKPinkButton(string caption = null, float width = 0.0f, int index = 0, UICommonButton.ButtonAction pushAction = null)
  {
    if( pushAction == null )
    {
      pushAction = delegate()
      {
        return true;
      };
    }
    if( string.IsNullOrEmpty(caption) )
    {
      caption = "OK";
    }

    Sprite sprite = null;
    bool hide = false;
    if( caption == "OK" )
    {
      hide = true;
      sprite = new List<Sprite>( AtlasTable.LoadAtlas( AtlasTable.eAtlasTable._Common_ui_common ) )
                 .Find( x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common( AtlasTable._Common.eui_common.common_ok_btn ) );
    }
    else
    {
      sprite = new List<Sprite>( AtlasTable.LoadAtlas( AtlasTable.eAtlasTable._Common_ui_common ) )
                 .Find( x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common( AtlasTable._Common.eui_common.common_btn_red ) );
    }

    UICommonButton button = p_addButton(caption, sprite, width, index, pushAction);
    button.SetSE( SEID.BUTTON_OK );

    if( hide )
    {
      button.SetButtonVisible(false);
    }
    else if( caption != null )
    {
      button.SetButtonText( caption );
    }

    return button;
  }

  /// <summary>
  /// Default caption is the Japanese cancel label; that exact caption selects common_cancel_btn and
  /// SetButtonVisible(false), any other caption gets the blue sprite and its text set. Uses the
  /// cancel sound.
  /// </summary>
  public UICommonButton addCancelButton(string caption = null, float width = 0.0f, int index = 0, UICommonButton.ButtonAction pushAction = null)
  {
    if (pushAction == null)
    {
      pushAction = delegate () {
        return true;
      };
    }

    if (string.IsNullOrEmpty(caption))
    {
      caption = "キャンセル";
    }

    Sprite sprite = null;
    bool hide = false;
    if (caption == "キャンセル")
    {
      hide = true;
      sprite = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common))
                  .Find(x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common(AtlasTable._Common.eui_common.common_cancel_btn));
    } else
    {
      sprite = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common))
                  .Find(x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common(AtlasTable._Common.eui_common.common_btn_blue));
    }

    UICommonButton button = p_addButton(caption, sprite, width, index, pushAction);
    button.SetSE( SEID.BUTTON_CANCEL );

    if (hide)
    {
      button.SetButtonVisible(false);

    }
    else if( caption != null )
    {
      button.SetButtonText(caption);

    }

    return button;
  }
  /// <summary>
  /// "CLOSE" selects common_close_btn, the Japanese close label (also the default) selects
  /// common_support_close_btn, and both call SetButtonVisible(false); other captions get the blue
  /// sprite and their text.
  /// </summary>
  public UICommonButton addCloseButton(string caption = null, float width = 0.0f, int index = 0, UICommonButton.ButtonAction pushAction = null)
  {
    if (pushAction == null)
    {
      pushAction = delegate () {
        return true;
      };
    }

    if (string.IsNullOrEmpty(caption))
    {
      caption = "閉じる";
    }

    Sprite sprite = null;
    bool hide = false;
    if (caption == "CLOSE")
    {
      hide = true;
      sprite = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common))
                  .Find(x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common(AtlasTable._Common.eui_common.common_close_btn));
    }
    else if (caption == "閉じる")
    {
      hide = true;
      sprite = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common))
                  .Find(x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common(AtlasTable._Common.eui_common.common_support_close_btn));
    }
    else
    {
      sprite = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common))
                  .Find(x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common(AtlasTable._Common.eui_common.common_btn_blue));
    }

    UICommonButton button = p_addButton(caption, sprite, width, index, pushAction);
    button.SetSE( SEID.BUTTON_CANCEL );

    if (hide)
    {
      button.SetButtonVisible(false);

    }
    else if( caption != null )
    {
      button.SetButtonText(caption);

    }

    return button;
  }

  /// <summary>
  /// Adds no default action of its own, so a null pushAction becomes p_addButton's warning-logging
  /// default. No sound is set here.
  /// </summary>
  public UICommonButton addHomeButton(float width = 0.0f, int index = 0, UICommonButton.ButtonAction pushAction = null)
  {
    Sprite sprite = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common))
                .Find(x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common(AtlasTable._Common.eui_common.common_btn_red));


    return p_addButton("タイトルに戻る", sprite, width, index, pushAction);
  }

  /// <summary>
  /// The captions "CLOSE" and the Japanese close label override the requested sprite with the close
  /// sprites and hide through SetButtonVisible(false); all others use the given sprite enum. No
  /// sound is set.
  /// </summary>
  public UICommonButton addButton(string caption = null, AtlasTable._Common.eui_common sprite = AtlasTable._Common.eui_common.common_btn_red, float width = 0.0f, int index = 0, UICommonButton.ButtonAction pushAction = null)
  {

    if (string.IsNullOrEmpty(caption)) {
      caption = "Button";
    }


    Sprite button_spr = null;
    bool hide = false;
    if (caption == "CLOSE")
    {
      hide = true;
      button_spr = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)).Find(x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common(AtlasTable._Common.eui_common.common_close_btn));
    }	else if(caption =="閉じる"){
      hide = true;
      button_spr = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)).Find(x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common(AtlasTable._Common.eui_common.common_support_close_btn));
    }
    else {
      button_spr = new List<Sprite>( AtlasTable.LoadAtlas( AtlasTable.eAtlasTable._Common_ui_common ) ).Find( x => x.name == AtlasTable._Common.GetAtlasTableName_ui_common( sprite ) );
    }

    UICommonButton button = p_addButton(caption, button_spr, width, index, pushAction);

    if (hide)
    {
      button.SetButtonVisible(false);

    }
    else if( caption != null )
    {
      button.SetButtonText(caption);

    }

    return button;
  }

  /// <summary>
  /// Shared by all add*Button methods: instantiates the button prefab, places it in row index at
  /// the row origin, and wires the click so the window closes only when the action returns true.
  /// </summary>
  private UICommonButton p_addButton(string caption = "", Sprite image = null, float width = 0.0f, int index = 0, UICommonButton.ButtonAction pushAction = null)
  {
    UICommonButton button = Instantiate(UIManager.instance.prefab.UITextButton);
    // A negative index gets null from GetButtonLayer, and SetParent(null) places the button at the
    // scene root instead of inside the window.
    button.cachedRectTransform.SetParent(GetButtonLayer(index));
    button.cachedRectTransform.anchoredPosition3D = Vector3.zero;

    if (pushAction == null)
    {
      pushAction = delegate () {
        Debug.LogWarning("Not Button Action.");
        return true;
      };
    }

    button.SetOnClickLisner(delegate () {
      if( pushAction() )
      {
        Close();
      }
      //プッシュアクションがfalseの場合は、Close()しない→タップウェイトが発生する
    });

    if (caption != null)
    {
      button.SetButtonText(caption);
    }

    if (image != null)
    {
      button.SetButtunSprite(image);
    }

    // Width 0 or below keeps the prefab width; only positive values are applied.
    if (width > 0.0f)
    {
      button.SetWidth(width);
    }

    return button;
  }

  /// <summary>
  /// An empty caption becomes "Button" and goes through SetButtonVisible(false). A null sprite is
  /// taken by array position using the enum's numeric value, unlike the name lookups elsewhere, so
  /// it depends on atlas order matching the enum.
  /// </summary>
  public UICommonButton addOriginalButton(string caption = null, Sprite sprite = null, float width = 0.0f, int index = 0, UICommonButton.ButtonAction pushAction = null)
  {
    bool hide = false;

    if(string.IsNullOrEmpty(caption)){
      caption = "Button";
      hide = true;
    }

    if (sprite == null) {
      sprite = AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)[(int)AtlasTable._Common.eui_common.common_btn_red]; // 赤いボタンを表示
    }


    UICommonButton button = p_addButton(caption, sprite, width, index, pushAction);

    if (hide)
    {
      button.SetButtonVisible(false);

    } else if( caption != null )
    {
      button.SetButtonText(caption);

    }

    return button;
  }

  //画面を暗くする
  private static UIPopupWindow setup(string title)
  {
    // The mask is created and parented under UI.System before the window, so the window comes
    // after its own mask in sibling order, which Update's frontmost check relies on.
    GameObject mask = Instantiate(UIManager.instance.prefab.UIMask);
    RectTransform mask_transform = mask.GetComponent<RectTransform>();

    mask_transform.SetParent(AppManager.instance.UI.System);
    mask_transform.localScale = Vector3.one;
    mask_transform.sizeDelta = new Vector2( 0.0f, 0.0f );
    mask_transform.anchoredPosition3D = Vector3.zero;

    Image maskImage = mask.GetComponent<Image>();
    // First snaps the mask to transparent, then fades it up to MAX_ALPHA over OPEN_SEC, in step
    // with the open rotation.
    maskImage.CrossFadeAlpha(0.0f, 0, false );
    maskImage.CrossFadeAlpha(MAX_ALPHA, OPEN_SEC, false);

    UIPopupWindow window = Instantiate(UIManager.instance.prefab.PopupWindow);
    window.SetTitle( title );

    // Stored so Update can show or hide this window's mask and Close or the CLOSE state can fade
    // and destroy it.
    window.Mask = maskImage;

    // Only the parent is set here; the anchored position comes from mPos in Start, which runs
    // after the factory has finished adding buttons and content.
    window.transform.SetParent(AppManager.instance.UI.System);

    return window;
  }

  /// <summary>
  /// ボタンの行を1行追加します
  /// </summary>
  public Transform p_addButtonLayer()
  {
    // Creates one centered horizontal row whose width fits its buttons; either tutorial state
    // gives the row a minimum width of 500.
    GameObject addObject = new GameObject("Button", typeof(RectTransform), typeof(CanvasRenderer), typeof(HorizontalLayoutGroup), typeof(ContentSizeFitter), typeof(LayoutElement));
    addObject.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
    addObject.GetComponent<HorizontalLayoutGroup>().spacing = BUTTON_SPACING;
    addObject.GetComponent<HorizontalLayoutGroup>().childForceExpandWidth = true;
    addObject.GetComponent<HorizontalLayoutGroup>().childForceExpandHeight = false;
    addObject.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.MinSize;
    addObject.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.Unconstrained;
    // Rows are appended under the window's "Button" child in creation order, matching their
    // position in ButtonLayer.
    addObject.transform.SetParent(gameObject.transform.FindChild("Button"));

    if (TutorialManager.instance.NowState() < TutorialManager.eState.MAX) {

      addObject.GetComponent<LayoutElement>().minWidth = 500;

    } else {

      addObject.GetComponent<LayoutElement>().minWidth = 500;

    }

    ButtonLayer.Add(addObject.transform);

    return addObject.transform;
  }

  /// <summary>
  /// index 行目のボタンの行を返す（なければ行を足す）
  /// </summary>
  public Transform GetButtonLayer(int index)
  {
    // Negative indices return null. A missing index adds one row and recurses, so asking for index
    // 2 with no rows creates rows 0, 1 and 2 and returns row 2.
    if(index < 0)
    {
      return null;
    }

    if (ButtonLayer.Count <= index)
    {
      p_addButtonLayer();

      return GetButtonLayer(index);
    }

    return ButtonLayer[index];
  }

  //メッセージボックスへの各表示要素追加
  private static void SetupMessageContent(TextMessageData messageData, ScrollObject scroolObject)
  {
    // Elements are added in data order; a type other than the four handled cases adds nothing.
    foreach (TextMessageData.Datum data in messageData.data)
    {
      TextMessageData.eType type = data.type.StringToEnum<TextMessageData.eType>();
      switch (type)
      {
        case TextMessageData.eType.text:
          {
            scroolObject.AddObject( TextMessageAddText(data) );
            break;
          }

        case TextMessageData.eType.img:
          {
            scroolObject.AddObject( TextMessageAddImg(data) );
            break;
          }

        case TextMessageData.eType.box:
          {
            scroolObject.AddObject( TextMessageAddBox(data) );
            break;
          }

        case TextMessageData.eType.button:
          {
            scroolObject.AddObject( TextMessageAddButton(data) );
            break;
          }
      }

    }

  }

  //メッセージ表示テキスト要素の追加
  private static GameObject TextMessageAddText(TextMessageData.Datum data)
  {
    //Text
    var uiText = Instantiate(UIManager.instance.contentPrefab.UIText);

    // Text passes through CUser().TextReplace before display, and the font size comes from the
    // datum.
    Text text = uiText.GetComponent<Text>();
    text.text = new CUser().TextReplace(data.value);
    text.fontSize = data.textsize;

    //アライメント指定
    if (!String.IsNullOrEmpty(data.alignment))
    {
      // All three alignments map to the upper row of TextAnchor; an empty alignment keeps the
      // prefab's setting.
      TextMessageData.eAlignment align = data.alignment.StringToEnum<TextMessageData.eAlignment>();
      switch (align)
      {
        case TextMessageData.eAlignment.center:
          text.alignment = TextAnchor.UpperCenter;
          break;

        case TextMessageData.eAlignment.left:
          text.alignment = TextAnchor.UpperLeft;
          break;

        case TextMessageData.eAlignment.right:
          text.alignment = TextAnchor.UpperRight;
          break;

        default: break;

      }

    }

    return uiText;

  }

  //メッセージ表示画像要素の追加
  private static GameObject TextMessageAddImg(TextMessageData.Datum data)
  {
    //Image
    var uiImage = Instantiate(UIManager.instance.contentPrefab.UIImage);

    //ImageサイズはLayoutElementで定義する
    LayoutElement layoutElement = uiImage.GetComponent<LayoutElement>();
    // LayoutElement sizes the image in the layout, so both minimum width and height are taken from
    // the datum.
    layoutElement.minWidth = data.width;
    layoutElement.minHeight = data.height;        //両方の設定が必要です

    //スプライトの読み込み
    LoadAssetBundle.instance.LoadSprite(data.value, (spr) =>
    {
      // The sprite arrives whenever the loader calls back; until then the element shows whatever
      // sprite the prefab has.
      uiImage.GetComponent<Image>().sprite = spr;
    }

    );

    return uiImage;
  }

  //メッセージ表示テキストボックス要素の追加
  private static GameObject TextMessageAddBox(TextMessageData.Datum data)
  {
    //Box
    var uiBox = Instantiate(UIManager.instance.contentPrefab.UIBoxText);

    Image box = uiBox.GetComponent<Image>();
    // The box's label is its first child Text, found with GetComponentInChildren.
    Text text = uiBox.GetComponentInChildren<Text>();      //Box上のTextオブジェクト取得

    // Tint comes from the datum's color string through ColorTranslator.FromHtml; text and
    // alignment follow the same rules as TextMessageAddText.
    box.color = ColorTranslator.FromHtml( data.color );
    text.text = new CUser().TextReplace(data.value);

    text.fontSize = data.textsize;

    //アライメント指定
    if (!String.IsNullOrEmpty(data.alignment))
    {
      TextMessageData.eAlignment align = data.alignment.StringToEnum<TextMessageData.eAlignment>();
      switch (align)
      {
        case TextMessageData.eAlignment.center:
          text.alignment = TextAnchor.UpperCenter;
          break;

        case TextMessageData.eAlignment.left:
          text.alignment = TextAnchor.UpperLeft;
          break;

        case TextMessageData.eAlignment.right:
          text.alignment = TextAnchor.UpperRight;
          break;

        default: break;

      }

    }

    return uiBox;
  }

  //メッセージ表示ボタンの追加
  private static GameObject TextMessageAddButton(TextMessageData.Datum data)
  {
    //ボタン
    var uiButton = Instantiate(UIManager.instance.contentPrefab.UIButton);
    // Size and caption come from the datum; action_type is converted to OPEN_TYPE and, since it
    // holds one value, at most one of the following blocks wires a click handler.
    uiButton.SetWidth( data.width );
    uiButton.SetHeight( data.height );

    uiButton.SetButtonText( new CUser().TextReplace(data.value) );

    OPEN_TYPE open_type = data.action.action_type.StringToEnum<OPEN_TYPE>();

    // お知らせ
    if (open_type == OPEN_TYPE.OPEN_NEWS)
    {
      uiButton.SetOnClickLisner(() =>
      {
        // The hosting window is found at click time by walking up from the button, then closed
        // before the news screen loads.
        uiButton.GetComponentInParent<UIPopupWindow>().Close();
        UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UINews, UIPartsManager.GrobalType.Normal, null);
      });
    }

    //ページ遷移
    if ( open_type == OPEN_TYPE.OPEN_URL )
    {
      uiButton.SetOnClickLisner(() =>
      {
        // Opens value1 as a URL; the popup stays open.
        Application.OpenURL( data.action.value1 );
      });
    }

    //シーン遷移
    if ( open_type == OPEN_TYPE.OPEN_SCENE )
    {
        uiButton.SetOnClickLisner(() =>
        {
            uiButton.GetComponentInParent<UIPopupWindow>().Close();
            // Closes the popup first, then changes to the scene named by value1 with a fade.
            SceneManager.instance.ChangeScene( data.action.value1, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
        });
    }

    //ストア遷移
    if ( open_type == OPEN_TYPE.OPEN_STORE )
    {
      uiButton.SetOnClickLisner(() =>
      {
        Utiles.OpenPlatformStore();
      });
    }

    //直接起動
    //ショップTOP
    if ( open_type == OPEN_TYPE.OPEN_SHOP_TOP)
    {
      uiButton.SetOnClickLisner(() =>
      {
        AppManager.instance.menu_btn_shop();
      });
    }

    //ショップのLoop(ストーリーチケット画面)
    if (open_type == OPEN_TYPE.OPEN_SHOP_STORY_TICKET)
    {
      uiButton.SetOnClickLisner(() =>
      {
        AppManager.instance.menu_btn_shop_story_ticket();
      });
    }

    //ガチャTOP
    if ( open_type == OPEN_TYPE.OPEN_GACHA_TOP)
    {
      uiButton.SetOnClickLisner(() =>
      {
        AppManager.instance.menu_btn_gacha_top();
      });
    }

    //サポートTOP
    if ( open_type == OPEN_TYPE.OPEN_SUPPORT_TOP)
    {
      // The Support component takes over the click, receives value1, and gets a callback that
      // closes the hosting window.
      Support support = uiButton.gameObject.AddComponent<Support>();
      support.SetSupportButtonAction(uiButton, data.action.value1, () => {
        uiButton.GetComponentInParent<UIPopupWindow>().Close();
      });
    }

    return uiButton.gameObject;
  }

  /// <summary>
  /// Reads or writes the state machine directly; setting it bypasses Close(), so the mask is not
  /// faded.
  /// </summary>
  public eWindowState State
  {
    get { return m_State.NowState; }
    set { m_State.SetState(value); }
  }

  /// <summary>
  /// True only for the frontmost window that has finished opening.
  /// </summary>
  public bool IsControl()
  {
    return State == eWindowState.CONTROL;
  }

  public RectTransform ContentRoot
  {
    get
    {
      // Looked up by child name on first use and cached afterward.
      if( m_ContentRoot == null ) {
        m_ContentRoot = cachedTransform.FindChild("ContentRoot").GetComponent<RectTransform>();
      }
      return m_ContentRoot;
    }
  }

  /// <summary>
  /// Start runs after the factory finished building the window, so buttons and content already
  /// exist. The window starts with rate 0, rotated 90 degrees and edge-on, then waits in OPEN_INIT.
  /// </summary>
  private void Start()
  {
    m_State.SetState(eWindowState.CLOSED);

    cachedTransform.localScale = Vector3.one;

    cachedRectTransform.anchoredPosition3D = mPos;

    syncOpenRate();

    mOpenRate = 0.0f;

    m_State.SetState(eWindowState.OPEN_INIT);
  }

  private void Update()
  {
    switch( m_State.NowState )
    {
      case eWindowState.CLOSED:
        break;

      // Scans the children of UI.System; max ends as the last sibling index holding a window in
      // NOTCONTROL or CONTROL. Example: an older window at index 1 and a newer one at index 3
      // gives max 3; once the index-3 window closes, its state is CLOSE, max drops to 1, and the
      // older window takes control and shows its mask.
      case eWindowState.NOTCONTROL:
        {
          int max = 0;
          int this_index = 0;
          for( int i = 0; i < AppManager.instance.UI.System.childCount; ++i )
          {
            UIPopupWindow window = AppManager.instance.UI.System.GetChild(i).GetComponent<UIPopupWindow>();

            if(window == null)
            {
              continue;
            }

            if (window.State == eWindowState.NOTCONTROL || window.State == eWindowState.CONTROL )
            {
              max = i;
            }

            if (window == this )
            {
              this_index = i;

            }
          }
          if (max == this_index )
          {
            m_State.SetState(eWindowState.CONTROL);
            Mask.CrossFadeAlpha(MAX_ALPHA, 0.0f, false );
            Mask.gameObject.SetActive(true);
            cachedRectTransform.anchoredPosition3D = mPos;
          }
        }
        break;

      // Same scan as NOTCONTROL: a later sibling window in CONTROL or NOTCONTROL makes this one
      // give up control and hide its mask.
      case eWindowState.CONTROL:
        {
          int max = 0;
          int this_index = 0;
          for (int i = 0; i < AppManager.instance.UI.System.childCount; ++i)
          {
            UIPopupWindow window = AppManager.instance.UI.System.GetChild(i).GetComponent<UIPopupWindow>();

            if (window == null)
            {
              continue;
            }

            if (window.State == eWindowState.NOTCONTROL || window.State == eWindowState.CONTROL )
            {
              max = i;
            }

            if (window == this)
            {
              this_index = i;

            }
          }
          if (max != this_index)
          {
            m_State.SetState(eWindowState.NOTCONTROL);
            Mask.CrossFadeAlpha(MAX_ALPHA, 0.0f, false );
            Mask.gameObject.SetActive(false);
            cachedRectTransform.anchoredPosition3D = mPos;
          }
        }
        break;

      // Waits for SettingPopup's background callback so the rotation starts with the final
      // background in place.
      case eWindowState.OPEN_INIT:

        //ポップアップ背景を待って、アニメーションを始める
        if (_wait_popimage_set_flg)
        {
          m_State.SetState(eWindowState.OPEN);
        }
        break;

      case eWindowState.OPEN:
        {
          // Advances by deltaTime / OPEN_SEC and clamps at 1; reaching it moves to CONTROL,
          // reapplies mPos and fires the open callback.
          mOpenRate += Time.deltaTime * (1.0f / OPEN_SEC);
          if (1.0f <= mOpenRate)
          {
            mOpenRate = 1.0f;
            m_State.SetState(eWindowState.CONTROL);
            cachedRectTransform.anchoredPosition3D = mPos;
            m_OpenCallback();
          }
        }

        syncOpenRate();

        break;

      case eWindowState.CLOSE:
        {
          // Falls at the same speed as opening. At zero the close callbacks receive the content's
          // OnClose result or null, then mask and window are destroyed.
          mOpenRate -= Time.deltaTime * (1.0f / OPEN_SEC);
          if (0.0f >= mOpenRate)
          {
            if( Content != null )
            {
              m_ClosedCallback(Content.OnClose());
            }
            else
            {
              m_ClosedCallback(null);
            }
            Content = null;
            mOpenRate = 0.0f;
            m_State.SetState(eWindowState.CLOSED);

            if (Mask != null)
            {
              Destroy(Mask.gameObject);
            }
            Destroy(gameObject);
          }
        }

        syncOpenRate();

        break;
    }

    // Runs every frame in every state, so ContentRoot follows changes in the content's reported
    // height.
    ResetContentSize();
  }

  public void SetAnchoredPosition(Vector3 pos)
  {
    // Only stores the position; it takes effect at Start and at the next state transition that
    // reapplies mPos.
    mPos = pos;
  }

  /// <summary>
  /// コンテンツのサイズに合わせて親もサイズを設定する
  /// </summary>
  private void ResetContentSize()
  {
    // Clamps the content height to _CONTENT_HEIGHT_MAX: 950 gives 700, 300 stays 300, and no
    // content gives 0.
    LayoutElement element = ContentRoot.GetComponent<LayoutElement>();

    float size = 0.0f;
    if( Content != null )
    {
      size = Content.ContentHeight;
      if( size > _CONTENT_HEIGHT_MAX )
      {
        size = _CONTENT_HEIGHT_MAX;
      }
    }

    element.minHeight = size;
  }

  private void syncOpenRate()
  {
    // Rotates about the Y axis by 90 × (1 − rate): rate 0 gives 90 degrees, 0.5 gives 45, and 1
    // gives 0.
    cachedRectTransform.localRotation = Quaternion.AngleAxis(90.0f * ( 1.0f - mOpenRate ), new Vector3(0.0f, 1.0f, 0.0f));
  }

  public void SetTitle(string title)
  {
    // Expects a child at "Title/Text" with a Text component; setup calls this right after
    // instantiating the window.
    Text text = cachedTransform.FindChild("Title/Text").GetComponent<Text>();
    text.text = title;
  }

  /// <summary>
  /// コンテンツを設定する
  /// </summary>
  public void SetContent(PopupContentBase prefab)
  {
    // Instantiates the prefab and parents it without keeping world position, then resets position
    // and scale so it sits at ContentRoot's origin.
    Content = Instantiate(prefab);
    Content.transform.SetParent(ContentRoot, false);
    Content.cachedRectTransform.anchoredPosition3D = Vector3.zero;
    Content.cachedRectTransform.localScale = Vector3.one;
  }

  /// <summary>
  /// コンテンツを取得する
  /// </summary>
  public PopupContentBase GetContent()
  {
    return Content;
  }

  public void Close()
  {
    // Only a settled window can close; calls during OPEN_INIT, OPEN or CLOSE are ignored.
    if( State == eWindowState.CONTROL || State == eWindowState.NOTCONTROL)
    {
      State = eWindowState.CLOSE;

      if (Mask != null)
      {
        // For the last active popup the mask fades out over OPEN_SEC regardless of time scale;
        // otherwise it is made transparent at once, since another window's mask takes over.
        if( IsLastPopUp() ) {
            Mask.CrossFadeAlpha(0.0f, OPEN_SEC, true );

        } else {
            Mask.CrossFadeAlpha( 0.0f, 0, false );
        }
      }
    }
  }

  private bool IsLastPopUp()
  {
    // With no UI root there is nothing to compare against, so this window counts as the last one.
    if (AppManager.instance.UI == null)
    {
      return true;
    }

    // Any other window in CONTROL or NOTCONTROL means this is not the last popup; windows opening
    // or closing are not counted.
    for (int i = 0; i < AppManager.instance.UI.System.childCount; ++i)
    {
      UIPopupWindow window = AppManager.instance.UI.System.GetChild(i).GetComponent<UIPopupWindow>();
      if (window == null)
      {
        continue;
      }
      if (window == this)
      {
        continue;
      }
      if (window.State == eWindowState.NOTCONTROL || window.State == eWindowState.CONTROL)
      {
        return false;
      }
    }

    return true;
  }
}
