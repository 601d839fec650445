/*
 * Wires up the global menu popup when it starts. Each button is found by path under OverBtn,
 * UnderBtn or the root and given a click listener. The listener calls a matching AppManager
 * action, opens a confirmation popup first, or closes the menu. Two buttons depend on the main
 * character fetched through CUser. The story button's target is chosen once, when the first fetch
 * returns, while the character-change button fetches again on every click. Several actions are
 * handed PopupCloseAction so the menu closes after they run. Last, an update notice opens if the
 * new-resources flag equals 1.
 */
using System;
using Core.Base;
using Core.Scene;
using UnityEngine;
using UnityEngine.UI;

public class UIGrobalMenu : DefaultPopupBase
{
    private void Start()
    {
        //異動した場合は移動先で読み込む
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, false);

        //閉じるボタン
        cachedTransform.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Passes true here, where the call at the top of Start passes false.
            CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
        });

        //マイページへ
        cachedTransform.FindChild("OverBtn/menu_btn_mypage").GetComponent<Button>().onClick.AddListener(() =>
        {
            CachedMonoSingleton<AppManager>.instance.menu_btn_mypage();
        });

        // クロノの物語
        CUser cuser = new CUser();
        // This call is asynchronous, so this code adds no story-button listener until the response
        // arrives.
        cuser.getMainCharacter(this, (CIUserCharacter res) =>
        {
            // A story_status of 0 or below opens the story. Any higher value makes the same button
            // go to My Page.
            if(res.story_status <= 0)
            {
                cachedTransform.FindChild("OverBtn/menu_btn_story").GetComponent<Button>().onClick.AddListener(() =>
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_story();
                });
            }
            else
            {
                cachedTransform.FindChild("OverBtn/menu_btn_story").GetComponent<Button>().onClick.AddListener(() =>
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_mypage();
                });
            }
        });

        //クリスタルショップ
        cachedTransform.FindChild("OverBtn/menu_btn_shop").GetComponent<Button>().onClick.AddListener(() =>
        {
            CachedMonoSingleton<AppManager>.instance.menu_btn_shop();
        });
        //アイテムボタン
        cachedTransform.FindChild("OverBtn/menu_btn_item").GetComponent<Button>().onClick.AddListener(() =>
        {
            CachedMonoSingleton<AppManager>.instance.menu_btn_item();
        });
        //プレゼントボタン
        cachedTransform.FindChild("OverBtn/menu_btn_message").GetComponent<Button>().onClick.AddListener(() =>
        {
            CachedMonoSingleton<AppManager>.instance.menu_btn_message();
        });

        // Initialises the PresentBoxCount component on the same object as the message button.
        cachedTransform.FindChild("OverBtn/menu_btn_message").GetComponent<PresentBoxCount>().Init();

        //アルバムボタン
        cachedTransform.FindChild("OverBtn/menu_btn_album").GetComponent<Button>().onClick.AddListener(() =>
        {
            CachedMonoSingleton<AppManager>.instance.menu_btn_album();
        });

        //プロローグボタン
        cachedTransform.FindChild("OverBtn/menu_btn_prologue").GetComponent<Button>().onClick.AddListener(() =>
        {
            UICommonButton.ButtonAction okAction = new UICommonButton.ButtonAction(() =>
            {
                // The prologue is started before the menu is closed.
                CachedMonoSingleton<AppManager>.instance.menu_btn_prologue();
                //ポップアップを閉じます
                PopupCloseAction.Invoke();
                return true;
            });

            // Cancel runs no menu action and only returns true.
            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "プロローグ", "プロローグを再生しますか？", null, okAction, ()=> { return true; }, false);
        });

        //キャラチェン
        cachedTransform.FindChild("OverBtn/menu_btn_cc").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The character is fetched again on each click, so the check uses the current
            // story_status rather than the value read in Start.
            cuser.getMainCharacter(this, (res) =>
            {
                // The change is blocked only when both conditions hold: story_status is 5 or less,
                // and the MYPAGE_TUTORIAL_2 value is 0 or less. For example, status 3 with a
                // tutorial value of 1 passes to menu_btn_cc.
                if (res.story_status <= 5 &&
                    CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_2) <= 0)
                {
                    UIPopupWindow.OpenTemplate(
                        UIPopupWindow.Type.CLOSE,
                        "キャラチェン不可",
                        "Chapter１読了後に変更可能となります。",
                        null,
                        null,
                        null,
                        false);
                }
                else
                {

                    CachedMonoSingleton<AppManager>.instance.menu_btn_cc(() => { PopupCloseAction.Invoke(); });
                }
            });
        });

        //お問い合せボタン
        cachedTransform.FindChild("UnderBtn/menu_btn_support").GetComponent<Button>().onClick.AddListener(() =>
        {
            CachedMonoSingleton<AppManager>.instance.menu_btn_support();
        });
        //設定ボタン
        cachedTransform.FindChild("UnderBtn/menu_btn_option").GetComponent<Button>().onClick.AddListener(() =>
        {
            CachedMonoSingleton<AppManager>.instance.menu_btn_option();
        });

        //ゲーム情報ボタン
        cachedTransform.FindChild("UnderBtn/menu_btn_info").GetComponent<Button>().onClick.AddListener(() =>
        {
            CachedMonoSingleton<AppManager>.instance.menu_btn_info(() => { PopupCloseAction.Invoke(); });
        });

        //データ情報ボタン
        cachedTransform.FindChild("UnderBtn/menu_btn_data").GetComponent<Button>().onClick.AddListener(() =>
        {
            CachedMonoSingleton<AppManager>.instance.menu_btn_data(() => { PopupCloseAction.Invoke(); });
        });

        // Game Topに戻る
        cachedTransform.FindChild("menu_btn_gametop").GetComponent<Button>().onClick.AddListener(() =>
        {
            // ok is captured by both lambdas, so the close handler attached below can tell whether
            // the OK action ran before it acts.
            bool ok = false;

            UICommonButton.ButtonAction okAction =
                new UICommonButton.ButtonAction(
                () =>
                {
                    ok = true;
                    //ポップアップを閉じます
                    PopupCloseAction.Invoke();
                    return true;
                });

            UIPopupWindow.OpenTemplate(
                 UIPopupWindow.Type.CANCEL_OK,
                 "メッセージ",
                 "Game Topへ戻りますか？",
                 null,
                 okAction,
                 null,
                 false).OnCloseAction += (val) =>
                 {
                     // Without OK having set ok, closing the popup does nothing further.
                     if (ok)
                     {
                         // ResetApplication is passed as the callback of a fade scene change
                         // rather than called directly.
                         MonoSingleton<ChangeSceneManager>.instance.ChangeScene(
                                    ChangeSceneManager.eChangeType.Fade,
                                    () =>
                                    {
                                        CachedMonoSingleton<AppManager>.instance.ResetApplication();
                                    });
                     }
                 };

        });

        //お知らせ表示
        if (Utiles.getNewResourcesFlag() == 1)
        {
            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.UPDATE, "お知らせ", "更新があります。", null, new UICommonButton.ButtonAction(() =>
            {
                PopupCloseAction.Invoke();
                // OK closes the menu, then reloads My Page with ALLDestory.
                CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);

                return true;
            }), null, false);
        }
    }
}
