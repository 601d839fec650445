/*
 * Builds and runs a Unity debug menu panel. Start fills a fixed list of label/action pairs, clones
 * the hidden BaseButton template once per entry into `element`, and wires each clone's click to
 * its action. Most actions open a UIPopupWindow to collect a number or pull-down choice, hide the
 * panel while a CDebug, CPresent or CUser server call runs, then show it again from the callback
 * along with a success or error popup. A UniRx subscription started in Start destroys the panel
 * once the current scene's name changes. OnDestroy disposes that subscription and re-enables the
 * DebugButton object under AppManager, unless the "デバッグOFF" action set DebugOff first.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Core.Base;
using Core.Scene;
using Core.Sound;
using Core.Extension;
using Constants;

[RequireComponent(typeof(Image))]
public partial class DebugPanel : MonoBehaviour
{
    /// <summary>
    /// Template for every menu button. Start deactivates it and clones it once per DebugButtons
    /// entry, so it needs a Text somewhere in its children and a Button component on its root.
    /// </summary>
    public GameObject BaseButton;
    /// <summary>
    /// Container that receives the cloned buttons. HidePanel and ShowPanel toggle this object's
    /// parent rather than the container itself, so the whole menu body disappears, not just the
    /// button list.
    /// </summary>
    public RectTransform element;
    /// <summary>
    /// Switched off and on together with the panel body by HidePanel and ShowPanel.
    /// </summary>
    public GameObject CloseButton;

    /// <summary>
    /// Found by path under AppManager in SetUpButton; FpsHideShow flips its active state.
    /// </summary>
    private GameObject FpsObject;

    /// <summary>
    /// デバッグボタンのテキストと関数のペア
    /// </summary>
    public class DebugButtonElement
    {

        /// <summary>
        /// Stores the label and the click action as given. Entries are only built inside
        /// SetUpButton, and Start passes PushAction straight to Button.onClick.AddListener.
        /// </summary>
        public DebugButtonElement(string text, UnityEngine.Events.UnityAction act)
        {
            Text = text;
            PushAction = act;
        }

        public string Text;
        public UnityEngine.Events.UnityAction PushAction;
    }

    /// <summary>
    /// デバッグメニュー用のボタンリスト
    /// </summary>
    private DebugButtonElement[] DebugButtons;

    /// <summary>
    /// デバッグメニューがオフになったかどうか
    /// true = オフになった状態
    /// </summary>
    private bool DebugOff = false;

    /// <summary>
    /// The Image that RequireComponent guarantees on this object. It is cached in Start, and its
    /// enabled flag hides or shows the panel background.
    /// </summary>
    Image NowImage;

    /// <summary>
    /// Builds the menu entries. Array order is the on-screen order, because Start clones buttons in
    /// index order. Each delegate captures this panel instance, so its actions call methods on the
    /// panel that created them.
    /// </summary>
    void SetUpButton()
    {
        DebugButtons = new DebugButtonElement[]
        {
            new DebugButtonElement("ログ共有", delegate ()
            {
                DebugCommon.SendDebugLog();
            }),
            new DebugButtonElement("FPS表示・非表示", delegate ()
            {
                FpsHideShow();
            }),
            new DebugButtonElement("ラブ度上昇", delegate ()
            {
				AddLove();
            }),
            new DebugButtonElement("チケット付与（有料）", delegate ()
            {
				AddTicket (1);
            }),
            new DebugButtonElement("チケット付与（配布）", delegate ()
            {
				AddTicket (2);
            }),
            new DebugButtonElement("アイテム付与", delegate ()
            {
                AddPresent();
            }),
            new DebugButtonElement("アイテム受取", delegate ()
            {
				GetPresent();
            }),
            new DebugButtonElement("ストーリテスト", delegate ()
            {
                StoryTest();
            }),
            new DebugButtonElement("ストーリ進行度設定", delegate ()
            {
				SetStoryProgress();
            }),
            new DebugButtonElement("現在のキャラクターリセット", delegate ()
            {
                ResetCharacter();
            }),
            new DebugButtonElement("ログイン日時設定", delegate ()
            {
                SetLoginDay();
            }),
            new DebugButtonElement("シーンテスト", delegate ()
            {
                AppManager.instance.SceneTest ();
            }),
            new DebugButtonElement("リソース修復", delegate ()
            {
                AppManager.instance.ResourceCure ();
            }),
            new DebugButtonElement("購入情報削除", delegate ()
            {
                PurchaseManager.instance.ClearBuyData();
                UIPopupWindow.OpenTemplate (UIPopupWindow.Type.OK, "購入情報削除", "購入情報を削除しました。");
            }),
            new DebugButtonElement("ローカル通知", delegate ()
            {
                LocalPushTest();
            }),
            new DebugButtonElement("端末情報", delegate ()
            {
                DeviceInfo();
            }),
            new DebugButtonElement("ユーザー削除", delegate ()
            {
                DelUserData();
            }),
            new DebugButtonElement("再起動", delegate ()
            {
                Reboot();
            }),
            new DebugButtonElement("レビュー表示", delegate ()
            {
                ReviewOpen();
            }),
            new DebugButtonElement("レビュー情報削除", delegate ()
            {
                ReviewReset();
            }),
            new DebugButtonElement("デバッグOFF", delegate ()
            {
                // DebugOff is set before Destroy so that OnDestroy returns early and leaves the
                // DebugButton under AppManager inactive. Every other way of destroying the panel
                // re-enables that button.
                DebugOff = true;
                Destroy(gameObject);
            }),
            new DebugButtonElement("マイペチュートリアル1リセット", delegate ()
            {
                // Both tutorial entries share ResetMyPageTutorial and differ only in the key they
                // pass.
                ResetMyPageTutorial(chash_key.MYPAGE_TUTORIAL_1);
            }),
            new DebugButtonElement("マイペチュートリアル2リセット", delegate ()
            {
                ResetMyPageTutorial(chash_key.MYPAGE_TUTORIAL_2);
            }),
        };
		// Transform.FindChild searches by path relative to AppManager's transform. If nothing
		// exists at "UI/Core/FPS", it returns null and reading .gameObject throws, which would
		// stop Start before any button is created.
		FpsObject = AppManager.instance.transform.FindChild("UI/Core/FPS").gameObject;
    }

    /// <summary>
    /// Handle to the scene-change watcher created in Start. OnDestroy disposes it so the per-frame
    /// check stops with the panel.
    /// </summary>
    IDisposable sceneRx;

    /// <summary>
    /// Must run before any button is usable: it starts the scene watcher, caches NowImage, calls
    /// SetUpButton, then creates the buttons.
    /// </summary>
    void Start()
    {
        // 画面が遷移したらパネルは閉じる
        string mSceneName = string.Empty;
        // Records the scene name at the moment the panel opens. With no current scene, mSceneName
        // keeps its initial value and the watcher compares against that.
        if (SceneManager.instance.getNowScene () != null) {
            mSceneName = SceneManager.instance.getNowScene ().mSceneName;
        }
        // Polls every frame. Where passes only when a scene exists and its name differs from the
        // recorded one, and Take(1) makes ClosePanel run at most once. For example, a panel opened
        // in scene A closes on the first frame after the current scene reports a name other than
        // A.
        sceneRx = Observable.EveryUpdate()
            .Where((_) => SceneManager.instance.getNowScene() != null && SceneManager.instance.getNowScene().mSceneName != mSceneName)
            .Take(1)
            .Subscribe(_ =>
            {
                ClosePanel();
            });

        NowImage = GetComponent<Image>();

        // The template is hidden so it never appears as an extra button. Each clone is explicitly
        // set active right after Instantiate.
        BaseButton.SetActive(false);

        // SetUpButton fills DebugButtons, which the loop below reads, so it has to come first.
        SetUpButton();

        // DebugButtons[cnt].PushAction is read when AddListener runs, not when the button is
        // clicked. Each button therefore keeps its own action and never depends on the final value
        // of cnt.
        for (int cnt = 0; cnt < DebugButtons.Length; cnt++)
        {
            GameObject g = Instantiate(BaseButton);
            g.SetActive(true);
            // Passing false keeps the clone's local position, rotation and scale from the prefab
            // instead of preserving its world placement, so the container's layout positions it.
            g.transform.SetParent(element, false);
            g.GetComponentInChildren<Text>().text = DebugButtons[cnt].Text;
            g.GetComponent<Button>().onClick.AddListener(DebugButtons [cnt].PushAction);
        }
    }

    /// <summary>
    /// デバッグメニューを隠す
    /// </summary>
    void HidePanel()
    {
        // Hides the panel without destroying it. The component stays alive, so server callbacks
        // can still run and call ShowPanel afterwards.
        NowImage.enabled = false;
        this.element.transform.parent.gameObject.SetActive(false);
        CloseButton.SetActive(false);
    }

    /// <summary>
    /// デバッグメニューを表示させる
    /// </summary>
    void ShowPanel()
    {
        // Reverses HidePanel by re-enabling the background image, the container's parent and the
        // close button.
        NowImage.enabled = true;
        this.element.transform.parent.gameObject.SetActive(true);
        CloseButton.SetActive(true);
    }

    /// <summary>
    /// デバッグメニューを削除する
    /// </summary>
    public void ClosePanel()
    {
        // 削除された状態なら行わない
        if (this != null && gameObject != null)
        {
            // Destroy triggers OnDestroy, which disposes sceneRx and may re-enable the
            // DebugButton.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Disposes the watcher before the DebugOff check, so it is released even when the debug menu
    /// is switched off. Without DebugOff, the DebugButton object under AppManager is made active
    /// again; FindChild must find "UI/Core/DebugButton" or this line throws.
    /// </summary>
    void OnDestroy()
    {
		if (sceneRx != null)
		{
			sceneRx.Dispose();
		}
		if (DebugOff)
		{
			return;
		}

		AppManager.instance.transform.FindChild("UI/Core/DebugButton").gameObject.SetActive(true);
    }

    void DeviceInfo()
    {
        // Shows the string returned by DebugLogger.GetSpec unchanged in an OK popup.
        string spec = DebugLogger.GetSpec();

        UIPopupWindow.OpenTemplate (UIPopupWindow.Type.OK, "端末情報", spec);
    }

    public void FpsHideShow()
    {
        // activeInHierarchy is false whenever a parent is inactive, even if FpsObject itself is
        // set active. In that case this takes the else branch and calls SetActive(true) again.
        if (FpsObject.activeInHierarchy)
        {
            FpsObject.SetActive(false);
        }
        else
        {
            FpsObject.SetActive(true);
        }
    }

    void Reboot()
    {
        // Asks for confirmation first; only the OK callback resets the application. As in the
        // input popups here, returning true lets the popup close.
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "再起動", "再起動させますか？", null, () =>
        {
            AppManager.instance.ResetApplication();
            return true;
        });
    }

    // レビューポップアップを開く
    void ReviewOpen()
    {
        AppManager.instance.OpenReviewPopup();
    }
    void ReviewReset()
    {
        // Plays the OK sound, then deletes the two review-related CHash keys. No confirmation
        // popup or result message is shown.
        SoundManager.instance.sePlay(SEID.BUTTON_OK);

        CHash.Del(chash_key.REVIEW_VERSION);
        CHash.Del(chash_key.USER_REVIEW_INTERVAL);
    }

    /// <summary>
    /// Opens a button-less popup, swaps in a UIInput content, then adds Cancel and OK. The OK
    /// handler parses the number, hides the panel, and calls CDebug.addJewel with the given
    /// paidType.
    /// </summary>
    public void AddJewel(int paidType)
    {
        UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "ジュエル付与", string.Empty);

        // SetContent must run before GetContent. The `as` cast yields null if the popup holds a
        // different content type.
        popup.SetContent(popup.UIContentParts.UIInput);
        UIInput inputObject = popup.GetContent() as UIInput;
        // Only integers can be typed; an empty field leaves the popup open.
        inputObject.SetInputType(InputField.ContentType.IntegerNumber);
        inputObject.SetMessage("数値を入力して下さい。");

        popup.addCancelButton();

        popup.addOKButton(null, 0, 0, () => 
        {
            int value;
            // TryParse also fails on values outside the int range, such as "99999999999", so the
            // popup stays open with that input as well.
            if (!int.TryParse(inputObject.InputValue, out value)) return false;
            // The panel is hidden before the request starts; the callback calls ShowPanel on both
            // success and failure.
            HidePanel();
            CDebug debug = new CDebug();
            debug.addJewel(this, paidType, value, (result) =>
                {
                    ShowPanel();
                    if (result)
                    {
                        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "ジュエル付与", "付与しました！");
                        // The header is reloaded only if UIPartsManager reports it loaded, so the
                        // amounts it displays are fetched again after the grant.
                        if (UIPartsManager.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader))
                        {
                            UIHeader header = (UIHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
                            header.Reload();
                        }
                    }
                    else
                    {
                        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "ジュエル付与", "エラーが発生しました。");
                    }
                });
            // Returns true as soon as the request has been started, so the input popup closes
            // while the server call is still pending.
            return true;
        });
    }

    /// <summary>
    /// Chain of four server steps: send an ITEM present, id 1, value 20; fetch the whole present
    /// list; receive every present in it; then use item 1 with UP_FAVORABILITY 20 on the main
    /// character. Each step runs only if the one before it succeeded.
    /// </summary>
    public void AddLove()
    {
        // ラブ度アップアイテムを付与する
        CDebug debug = new CDebug();
        // The first three steps fail silently: a false result, a null list or a null receive
        // result ends the chain with no popup. Only a missing main character or a failed useItem
        // shows the error message.
        debug.SendPresent(this, (int)OBJECT_TYPE.ITEM, 1, 20, (result) =>
        {
            if (result)
            {
                CPresent cp = new CPresent();
                cp.getPresentAllList(this, (r) =>
                    {
                        if (r != null)
                        {
                            List<int> ids = new List<int>();
                            // Collects the uid of every present in the list, not just the one just
                            // sent, so all pending presents are received together.
                            foreach (CIUserPresent item in r)
                            {
                                ids.Add(item.uid);
                            }

                            cp.getPresent(this, ids, present_result =>
                            {
                                if (present_result != null)
                                {
                                    CUser user = new CUser();
                                    user.getMainCharacter(this, res =>
                                    {
                                        // Only an id above zero counts as a valid main character;
                                        // otherwise the error popup is shown.
                                        if (res.id > 0)
                                        {
                                            CItem item = new CItem();
                                            item.useItem(this, 1, ITEM_EFECT_TYPE.UP_FAVORABILITY, 20, res.id, result_use =>
                                            {
                                                if (result_use)
                                                {
                                                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "ラブ度上昇", "かなり親密になりました。");
                                                }
                                                else
                                                {
                                                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "ラブ度上昇", "エラーが発生しました。");
                                                }
                                            });
                                        }
                                        else
                                        {
                                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "ラブ度上昇", "エラーが発生しました。");
                                        }
                                    });
                                }
                            });

                        }
                    });
            }
        });
    }

    /// <summary>
    /// paidType is passed through to the server. The menu uses 1 for paid tickets and 2 for free
    /// tickets.
    /// </summary>
    public void AddTicket(int paidType)
    {
        // Follows the same flow as AddJewel: a button-less popup, an integer input, Cancel and OK,
        // then a panel hidden during the CDebug call.
        UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "チケット付与", string.Empty);
        
        popup.SetContent(popup.UIContentParts.UIInput);
        UIInput inputObject = popup.GetContent() as UIInput;
        inputObject.SetInputType(InputField.ContentType.IntegerNumber);
        inputObject.SetMessage("数値を入力して下さい。");
        
        popup.addCancelButton();
        
        popup.addOKButton(null, 0, 0, () => 
        {
            int value;
            // A non-numeric, empty or out-of-range entry returns false and keeps the popup open.
            if (!int.TryParse(inputObject.InputValue, out value)) return false;
            HidePanel();
            CDebug debug = new CDebug();
            debug.addTicket(this, paidType, value, (result) =>
            {
                ShowPanel();
                if (result)
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "チケット付与", "付与しました！");
                    if (UIPartsManager.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader))
                    {
                        UIHeader header = (UIHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
                        header.Reload();
                    }
                }
                else
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "チケット付与", "エラーが発生しました。");
                }
            });
            // Closes the input popup right away; the result is shown later by the callback.
            return true;
        });
    }

    /// <summary>
    /// Same flow as AddTicket, but CDebug.addStar takes only the amount, with no paid or free
    /// distinction.
    /// </summary>
    public void AddStar()
    {
        UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "スター付与", string.Empty);
        
        popup.SetContent(popup.UIContentParts.UIInput);
        UIInput inputObject = popup.GetContent() as UIInput;
        inputObject.SetInputType(InputField.ContentType.IntegerNumber);
        inputObject.SetMessage("数値を入力して下さい。");
        
        popup.addCancelButton();
        
        popup.addOKButton(null, 0, 0, () => 
            {
                int value;
                if (!int.TryParse(inputObject.InputValue, out value)) return false;
                HidePanel();
                CDebug debug = new CDebug();
                debug.addStar(this, value, (result) =>
                    {
                        ShowPanel();
                        if (result)
                        {
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "スター付与", "付与しました！");
                            if (UIPartsManager.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader))
                            {
                                UIHeader header = (UIHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
                                header.Reload();
                            }
                        }
                        else
                        {
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "スター付与", "エラーが発生しました。");
                        }
                    });
                return true;
            });
    }

    /// <summary>
    /// Builds a scrollable popup with three pull-downs: object type, ID and amount. Two UniRx
    /// subscriptions keep the ID list matched to the chosen type, and both Cancel and OK dispose
    /// them.
    /// </summary>
    public void AddPresent()
    {
        UIPopupWindow popup = UIPopupWindow.Open("アイテム付与");
        
        popup.SetContent(popup.UIContentParts.UIScrollObject);
        ScrollObject scrollObject = popup.GetContent() as ScrollObject;

        PullDown objType = null;
        PullDown objId = null;
        PullDown objValue = null;

        IDisposable selectRx = null;
        // Holds the currently selected type. The change stream below watches it to rebuild the ID
        // list.
        var selectValue = new ReactiveProperty<OBJECT_TYPE>();

        GameObject typeText = Instantiate(popup.UIScroolObjectParts.UIText);
        scrollObject.AddObject(typeText);
        typeText.GetComponent<Text>().text = "オブジェクトタイプ";

        GameObject typeObj = Instantiate(popup.UIScroolObjectParts.UIPullDown);
        scrollObject.AddObject(typeObj);

        List<PullDown.PullDownContent> typePd = new List<PullDown.PullDownContent>();
        typePd.Add(new PullDown.PullDownContent("ボイス", ((int)OBJECT_TYPE.VOICE).ToString()));
        typePd.Add(new PullDown.PullDownContent("エピソード", ((int)OBJECT_TYPE.EPISODE).ToString()));
        typePd.Add(new PullDown.PullDownContent("スチル", ((int)OBJECT_TYPE.STILL).ToString()));
        typePd.Add(new PullDown.PullDownContent("アイテム", ((int)OBJECT_TYPE.ITEM).ToString()));
        typePd.Add(new PullDown.PullDownContent("スター", ((int)OBJECT_TYPE.STAR).ToString()));
        typePd.Add(new PullDown.PullDownContent("有償ジュエル", ((int)OBJECT_TYPE.JEWEL_PAID).ToString()));
        typePd.Add(new PullDown.PullDownContent("無償ジュエル", ((int)OBJECT_TYPE.JEWEL_FREE).ToString()));
        typePd.Add(new PullDown.PullDownContent("有償ストチケ", ((int)OBJECT_TYPE.TICKET_PAID).ToString()));
        typePd.Add(new PullDown.PullDownContent("無償ストチケ", ((int)OBJECT_TYPE.TICKET_FREE).ToString()));
        typePd.Add(new PullDown.PullDownContent("メッセージのみ", ((int)OBJECT_TYPE.EXCHANGE_LOG).ToString()));

        objType = typeObj.GetComponent<PullDown>();
        objType.SetContent(typePd.ToArray());

        // Every frame, converts the type pull-down's selected value to an int and copies the enum
        // result into selectValue.
        selectRx = Observable.EveryUpdate()
            .Subscribe(_ =>
                {
                    selectValue.Value = EnumExtension.IndexToEnum<OBJECT_TYPE>(Convert.ToInt32(objType.SelectContent.Value));
                });
        
        GameObject idText = Instantiate(popup.UIScroolObjectParts.UIText);
        scrollObject.AddObject(idText);
        idText.GetComponent<Text>().text = "ID";
        
        GameObject idObj = Instantiate(popup.UIScroolObjectParts.UIPullDown);
        scrollObject.AddObject(idObj);

        objId = idObj.GetComponent<PullDown>();
        
        // ObserveEveryValueChanged emits the first value and then each change, checked once per
        // Update. The ID list is therefore filled on the first frame and rebuilt whenever a
        // different type is chosen.
        IDisposable changeRx = selectValue.ObserveEveryValueChanged(a => a.Value, FrameCountType.Update)
            .Subscribe(a =>
                {
                    List<PullDown.PullDownContent> idPd = new List<PullDown.PullDownContent>();

                    bool IsIdClear = false;

                    switch(a)
                    {
                    case OBJECT_TYPE.CLOTHING:
                        idPd = GetCLOTHING();
                    break;
                    case OBJECT_TYPE.FURNITURE:
                        idPd = GetFURNITURE();
                    break;
                    case OBJECT_TYPE.VOICE:
                        idPd = GetVOICE();
                    break;
                    case OBJECT_TYPE.EPISODE:
                        idPd = GetEPISODE();
                    break;
                    case OBJECT_TYPE.STILL:
                        idPd = GetSTILL();
                    break;
                    case OBJECT_TYPE.ITEM:
                        idPd = GetITEM();
                    break;
                    // Types without a selectable ID fall here: the ID row is hidden and receives a
                    // single "0" entry, so OK still reads a valid ID.
                    default:
                        IsIdClear = true;
                    break;
                    }

                    if(!IsIdClear)
                    {
                        idText.SetActive(true);
                        objId.gameObject.SetActive(true);
                        objId.SetContent(idPd.ToArray());
                    }
                    else
                    {
                        idText.SetActive(false);
                        objId.gameObject.SetActive(false);
                        // For example, choosing スター lands in default, the ID pull-down holds only
                        // "0", and OK sends type STAR with id 0 and the chosen amount.
                        idPd.Add(new PullDown.PullDownContent("0", "0"));
                        objId.SetContent(idPd.ToArray());
                    }
                });
        
        GameObject valueText = Instantiate(popup.UIScroolObjectParts.UIText);
        scrollObject.AddObject(valueText);
        valueText.GetComponent<Text>().text = "Value";
        
        GameObject valueObj = Instantiate(popup.UIScroolObjectParts.UIPullDown);
        scrollObject.AddObject(valueObj);

        List<PullDown.PullDownContent> valuePd = new List<PullDown.PullDownContent>();
        // Amounts run from 1 to 99 inclusive (99 entries), so zero cannot be chosen.
        for(int cnt = 1; cnt < 100; cnt++)
        {
            valuePd.Add(new PullDown.PullDownContent(cnt.ToString(), cnt.ToString()));
        }

        objValue = valueObj.GetComponent<PullDown>();
        objValue.SetContent(valuePd.ToArray());

        popup.addCancelButton(null, 0, 0, () => 
            {
                // Stops both per-frame subscriptions when the popup is cancelled; otherwise they
                // keep polling pull-downs that belong to the closed popup.
                changeRx.Dispose();
                selectRx.Dispose();
                return true;
            });
        
        popup.addOKButton(null, 0, 0, () => 
            {
                HidePanel();
                // The subscriptions are disposed first; the pull-downs keep their last selection,
                // so the reads below still see what the user chose.
                changeRx.Dispose();
                selectRx.Dispose();
                
                // Each Value is a decimal string built above, so Convert.ToInt32 turns it straight
                // back into the number shown.
                int type = Convert.ToInt32(objType.SelectContent.Value);
                int id = Convert.ToInt32(objId.SelectContent.Value);
                int value = Convert.ToInt32(objValue.SelectContent.Value);
                
                CDebug debug = new CDebug();
                debug.SendPresent(this, type, id, value, (result) =>
                    {
                        ShowPanel();
                        
                        // Refreshes the present count with the callback left empty. The request is
                        // not waited on; the result popup below opens at once.
                        DataCommon.GetPresentCount(true, (chk) =>
                            {
                            });
                        
                        if (result)
                        {
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "アイテム付与", "付与しました！");
                        }
                        else
                        {
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "アイテム付与", "エラーが発生しました。");
                        }
                    },null);
                return true;
            });
    }

    /// <summary>
    /// Fetches the full present list and receives every entry by uid. Only a successful receive
    /// shows a popup; a null list or null result ends quietly.
    /// </summary>
    public void GetPresent()
    {
        CPresent cp = new CPresent();
        cp.getPresentAllList(this, r =>
            {
                if (r != null)
                {
                    List<int> ids = new List<int>();
                    foreach (CIUserPresent item in r)
                    {
                        ids.Add(item.uid);
                    }
					
                    cp.getPresent(this, ids, present_result =>
                        {
                            if (present_result != null)
                            {
                                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "アイテム付与", "付与しました！");
                            }
                        });  
                }
            });
    }

    /// <summary>
    /// Labels each clothing row as "[id]name" with the id string as its value; id 12 with name N
    /// becomes label "[12]N" and value "12".
    /// </summary>
    List<PullDown.PullDownContent> GetCLOTHING()
    {
        List<PullDown.PullDownContent> pdList = new List<PullDown.PullDownContent>();
        List<CIMstClothing> mstList = DataControllerBase.GetMasterClothing(this);

        foreach (CIMstClothing item in mstList)
        {
            pdList.Add(new PullDown.PullDownContent("[" + item.id + "]" + item.name, item.id.ToString()));
        }

        return pdList;
    }

    /// <summary>
    /// Same "[id]name" labelling as GetCLOTHING, built from the furniture master list.
    /// </summary>
    List<PullDown.PullDownContent> GetFURNITURE()
    {
        List<PullDown.PullDownContent> pdList = new List<PullDown.PullDownContent>();
        List<CIMstFurniture> mstList = DataControllerBase.GetMasterFurniture(this);
        
        foreach (CIMstFurniture item in mstList)
        {
            pdList.Add(new PullDown.PullDownContent("[" + item.id + "]" + item.name, item.id.ToString()));
        }
        
        return pdList;
    }

    List<PullDown.PullDownContent> GetVOICE()
    {
        List<PullDown.PullDownContent> pdList = new List<PullDown.PullDownContent>();
        // Passes the condition string "show_catalog = 1" so only matching voice rows are listed.
        List<CIMstVoice> mstList = DataControllerBase.GetMasterVoice(this, "show_catalog = 1");

        foreach (CIMstVoice item in mstList)
        {
            pdList.Add(new PullDown.PullDownContent("[" + item.id + "]" + item.name, item.id.ToString()));
        }

        return pdList;
    }

    List<PullDown.PullDownContent> GetEPISODE()
    {
        List<PullDown.PullDownContent> pdList = new List<PullDown.PullDownContent>();
        // Same condition as GetVOICE, but GetMasterEpisode is called without the owner argument.
        List<CIMstEpisode> mstList = DataControllerBase.GetMasterEpisode("show_catalog = 1");

        foreach (CIMstEpisode item in mstList)
        {
            pdList.Add(new PullDown.PullDownContent("[" + item.id + "]" + item.name, item.id.ToString()));
        }

        return pdList;
    }

    List<PullDown.PullDownContent> GetSTILL()
    {
        List<PullDown.PullDownContent> pdList = new List<PullDown.PullDownContent>();
        // Lists still rows filtered by the same show_catalog condition, labelled "[id]name".
        List<CIMstStill> mstList = DataControllerBase.GetMasterStill(this, "show_catalog = 1");

        foreach (CIMstStill item in mstList)
        {
            pdList.Add(new PullDown.PullDownContent("[" + item.id + "]" + item.name, item.id.ToString()));
        }

        return pdList;
    }

    List<PullDown.PullDownContent> GetITEM()
    {
        List<PullDown.PullDownContent> pdList = new List<PullDown.PullDownContent>();
        List<CIMstItem> mstList = DataControllerBase.GetMasterItem(this);

        foreach (CIMstItem item in mstList)
        {
            // Item rows are labelled by name alone, without the "[id]" prefix used by the other
            // lists.
            pdList.Add(new PullDown.PullDownContent(item.name, item.id.ToString()));
        }

        return pdList;
    }

    /// <summary>
    /// Runs createClosetPopup as a coroutine on this component, so Unity stops it if the panel's
    /// GameObject is destroyed.
    /// </summary>
    void PresentCloset()
    {
        StartCoroutine(createClosetPopup());
    }

    /// <summary>
    /// Walks one page of the clothing list. Slot cnt maps to index cnt + pageCount * maxCount, so
    /// maxCount 10 with pageCount 2 covers indices 20 to 29 and stops early once an index reaches
    /// clothings.Count. action receives the list before the single yield.
    /// </summary>
    IEnumerator CreateCloset(int maxCount, int pageCount, List<CIMstClothing> clothings, List<CIMstShop> shops, List<CIUserClothing> userClothings, Dictionary<int, Sprite> sprites, List<int> buyIds, Action<List<GameObject>> action)
    {
        List<GameObject> objects = new List<GameObject>();
        for (int cnt = 0; cnt < maxCount; cnt++)
        {
            // 最大数を超えたら終了
            int target = cnt + pageCount * maxCount;
            if (clothings.Count <= target)
            {
                break;
            }
        }

        action(objects);

        yield return 0;
    }

    /// <summary>
    /// アイテム付与
    /// </summary>
    /// <param name="type">種別</param>
    IEnumerator SendItems(OBJECT_TYPE type, List<int> ids)
    {
        // Sends one present of amount 1 per id, strictly one after another. The panel stays hidden
        // and a long loading bar is shown until every id has been sent.
        HidePanel();
        CDebug debug = new CDebug();

        SceneAccessoryManager.instance.ShowLongLoadingBar();
        
        for(int cnt = 0; cnt < ids.Count; cnt++)
        {
            int id = ids[cnt];
            bool loop = true;
            // Clears the wait flag on every callback, whatever the result, so a failed send is not
            // reported and the loop moves on to the next id.
            void action(bool result)
            {
                loop = false;
            }

            // Unlike AddPresent, this call passes NetworkTemplate.NonBasePopUp as the last
            // argument.
            debug.SendPresent(this, (int)type, id, 1, action, new NetworkTemplate.NonBasePopUp());
            
            // Yields one frame at a time until the callback clears loop, so at most one request is
            // outstanding.
            while(loop)
            {
                yield return 0;
            }
            
            // Progress is recorded after each send as cnt / Count; with 4 ids the bar reads 0,
            // 0.25, 0.5 and 0.75, then the line after the loop sets it to 1. With no ids the loop
            // is skipped and the success popup still appears.
            float prog = (float)cnt / (float)ids.Count;
            SceneAccessoryManager.instance.SetLongLoadingBarPar(prog);
        }
        
        SceneAccessoryManager.instance.SetLongLoadingBarPar(1);
        SceneAccessoryManager.instance.HideLongLoadingBar();
        
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "アイテム付与", "付与しました！");

        DataCommon.GetPresentCount(true, (chk) =>
            {
            });

        ShowPanel();

        yield return 0;
    }

    /// <summary>
    /// Runs createFurniturePopup as a coroutine on this component.
    /// </summary>
    void PresentFurniture()
    {
        StartCoroutine(createFurniturePopup());
    }

    /// <summary>
    /// Uses the same paging arithmetic as CreateCloset, applied to the furniture list, and passes
    /// the list to action before yielding once.
    /// </summary>
    IEnumerator CreateFurniture(int maxCount, int pageCount, List<CIMstFurniture> furnitures, List<CIMstShop> shops, List<CIUserFurniture> userFurnitures, Dictionary<int, Sprite> sprites, List<int> buyIds, Action<List<GameObject>> action)
    {
        List<GameObject> objects = new List<GameObject>();
        for (int cnt = 0; cnt < maxCount; cnt++)
        {
            // 最大数を超えたら終了
            int target = cnt + pageCount * maxCount;
            if (furnitures.Count <= target)
            {
                break;
            }
        }

        action(objects);

        yield return 0;
    }

    /// <summary>
    /// キャラクターリセット
    /// </summary>
    public void ResetCharacter()
    {
        // Gets the main character from the server, then finds its master row by id so the
        // confirmation message can show its last and first name.
        CUser cu = new CUser();
        cu.getMainCharacter(this, mainChara =>
            {
                List<CIMstCharacter> charas = DataControllerBase.GetMasterCharacter(this);
                
                CIMstCharacter chara = charas.Find(a => a.id == mainChara.id);
                
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "キャラクターリセット", chara.last_name + chara.first_name + "のキャラクターをリセットしますか？", null, () =>
                    {
                        HidePanel();
                        // Hides the panel for the duration of the reset. The completion callback
                        // shows it, refreshes a loaded header, and then reloads the scene.
                        AppManager.instance.ResetCharacter(mainChara.id, delegate()
                            {
                                ShowPanel();
                                if (UIPartsManager.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader))
                                {
                                    UIHeader header = (UIHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
                                    header.Reload();
                                }
                                
                                // シーン再読み込みしてコチラからのゴミを消す
                                SceneManager.instance.ReLoadScene(Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
                            });
                        return true;
                    });
            });
    }

    /// <summary>
    /// ストーリ進行度設定
    /// </summary>
    public void SetStoryProgress()
    {
        // Gets the main character first so the input message can name it. The entered number is
        // sent to CDebug.SetStoryProgress.
        CUser cu = new CUser();
        cu.getMainCharacter(this, mainChara =>
            {
                List<CIMstCharacter> charas = DataControllerBase.GetMasterCharacter(this);
                
                CIMstCharacter chara = charas.Find(a => a.id == mainChara.id);
                
                UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "ストーリ進行度設定", string.Empty);
                
                popup.SetContent(popup.UIContentParts.UIInput);
                UIInput inputObject = popup.GetContent() as UIInput;
                inputObject.SetInputType(InputField.ContentType.IntegerNumber);
                inputObject.SetMessage(chara.last_name + chara.first_name + "のキャラクター進行度を入力して下さい。");
                
                popup.addCancelButton();
                
                popup.addOKButton(null, 0, 0, delegate() 
                    {
                        int value;
                        // Invalid or empty input returns false, so the popup stays open for
                        // another try.
                        if (!int.TryParse(inputObject.InputValue, out value)) return false;
                        HidePanel();
                        CDebug debug = new CDebug();
                        debug.SetStoryProgress(this, value, delegate (bool result)
                            {
                                ShowPanel();
                                if (result)
                                {
                                    // The header refresh, save clearing and scene reload below run
                                    // only when the user confirms this success popup, not when the
                                    // server replies.
                                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "ストーリ進行度設定", value + "に設定しました！", null, () =>
                                        {
                                            // ヘッダー更新
                                            if (UIPartsManager.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader))
                                            {
                                                UIHeader header = (UIHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
                                                header.Reload();
                                            }

                                            // Loads this character's scenario save, empties it,
                                            // and writes it back, so the locally stored scenario
                                            // state for that character is cleared before the scene
                                            // reloads.
                                            ScenarioSaveData scenarioData = new ScenarioSaveData();
                                            scenarioData.Load(mainChara.id);
                                            scenarioData.Clear();
                                            scenarioData.Save(mainChara.id);

                                            // シーン再読み込みしてクリアして戻った後に反映されていない現象が発生
                                            SceneManager.instance.ReLoadScene(Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
                                            return true;
                                        });
                                }
                                else
                                {
                                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "ストーリ進行度設定", "エラーが発生しました。");
                                }
                            });
                        return true;
                    });
            });
    }

    /// <summary>
    /// Builds one pull-down for the send-event enum and one for the custom-tag enum, plus a
    /// free-text value field. OK forwards the three choices to PartyTrackData.SendEvent.
    /// </summary>
    void SendPartyTrack()
    {
        UIPopupWindow popup = UIPopupWindow.Open("PartyTreck");
        
        popup.SetContent(popup.UIContentParts.UIScrollObject);
        ScrollObject scrollObject = popup.GetContent() as ScrollObject;
        
        GameObject eventText = Instantiate(popup.UIScroolObjectParts.UIText);
        scrollObject.AddObject(eventText);
        eventText.GetComponent<Text>().text = "EventType";
        
        GameObject eventObj = Instantiate(popup.UIScroolObjectParts.UIPullDown);
        scrollObject.AddObject(eventObj);
        
        List<PullDown.PullDownContent> eventPd = new List<PullDown.PullDownContent>();
        // Entries run from 0 to the enum count minus 1, labelled with ToString of the value cast
        // from that index.
        for(int cnt = 0; cnt <  EnumExtension.GetEnumNum<PartyTrackData.eSendEvent>(); cnt++)
        {
            eventPd.Add(new PullDown.PullDownContent(((PartyTrackData.eSendEvent)cnt).ToString(), cnt.ToString()));
        }

        PullDown eventPullDown = eventObj.GetComponent<PullDown>();
        eventPullDown.SetContent(eventPd.ToArray());
        
        GameObject tagText = Instantiate(popup.UIScroolObjectParts.UIText);
        scrollObject.AddObject(tagText);
        tagText.GetComponent<Text>().text = "CustumTag";
        
        GameObject tagObj = Instantiate(popup.UIScroolObjectParts.UIPullDown);
        scrollObject.AddObject(tagObj);
        
        List<PullDown.PullDownContent> tagPd = new List<PullDown.PullDownContent>();
        for(int cnt = 0; cnt <  EnumExtension.GetEnumNum<PartyTrackData.eCustumTagName>(); cnt++)
        {
            tagPd.Add(new PullDown.PullDownContent(((PartyTrackData.eCustumTagName)cnt).ToString(), cnt.ToString()));
        }

        PullDown tagPullDown = tagObj.GetComponent<PullDown>();
        tagPullDown.SetContent(tagPd.ToArray());
        
        // Cloned from the UIInput prefab and placed in the scroll list. The Standard content type
        // accepts any text.
        UIInput valueInput = Instantiate(popup.UIContentParts.UIInput);
        scrollObject.AddObject(valueInput.gameObject);
        valueInput.SetInputType(InputField.ContentType.Standard);
        valueInput.SetMessage("CustomValue");

        popup.addCancelButton(null, 0, 0, () => 
        {
            return true;
        });
        
        popup.addOKButton(null, 0, 0, () => 
        {
            // selectIndex is cast straight back to each enum. This matches the values the lists
            // were built from only when the enums run contiguously from 0, as the loops above
            // assume.
            int eventType = eventPullDown.selectIndex;
            int custmTag = tagPullDown.selectIndex;
            string custmVal = valueInput.InputValue;

            PartyTrackData.SendEvent((PartyTrackData.eSendEvent)eventType,(PartyTrackData.eCustumTagName)custmTag,custmVal);
            return true;
        });
    }

    void SendPartyTrackPayment()
    {
        // Lists store rows as pull-down entries and, on OK, passes the chosen store row to
        // PartyTrackData.SendPayment.
        UIPopupWindow popup = UIPopupWindow.Open("SendPartyTrackPayment");
        
        popup.SetContent(popup.UIContentParts.UIScrollObject);
        ScrollObject scrollObject = popup.GetContent() as ScrollObject;
        
        GameObject storeText = Instantiate(popup.UIScroolObjectParts.UIText);
        scrollObject.AddObject(storeText);
        storeText.GetComponent<Text>().text = "EventType";
        
        GameObject storeObj = Instantiate(popup.UIScroolObjectParts.UIPullDown);
        scrollObject.AddObject(storeObj);
        
        // Only Google stores are listed, but the OK handler looks the chosen id up among
        // all stores.
        List<CIMstStore> stores = DataControllerBase.GetMasterStore(this,"platform = "+(int)platform.GOOGLE);
        
        List<PullDown.PullDownContent> storePd = new List<PullDown.PullDownContent>();
        for(int cnt = 0; cnt <  stores.Count; cnt++)
        {
            CIMstStore store = stores[cnt];
            storePd.Add(new PullDown.PullDownContent(store.name , store.id.ToString()));
        }
        
        PullDown storePullDown = storeObj.GetComponent<PullDown>();
        storePullDown.SetContent(storePd.ToArray());
        
        popup.addCancelButton(null, 0, 0, () => 
                              {
            return true;
        });
        
        popup.addOKButton(null, 0, 0, () => 
                          {
            // A null selection or an id with no matching store sends nothing. The handler returns
            // true in every case, so the popup always closes.
            PullDown.PullDownContent content = storePullDown.SelectContent;
            if(content != null)
            {
                int id = Convert.ToInt32(content.Value);
                CIMstStore store = DataControllerBase.GetMasterStore(this).Find(a => a.id == id);
                if(store != null)
                    PartyTrackData.SendPayment(store);
            }
            return true;
        });
    }

    /// <summary>
    /// Same integer-input flow as AddTicket, except the UIInput is cloned into a scroll object
    /// rather than set as the popup's content.
    /// </summary>
    void SetLoginDay()
    {
        string title = "ログイン日時設定";
        UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, title, string.Empty);

        popup.SetContent(popup.UIContentParts.UIScrollObject);
        ScrollObject scrollObject = popup.GetContent() as ScrollObject;

        UIInput valueInput = Instantiate(popup.UIContentParts.UIInput);
        scrollObject.AddObject(valueInput.gameObject);
        valueInput.SetInputType(InputField.ContentType.IntegerNumber);
        valueInput.SetMessage("Value");

        popup.addCancelButton();
        
        popup.addOKButton(null, 0, 0, () => 
            {
                int value;
                // Empty, non-numeric or out-of-range input keeps the popup open.
                if (!int.TryParse(valueInput.InputValue, out value)) return false;
                HidePanel();
                CDebug debug = new CDebug();
                debug.SetLoginDay(this, value, (result) =>
                    {
						ShowPanel();
                        if (result)
                        {
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, title, "設定しました！");
                        }
                        else
                        {
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, title, "エラーが発生しました。");
                        }
                    });
                return true;
            });
    }

    /// <summary>
    /// After confirmation, hides the panel, deletes every CHash key, clears the guide flags and
    /// calls Utiles.dataAllClear. A final OK popup then shows the panel and resets the application.
    /// </summary>
    void DelUserData()
    {
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "ユーザー削除", "ユーザーを削除しますか？", null, () =>
            {
                HidePanel();
				// The loop passes i + 1, so the indices handed to IndexToEnum run from 1 to the
				// enum's member count.
				int chash_key_max = EnumExtension.GetEnumNum<chash_key>();
				for(int i = 0; i < chash_key_max; ++i )
				{
					CHash.Del( EnumExtension.IndexToEnum<chash_key>(i + 1) );
				}
                UseGuidManager.instance.AllDeleteFlag();
                Utiles.dataAllClear ();
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "ユーザー削除", "削除完了", null, () =>
                    {
                        ShowPanel();
                        AppManager.instance.ResetApplication();
                        return true;
                    });
                
                return true;
            });
    }

    void LocalPushTest()
    {
    }

    /// <summary>
    /// Builds a character pull-down with an extra "その他" entry valued "0", plus a story pull-down
    /// that is refilled from the episode master whenever the chosen character changes.
    /// </summary>
    void StoryTest()
    {
        string title = "ストーリテスト";
        UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, title, string.Empty);
        
        popup.SetContent(popup.UIContentParts.UIScrollObject);
        ScrollObject scrollObject = popup.GetContent() as ScrollObject;

        PullDown charaPullDown = null;
        PullDown storyPullDown = null;
        
        GameObject charaText = Instantiate(popup.UIScroolObjectParts.UIText);
        scrollObject.AddObject(charaText);
        charaText.GetComponent<Text>().text = "キャラクター";
        
        GameObject charaObj = Instantiate(popup.UIScroolObjectParts.UIPullDown);
        scrollObject.AddObject(charaObj);
        
        List<PullDown.PullDownContent> charaPd = new List<PullDown.PullDownContent>();
        
        List<CIMstCharacter> charas = DataControllerBase.GetMasterCharacter(this);
        foreach (CIMstCharacter chara in charas)
        {
            string charaName = chara.last_name + chara.first_name;
            string charaValue = chara.id.ToString();
            charaPd.Add(new PullDown.PullDownContent(charaName, charaValue));
        }

        // 他の人
        charaPd.Add(new PullDown.PullDownContent("その他", "0"));
        
        charaPullDown = charaObj.GetComponent<PullDown>();
        charaPullDown.SetContent(charaPd.ToArray());

        IDisposable selectRx = null;
        var selectValue = new ReactiveProperty<string>();
        
        // Copies the selected character's value string into selectValue every frame; the change
        // stream reacts only when it differs.
        selectRx = Observable.EveryUpdate()
            .Subscribe(_ =>
                {
                    selectValue.Value = charaPullDown.SelectContent.Value;
                });

        GameObject storyText = Instantiate(popup.UIScroolObjectParts.UIText);
        scrollObject.AddObject(storyText);
        storyText.GetComponent<Text>().text = "ストーリ";
        
        GameObject storyObj = Instantiate(popup.UIScroolObjectParts.UIPullDown);
        scrollObject.AddObject(storyObj);

        storyPullDown = storyObj.GetComponent<PullDown>();
        
        // Converts the selected value to an int and queries episodes with "character_id = " plus
        // that number; picking the character with id 3 queries "character_id = 3", and "その他"
        // queries with 0.
        IDisposable changeRx = selectValue.ObserveEveryValueChanged( a => a.Value, FrameCountType.Update )
                                    .Select(a => Convert.ToInt32(a))
                                    .Subscribe(a =>
            {
                List<CIMstEpisode> episodes = DataControllerBase.GetMasterEpisode("character_id = " + a);

                List<PullDown.PullDownContent> storyPd = new List<PullDown.PullDownContent>();

                foreach(CIMstEpisode episode in episodes)
                {
                    storyPd.Add(new PullDown.PullDownContent(episode.name, episode.id.ToString()));
                }

                storyPullDown.SetContent(storyPd.ToArray());
            });

        popup.addCancelButton(null, 0, 0, () => 
            {
                changeRx.Dispose();
                selectRx.Dispose();
                return true;
            });
        
        // OK hides the panel and disposes both subscriptions.
        popup.addOKButton(null, 0, 0, () =>
            {
				HidePanel();
				changeRx.Dispose();
                selectRx.Dispose();
                return true;
            });
    }

    /// <summary>
    /// Deletes the key only when it is one of the two tutorial keys. Any other key deletes nothing,
    /// but the reset popup is still shown.
    /// </summary>
    void ResetMyPageTutorial(chash_key key)
    {
        switch (key)
        {
            case chash_key.MYPAGE_TUTORIAL_1:
                CHash.Del(key);
                break;
            case chash_key.MYPAGE_TUTORIAL_2:
                CHash.Del(key);
                break;
        }

        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "チュートリアルリセット", "リセットしました");
    }
}
