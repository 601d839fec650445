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
		/// <summary>Each scene prefab (SceneList path) and the SceneBase class at its root; a class not in the build yet is left out.</summary>
		static readonly string[,] Scenes =
		{
			{ "Scene/00_Logo", "LogoScene" }, { "Scene/01_Title", "TitleScene" }, { "Scene/02_MyPage", "MyPageScene" },
			{ "Scene/03_Room", "RoomScene" }, { "Scene/04_Story", "StoryScene" }, { "Scene/04_StoryResult", "StoryResult" }, { "Scene/06_Album", "AlbumScene" },
			{ "Scene/07_Item", "ItemScene" }, { "Scene/08_ShopStoryTicket", "ShopStoryTicketScene" },
			{ "Scene/09_Gacha_Top", "GachaTopScene" }, { "Scene/10_MiniGame_Top", "MiniGameTopScene" },
			{ "Scene/13_Init", "InitScene" }, { "Scene/14_Present", "PresentScene" }, { "Scene/15_closet", "ClosetScene" },
			{ "Scene/17_SwitchChara", "SwitchCharaScene" }, { "Scene/19_OpeningMovie", "OpeningMovieScene" },
			{ "Scene/20_SelectChara", "SelectCharaScene" }, { "Scene/93_APITest", "APITestScene" },
		};

		public static void Register()
		{
			Engine.Prefabs.Clear();
			Engine.PrefabCounts.Clear();
			Engine.ArrayLengths.Clear();
			Engine.PlaceholderNames.Clear();
			Engine.SceneChildren.Clear();
			Engine.PrefabParts.Clear();
			Engine.Buttons.Clear();
			for (int i = 0; i < Scenes.GetLength(0); i++)
			{
				Type scene = typeof(SceneBase).Assembly.GetType(Scenes[i, 1]);
				if (scene != null) Engine.Prefabs[Scenes[i, 0]] = scene;
			}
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
			RegisterMenuParts();
			// The debug button's panel; its button list sits in a scroll view, which the panel hides while a call runs.
			Engine.Prefabs["PanelPrefab"] = GameType("DebugPanel");
			Engine.PlaceholderNames["DebugPanel.element"] = "Scroll/Content";
			Engine.SheetNames = SheetNames;
		}

		/// <summary>The menu scenes' own objects and the prefabs of their lists and popups.</summary>
		static void RegisterMenuParts()
		{
			// 07_Item: the list (ItemListManager on "ScrollBase", its rows under "Content") and the back button;
			// a row's use button; the use popup ("UseTicketWindow") with its dial where item_btn_select reads it.
			Parts("07_Item", "ScrollBase=ItemListManager", "ScrollBase/Viewport/Content", "Btn_Back>ItemListManager.Button_Click");
			Parts("ItemListPrefab", "Btn_Use=item_btn_select>item_btn_select.OnclickButton");
			Engine.Prefabs["DummyBase"] = GameType("item_btn_use");
			Engine.SceneChildren.Add("ItemListManager.DummyBase");
			Engine.PlaceholderNames["item_btn_select.SelectItemUIPrefab"] = "UseTicketWindow";
			Engine.PlaceholderNames["UseTicketPopup._dial"] = "Content/Dial/Dial";
			Engine.SceneChildren.Add("UseTicketPopup._dial");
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

		/// <summary>A prefab's inner parts, each "path", "path=Component", "path>Target.Method" (its Button's
		/// onClick hook) or "path=Component>Target.Method".</summary>
		static void Parts(string prefab, params string[] parts)
		{
			Engine.PrefabParts[prefab] = parts.Select(p =>
			{
				string[] click = p.Split('>');
				string[] path = click[0].Split('=');
				string[] hook = click.Length > 1 ? click[1].Split('.') : null;
				return new PrefabPart { Path = path[0], Component = path.Length > 1 ? GameType(path[1]) : null, Target = hook != null ? GameType(hook[0]) : null, Method = hook != null ? hook[1] : null };
			}).ToArray();
		}

		/// <summary>A component class of the game by name; null while it is not built in.</summary>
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
