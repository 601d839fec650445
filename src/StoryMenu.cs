/*
 * Fills the story menu popup with three buttons, Option, Log and MyPage, wired up in Start. Each
 * handler does nothing while the parent UIPopupWindow reports IsControl() false, and otherwise
 * closes that window after starting its action. Option and Log open a second popup whose DONE
 * button calls ReOpenMenu, which asks ScenarioManager to open the story menu again. Both the look
 * and the click of the MyPage button depend on the same ordered checks: script-check mode, album
 * mode, prologue mode, then the stored prologue clear flag.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
using Core.Atlas;
using System;

public class StoryMenu : PopupContentBase
{
	public PopupContentBase StoryOption; 

	public ScrollObject UIScrool;

	public LogMessage LogPrefab;
	public GameObject LogHRPrefab;

	/// <summary>
	/// Window that hosts this content; found in Start and used to gate and close every button.
	/// </summary>
	private UIPopupWindow PopupRoot;

	void Start()
	{
        PopupRoot = GetComponentInParent<UIPopupWindow>();

		transform.FindChild("Option").GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () =>
        {
            if (PopupRoot.IsControl() == false)return;

            // The settings popup is opened before the menu closes, and its DONE button brings the
            // menu back through ReOpenMenu.
            var pop = UIPopupWindow.Open("各種設定", this.StoryOption);

            UICommonButton.ButtonAction  cb = ReOpenMenu;
            pop.addCloseButton(null, 0, UICommonButton.ButtonType.DONE, cb);

            PopupRoot.Close();
        });

		transform.FindChild("Log").GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () =>
        {
            if (PopupRoot.IsControl() == false)return;

            ShowLog();
            PopupRoot.Close();
        });

		transform.FindChild("MyPage").GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () =>
        {
            if (PopupRoot.IsControl() == false)return;

            if( Utiles.ScriptCheck )
            {
                // In each confirmation below, the first callback changes scene and returns true,
                // and the second, ReOpenMenu, reopens the menu.
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NO_YES, "ストーリーメニュー", "戻りますか？", null, ()=>
                {
                    CachedMonoSingleton<SceneManager>.instance.ChangeScene( SceneList.eScene._ScriptCheck, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true );
                    return true;
                }, 
                (ReOpenMenu), false);
            }
            else if ( MonoSingleton<EpisodeManager>.instance.IsAlbumMode )
            {
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NO_YES, "ストーリーメニュー", "戻りますか？", null,() =>
                {
                    MonoSingleton<EpisodeManager>.instance.EndAlubum();
                    return true;
                },
                (ReOpenMenu),false);
            }
            else if( MonoSingleton<EpisodeManager>.instance.IsPrologueMode )
            {
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NO_YES, "ストーリーメニュー", "スキップしますか？", null, ()=>
                {
                    //スキップ
                    CachedMonoSingleton<SceneManager>.instance.ChangeScene( SceneList.eScene._StoryResult, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true );
                    return true;
                }, 
                (ReOpenMenu),false);
            }
            else if( CHash.isExistKey( chash_key.PROLOGUE_CLEAR_FLAG ) )
            {
                //プロローグをクリアしてるなら「スキップ」
                if( CHash.Get<int>( chash_key.PROLOGUE_CLEAR_FLAG ) < (int)TutorialManager.eTutorialState.SCENARIO )
                {
                    //デバッグビルド時はスキップさせる
                    if( Utiles.debug )
                    {
                        // A stored flag below the SCENARIO tutorial state offers a skip to the
                        // story result in debug builds and goes straight to MyPage otherwise; a
                        // flag at or above it goes straight to MyPage.
                        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NO_YES, "ストーリーメニュー", "スキップしますか？", null, ()=>
                        {
                            //スキップ
                            CachedMonoSingleton<SceneManager>.instance.ChangeScene( SceneList.eScene._StoryResult, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory ,true );
                            return true;
                        }, 
                        (ReOpenMenu),false);
                    }
                    else
                    {
                        // プロローグで死んだら戻る
                        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
                    }
                }
                else
                {
                    CachedMonoSingleton<SceneManager>.instance.ChangeScene( SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory ,true );
                }
            }
            // Runs for every branch, including the one with no clear flag key, where no dialog or
            // scene change is started.
            PopupRoot.Close();
        });

        // Button setup follows the same priority as the click handler, so the label and sprite
        // match the action taken.
        if( Utiles.ScriptCheck )
        {
            transform.FindChild("MyPage/Text").GetComponent<UnityEngine.UI.Text>().text = "戻る";
        }
        else if( MonoSingleton<EpisodeManager>.instance.IsAlbumMode )
        {
            transform.FindChild("MyPage/Text").GetComponent<UnityEngine.UI.Text>().text = "戻る";
        }
        else if( MonoSingleton<EpisodeManager>.instance.IsPrologueMode )
        {
            //スキップはデバッグビルド時のみ
            if( Utiles.debug )
            {
                //スキップ対象
                GameObject obj = transform.FindChild("MyPage").gameObject;
                // The red common button sprite is picked by name from the loaded atlas; List.Find
                // yields null when no sprite matches.
                obj.GetComponent<UnityEngine.UI.Image>().sprite = new List<Sprite>( AtlasTable.LoadAtlas( AtlasTable.eAtlasTable._Common_ui_common ) ).Find( x=>x.name == AtlasTable._Common.GetAtlasTableName_ui_common( AtlasTable._Common.eui_common.common_btn_red ) );
                UnityEngine.UI.Text text = obj.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>();
                text.gameObject.SetActive(true);
                text.text = "スキップ";
            }
            else
            {
                // Outside debug builds the prologue has no MyPage action, so the button is hidden
                // and the reported height drops from 270 to 170.
                transform.FindChild("MyPage").gameObject.SetActive(false);
                contentHeight = 170; 
            }
        }
        else
        {
            GameObject obj = transform.FindChild("MyPage").gameObject;


            obj.GetComponent<UnityEngine.UI.Image>().sprite = new List<Sprite>( AtlasTable.LoadAtlas( AtlasTable.eAtlasTable._Story_story_ui ) ).Find( x=>x.name == AtlasTable._Story.GetAtlasTableName_story_ui( AtlasTable._Story.estory_ui.story_menu_popup_mypage_btn ) );
        }
    }

    /// <summary>
    /// Serves as the back action of each popup this menu opens, so dismissing it returns to the
    /// story menu.
    /// </summary>
    private bool ReOpenMenu()
    {
        CachedMonoSingleton<ScenarioManager>.instance.OpenStoryMenu();
        return true;
    }

    void ShowLog()
    {
        // The log popup is built from the UIScrool template, and entries are added to whatever
        // ScrollObject GetContent returns.
        var root = UIPopupWindow.Open("ログ", UIScrool);

		UICommonButton.ButtonAction  cb = ReOpenMenu;
        root.addOKButton(null, 0, UICommonButton.ButtonType.DONE, cb);

        ScrollObject scroll = root.GetContent() as ScrollObject;

        //ログ情報をもとにセット
        List<ScenarioLogData> scenario = CachedMonoSingleton<ScenarioManager>.instance.GetScenarioLog();
        // Entries are shown in list order; an empty log gives an empty popup.
        for ( int i = 0; i < scenario.Count; i++ )
        {
            ScenarioLogData elt = scenario[i];

            LogMessage obj = Instantiate(LogPrefab);
            obj.Name.text = elt.name;
            obj.Message.text = elt.message;

            scroll.AddObject(obj.gameObject);
            // Scale is reset after AddObject so every row ends at unit scale under the scroll
            // content.
            obj.transform.localScale = Vector3.one;


            //最後じゃない場合は罫線
            if ( i != scenario.Count - 1 )
            {
                // A rule goes only between entries, so three entries get two rules.
                GameObject hr = Instantiate( LogHRPrefab );

                scroll.AddObject( hr );
                hr.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Height reported to the popup: 270 normally, 170 once Start hides the MyPage button.
    /// </summary>
    private float contentHeight = 270;
    public override float ContentHeight
    {
        get
        {
            return contentHeight; 
        }
    }
}
