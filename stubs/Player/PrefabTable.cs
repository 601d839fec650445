// Stand-in for the scenes' and prefabs' contents: the one place that says what a prefab holds (its
// root component, and the length of a serialized array where a job indexes it), and the sprite names
// of the sliced sheets that the atlas tables list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Atlas;
using Core.SpriteCore;
using UnityEngine;

namespace Player
{
	public static class PrefabTable
	{
		/// <summary>Each scene prefab (SceneList path) and the SceneBase class at its root.</summary>
		static readonly string[,] Scenes =
		{
			{ "Scene/00_Logo", "LogoScene" }, { "Scene/01_Title", "TitleScene" }, { "Scene/02_MyPage", "MyPageScene" },
			{ "Scene/03_Room", "RoomScene" }, { "Scene/04_Story", "StoryScene" }, { "Scene/04_StoryResult", "StoryResult" }, { "Scene/06_Album", "AlbumScene" },
			{ "Scene/07_Item", "ItemScene" }, { "Scene/08_ShopStoryTicket", "ShopStoryTicketScene" },
			{ "Scene/09_Gacha_Top", "GachaTopScene" }, { "Scene/10_MiniGame_Top", "MiniGameTopScene" },
			{ "Scene/13_Init", "InitScene" }, { "Scene/14_Present", "PresentScene" }, { "Scene/15_closet", "ClosetScene" },
			{ "Scene/17_SwitchChara", "SwitchCharaScene" }, { "Scene/19_OpeningMovie", "OpeningMovieScene" },
			{ "Scene/20_SelectChara", "SelectCharaScene" }, { "Scene/93_APITest", "APITestScene" },
			{ "Scene/04_StoryClear", "StoryClearScene" }, { "Scene/96_SoundTest", "SoundTestScene" }, { "Scene/97_StillTest", "StillTestScene" },
			{ "Scene/98_ScriptCheck", "ScriptCheckScene" }, { "Scene/99_Test", "TestScene" },
		};

		public static void Register()
		{
			Engine.Prefabs.Clear();
			Engine.PrefabCounts.Clear();
			Engine.ArrayLengths.Clear();
			Engine.PlaceholderNames.Clear();
			Engine.SceneChildren.Clear();
			Engine.PrefabParts.Clear();
			Engine.EmptyChildren.Clear();
			Engine.PrefabValues.Clear();
			Engine.ParentRefs.Clear();
			Engine.PrefabCalls.Clear();
			Engine.Buttons.Clear();
			for (int i = 0; i < Scenes.GetLength(0); i++)
				Engine.Prefabs[Scenes[i, 0]] = typeof(SceneBase).Assembly.GetType(Scenes[i, 1]);
			// The logo scene's logos, and the news popup's message and check-box texts.
			Engine.ArrayLengths["LogoScene.LogoSprites"] = 2;
			Engine.ArrayLengths["NewsWindow._text"] = 2;
			Engine.ArrayLengths["LoadingBG.Backgrounds"] = Enum.GetValues(typeof(LoadingBG.Type)).Length;
			RegisterResourcePrefabs();
			// Prefabs that the game finds by their instance's name ("CommonWindow(Clone)", "ContentRoot/UseResulPopup(Clone)", ...).
			Engine.PlaceholderNames["UIPrefab.PopupWindow"] = "CommonWindow";
			Engine.PlaceholderNames["AppManager._result_popup"] = "UseResulPopup";
			Engine.PlaceholderNames["ShopTicketMenu.UiDialPrefab"] = "UIDial";
			Engine.PlaceholderNames["Support.HelpPopupPrefab"] = "PopupHelp";
			// The story-ticket shop's list is part of its scene; its popup contents are a Dial and the ticket result.
			Engine.SceneChildren.Add("ShopStoryTicketScene.ShopTicketMenu");
			Engine.Prefabs["UIDial"] = GameType("Dial");
			Engine.Prefabs["BuyResultJewel"] = GameType("ShopJewelTicketUI");
			// The title's blinking "touch" text is part of its scene; a tap anywhere on it starts the game.
			Engine.SceneChildren.Add("TitleScene.touchAnim");
			Engine.Buttons.Add(new[] { "TitleScene", "Next", "Next" });
			// The character select: its carousel with the swipe area (which reports to it), the two profile plates that cross-fade, the decide and arrow buttons.
			Part("Scene/20_SelectChara", "CharacterSelectManager", "CharacterSelectManager");
			// 13_Init's own progress bar, which follows DataStorage's loading.
			Part("Scene/13_Init", "UI/Canvas/InitUI_Bar", "InitUI_Bar");
			Engine.SceneChildren.Add("CharacterSelectManager._checker");
			Engine.ParentRefs.Add("SwipeChecker._manager");
			Engine.ArrayLengths["CharacterSelectManager._CharacterProfile"] = 2;
			Engine.PlaceholderNames["CharacterSelectManager._CharacterProfile"] = "_profile_obj/Plate";
			Engine.Buttons.Add(new[] { "CharacterSelectManager", "_decide_button", "DecideAction" });
			Engine.Buttons.Add(new[] { "CharacterSelectManager", "Right", "SelectRight" });
			Engine.Buttons.Add(new[] { "CharacterSelectManager", "Left", "SelectLeft" });
			// The story scene's characters and images: only those that the script puts on stage.
			Engine.EmptyChildren.Add("Scene/04_Story:Game/Chara");
			Engine.EmptyChildren.Add("Scene/04_Story:UI/Canvas/Obj");
			// The review popup's close button, which ReviewManager indexes.
			Engine.ArrayLengths["ReviewManager._close_button"] = 1;
			// The status popup's per-character art (character ids 1-3), chapter icons (six chapters) and ending icons (happy, normal).
			Engine.ArrayLengths["StatusPopup._chara_icon_spr"] = 3;
			Engine.ArrayLengths["StatusEndingManager.ed_info"] = 3;
			Engine.ArrayLengths["StatusRouteManager._route_spr"] = 3;
			Engine.ArrayLengths["StatusRouteManager._route_icon"] = 6;
			Engine.ArrayLengths["StatusRouteManager._he_ed_spr"] = 2;
			Engine.ArrayLengths["StatusRouteManager._ne_ed_spr"] = 2;
			Engine.ArrayLengths["StatusRouteManager._ed_icon"] = 2;
			// The story menu's settings (各種設定): a toggle for each text speed (eStorySpeed order) and the text box alpha slider.
			Engine.Prefabs["StoryOption"] = GameType("StoryOption");
			Engine.ArrayLengths["StoryOption.SpeedToggles"] = 3;
			for (int i = 0; i < 3; i++)
				Engine.PlaceholderNames["StoryOption.SpeedToggles[" + i + "]"] = ((ScenarioSaveData.eStorySpeed)i).ToString();
			// The still check's pause button over the shown still, with its play and pause icons.
			Part("Scene/97_StillTest", "UI/Canvas/PauseButton", "ChangePauseState");
			Engine.PrefabCalls["Scene/97_StillTest:UI/Canvas/PauseButton"] = "ChangeState";
			RegisterMenuParts();
			// The debug button's panel; its button list sits in a scroll view, which the panel hides while a call runs; its close button closes it.
			Engine.Prefabs["PanelPrefab"] = GameType("DebugPanel");
			Engine.Buttons.Add(new[] { "DebugPanel", "CloseButton", "ClosePanel" });
			Engine.PlaceholderNames["DebugPanel.element"] = "Scroll/Content";
			Engine.SheetNames = SheetNames;
			RegisterMyPage();
		}

		/// <summary>02_MyPage's own objects: the header, the normal page's buttons, banner and background, the ending page's still
		/// and texts; and the MyPage tutorial steps (speaker, the buttons they copy, the tap that advances them).</summary>
		static void RegisterMyPage()
		{
			string[,] parts =
			{
				{ "MyPageManager", "MyPageManager" }, { "UI/Canvas/UIHeader", "UIHeader" },
				{ "GameMain/NormalPage/BackGround/Nomal", "SpriteSizeToCam" },
				{ "UI/Canvas/NormalPage/PresentButton", "PresentBoxCount" }, { "UI/Canvas/NormalPage/PresentButton", "mypage_btn_present" },
				{ "UI/Canvas/NormalPage/mypage_btn_story/buttun", "Button" }, { "UI/Canvas/NormalPage/mypage_btn_story", "ButtonStory" },
				{ "UI/Canvas/NormalPage/Banner", "DialRect" }, { "UI/Canvas/NormalPage/Banner", "MyPageBanner" },
				{ "UI/Canvas/NormalPage/Banner/Content", "InfiniteScroll" }, { "UI/Canvas/NormalPage/Banner/Content", "MyPageBannerUpdate" },
				{ "UI/Canvas/NormalPage/Banner/Content/itemBase", "BannerItem" }, { "UI/Canvas/NormalPage/Banner/BannerButton", "BannerButton" },
				{ "UI/Canvas/NormalPage/mypage_btn_item", "mypage_btn_item" }, { "UI/Canvas/NormalPage/mypage_btn_select", "mypage_btn_select" },
				{ "UI/Canvas/NormalPage/mypage_btn_shop", "mypage_btn_shop" }, { "UI/Canvas/NormalPage/mypage_btn_grobal", "mypage_btn_grobal" },
				{ "UI/Canvas/NormalPage/mypage_btn_info", "mypage_btn_info" }, { "UI/Canvas/NormalPage/mypage_btn_status", "mypage_btn_status" },
				{ "UI/Canvas/EndPage/StillView/StillLayer", "StillCanvas" }, { "UI/Canvas/EndPage/EndPageManager", "MyPageEndManager" },
				{ "UI/Canvas/EndPage/mypage_btn_select", "mypage_btn_select" }, { "UI/Canvas/EndPage/mypage_btn_grobal", "mypage_btn_grobal" },
			};
			for (int i = 0; i < parts.GetLength(0); i++)
				Part("Scene/02_MyPage", parts[i, 0], parts[i, 1]);
			// The ending page's art, one per character.
			foreach (string art in new[] { "_congratulations_spr", "_he_spr", "_ne_spr" })
				Engine.ArrayLengths["MyPageEndManager." + art] = 3;
			// The global menu that the menu shortcut opens.
			Engine.PlaceholderNames["mypage_btn_grobal._grobal_menu"] = "UIGrobalMenu";
			Engine.Prefabs["UIGrobalMenu"] = GameType("UIGrobalMenu");
			foreach (string menu in new[] { "UIGrobalMenu", "UIParts/UIGrobalMenu" })
				Part(menu, "OverBtn/menu_btn_message", "PresentBoxCount");
			// The serial code popup's input field.
			Part("SerialCordSetBasePrefab", "SerialCordBase", "InputField");
			// The option window's graphic quality slider.
			Part("GrobalOptionWindow", "GraphicQuality", "OptionGraphicQuality");
			// The status popup's route and ending parts are its own children; its close button tutorial 2 finds by name.
			Engine.SceneChildren.Add("StatusPopup._ending_manager");
			Engine.SceneChildren.Add("StatusPopup._route_manager");
			Engine.ArrayLengths["StatusPopup._close_button"] = 1;
			Engine.PlaceholderNames["StatusPopup._close_button[0]"] = "CloseButton";
			// The banner's button turns the dial that it sits on.
			Engine.ParentRefs.Add("BannerButton.Dial");
			Engine.ParentRefs.Add("BannerButton.mypageBanner");
			Engine.PrefabCalls["Scene/02_MyPage:UI/Canvas/NormalPage/Banner/BannerButton"] = "PushAction";
			// A cross-promotion banner opens its app (or the store) when tapped.
			Engine.PrefabCalls["_banner_obj:"] = "OpenApplication";
			// One name plate per character (ids 1-3).
			Engine.ArrayLengths["mypage_btn_info.CharaNames"] = 3;
			// The play info panel that the info button opens: its art and its close button.
			Part("UIParts/PlayInfo", "Panel", "Image");
			Part("UIParts/PlayInfo", "CloseBtn", "Button");
			Engine.PrefabCalls["UIParts/PlayInfo:CloseBtn"] = "Close";

			// Tutorial steps: a step with a line shows its speaker (character id at index 2 of the still id); each step's
			// full-screen button taps it on. Tutorial 1 ends on a copy of the story button, tutorial 2 opens the status popup
			// from a copy of the status button and goes on when it is closed.
			string[] tutorials = { "Prefab/MyPageTutorial/Tutorial1", "Prefab/MyPageTutorial/Tutorial2" };
			int[][] talking = { new[] { 0, 2, 3 }, new[] { 0, 2, 3, 4, 7, 9, 10, 11 } };
			for (int t = 0; t < 2; t++)
			{
				for (int i = 0; i < Engine.PrefabCounts[tutorials[t]]; i++)
				{
					string step = tutorials[t] + "/" + i;
					Engine.PrefabValues[step + ":_character_still_id"] = Array.IndexOf(talking[t], i) >= 0 ? "ch" + (t + 1) + "_tutorial" : "";
					Engine.PrefabValues[step + ":_character_face_id"] = "0101";
					Engine.PrefabCalls[step + ":"] = "Tap";
				}
			}
			Engine.Prefabs[tutorials[0] + "/4"] = GameType("MyPageTutorial1_End");
			Part(tutorials[0] + "/4", "UIObject/ButtonObject/mypage_btn_story/buttun", "Button");
			Part(tutorials[0] + "/4", "UIObject/ButtonObject/mypage_btn_story", "ButtonStory");
			Engine.PrefabCalls[tutorials[0] + "/4:UIObject/ButtonObject/mypage_btn_story/buttun"] = "Tap";
			Part(tutorials[1] + "/5", "UIObject/ButtonObject/mypage_btn_status", "mypage_btn_status");
			Engine.PrefabCalls[tutorials[1] + "/5:UIObject/ButtonObject/mypage_btn_status"] = "Tap";
			Engine.Prefabs[tutorials[1] + "/6"] = GameType("MyPageTutorialStatusVer");
		}

		static void Part(string prefab, string path, string component)
		{
			Type type = GameType(component) ?? typeof(UnityEngine.UI.Button).Assembly.GetType("UnityEngine.UI." + component);
			Engine.PrefabParts.Add(new KeyValuePair<string, Type>(prefab + ":" + path, type));
		}

		/// <summary>The menu scenes' own objects and the prefabs of their lists and popups.</summary>
		static void RegisterMenuParts()
		{
			// 07_Item: the list (ItemListManager on "ScrollBase", its rows under "Content") and the back button;
			// a row's use button; the use popup ("UseTicketWindow") with its dial where item_btn_select reads it.
			Part("Scene/07_Item", "ScrollBase", "ItemListManager");
			Part("Scene/07_Item", "ScrollBase/Viewport/Content", "VerticalLayoutGroup");
			Engine.Buttons.Add(new[] { "ItemListManager", "Btn_Back", "Button_Click" });
			Part("ItemListPrefab", "Btn_Use", "item_btn_select");
			Engine.Buttons.Add(new[] { "item_btn_select", "", "OnclickButton" });
			// 14_Present: the inbox (MessageBoxManager) with its two pages (read, unread) and their tab buttons, the
			// receive-all button; the present popup's six texts.
			Part("Scene/14_Present", "MessageBox", "MessageBoxManager");
			foreach (string array in new[] { "_button_spr", "_panel_spr", "_tag_text_kidoku_spr", "_tag_text_midoku_spr", "_scroll_bar", "_scroll_view", "_page_object", "_scroll_rect", "_button" })
				Engine.ArrayLengths["MessageBoxManager." + array] = 2;
			Engine.Buttons.Add(new[] { "MessageBoxManager", "_button0", "ReadButtonTap" });
			Engine.Buttons.Add(new[] { "MessageBoxManager", "_button1", "NoReadButtonTap" });
			Engine.Buttons.Add(new[] { "MessageBoxManager", "_all_get_button", "GetAllPresent" });
			Engine.ArrayLengths["PresentInfo._pop_up_text"] = 6;
			// Each menu scene has the header, whose menu button opens the global menu (the way on to the other menus).
			foreach (string scene in new[] { "06_Album", "07_Item", "08_ShopStoryTicket", "14_Present", "17_SwitchChara" })
				Part("Scene/" + scene, "UI/Canvas/UIHeader", "UIHeader");
			// The global menu's present button shows the unread count.
			Part("UIParts/UIGrobalMenu", "OverBtn/menu_btn_message", "PresentBoxCount");
			// 06_Album: one page a character, each with its icon outside and its ending buttons and still inside the part
			// that hides; the still viewer's canvas is part of it.
			Engine.SceneChildren.Add("AlbumScene.AlbumMain");
			Engine.ArrayLengths["AlbumMainManager._page_obj"] = 3;
			foreach (string button in new[] { "_story_text", "_he_button", "_ne_button", "_still_text", "_still_view" })
				Engine.PlaceholderNames["PageObject." + button] = "Page/" + button;
			Engine.SceneChildren.Add("AlbumStillView._still_canvas");
			// 08_ShopStoryTicket: a pack's button; the birth-month dial's year and month wheels (57 a step, from 1900 and January).
			Engine.Buttons.Add(new[] { "shop_btn_buyticket", "", "Button_Click" });
			foreach (string wheel in new[] { "Dial_Year/Dial", "Dial_Month/Dial" })
			{
				Part("UIDial", wheel, "DialRect");
				Engine.PrefabValues["UIDial:" + wheel + ":DialRect.VERTICAL_SIZE"] = "57";
				Engine.PrefabValues["UIDial:" + wheel + ":DialRect.horizontal"] = "False";
				Engine.PrefabValues["UIDial:" + wheel + ":DialRect.movementType"] = "Unrestricted";
			}
			// 17_SwitchChara: the same carousel as 20_SelectChara.
			Part("Scene/17_SwitchChara", "CharacterSelectManager", "CharacterSelectManager");
			// The support hub: the one button that Support copies for each entry.
			Part("SupportBasePrefab", "SupportButton", "Button");
			// 01_Title's other buttons: data transfer (its popup's user id and code fields), resource repair, opening movie, contact mail.
			foreach (string button in new[] { "DataConvertShow", "ResourceCure", "PlayMove", "SendMail" })
				Engine.Buttons.Add(new[] { "TitleScene", button, button });
			Part("ConvertCordSet", "InputUserID", "InputField");
			Part("ConvertCordSet", "InputConvertCord", "InputField");
			Engine.Prefabs["DummyBase"] = GameType("item_btn_use");
			Engine.SceneChildren.Add("ItemListManager.DummyBase");
			Engine.PlaceholderNames["item_btn_select.SelectItemUIPrefab"] = "UseTicketWindow";
			Engine.PlaceholderNames["UseTicketPopup._dial"] = "Content/Dial/Dial";
			Engine.SceneChildren.Add("UseTicketPopup._dial");
			// Its dial steps 60 a number, as item_btn_select reads it.
			Engine.PrefabValues["UseTicketWindow:Content/Dial/Dial:DialRect.HOEIZONTAL_SIZE"] = "60";
			Engine.PlaceholderNames["UseTicketPopup.Dial"] = "Content/Dial";
		}

		/// <summary>The prefabs that the game loads from Resources by path: UI parts, common UI pieces, MyPage tutorial steps.</summary>
		static void RegisterResourcePrefabs()
		{
			// A UI part without a class of its own carries the parts' base class.
			foreach (string path in UIPartsList.UIPartsPaths)
				Engine.Prefabs[path] = GameType(path.Substring("UIParts/".Length)) ?? GameType("UIPartsBase");
			Engine.Prefabs["UIParts/UseItemSimple"] = GameType("UseItemUI");
			// The popup window's pulldown part (UIPopupWindow.UIScroolObjectParts.UIPullDown).
			Engine.Prefabs["UIPullDown"] = GameType("PullDown");
			foreach (string name in new[] { "FlashButton", "FlashButtonGloss", "FlashButtonKira" })
				Engine.Prefabs["Prefab/CommonUI/" + name] = GameType("FlashButton");
			Engine.Prefabs["Prefab/MyPageTutorial/Tutorial1"] = GameType("MyPageTutorialObject");
			Engine.PrefabCounts["Prefab/MyPageTutorial/Tutorial1"] = 5;
			Engine.Prefabs["Prefab/MyPageTutorial/Tutorial2"] = GameType("MyPageTutorialObject");
			Engine.PrefabCounts["Prefab/MyPageTutorial/Tutorial2"] = 12;
		}

		/// <summary>A component class of the game by name; null where the game has none.</summary>
		static Type GameType(string name)
		{
			Type t = typeof(UIPartsList).Assembly.GetType(name);
			return t != null && !t.IsAbstract ? t : null;
		}

		/// <summary>The sprite names of a sliced sheet, from AtlasTable's and SpriteTable's own name arrays, each name once.</summary>
		static string[] SheetNames(string path)
		{
			List<string> names = new List<string>();
			int atlas = Array.IndexOf(AtlasTable.AtlasPathTable, path);
			if (atlas >= 0)
			{
				// eAtlasTable._Common_Bg names the array _Common.AtlasTableBg.
				string member = ((AtlasTable.eAtlasTable)atlas).ToString();
				foreach (Type sheets in typeof(AtlasTable).GetNestedTypes())
					if (member.StartsWith(sheets.Name + "_"))
					{
						FieldInfo f = sheets.GetField("AtlasTable" + member.Substring(sheets.Name.Length + 1));
						if (f != null) names.AddRange((string[])f.GetValue(null));
					}
			}
			int sheet = Array.IndexOf(SpriteTable.ATLAS_PATH, path);
			if (sheet >= 0)
			{
				// Sheet i holds the SPRITE_INDEX[i] eSprite values that follow those of the sheets before it.
				int first = 0;
				for (int i = 0; i < sheet; i++) first += SpriteTable.SPRITE_INDEX[i];
				for (int v = first; v < first + SpriteTable.SPRITE_INDEX[sheet]; v++)
					names.Add(((SpriteTable.eSprite)v).ToString());
			}
			return names.Distinct().ToArray();
		}
	}
}
