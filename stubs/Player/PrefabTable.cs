// Stand-in for the scenes' and prefabs' contents: the one place that says what a prefab holds (its
// root component, and the length of a serialized array where a job indexes it), and the sprite names
// of the sliced sheets that the atlas tables list.
using System;
using UnityEngine;

namespace Player
{
	public static class PrefabTable
	{
		/// <summary>Each scene prefab (SceneList path) and the SceneBase class at its root; a class not in the build yet is left out.</summary>
		static readonly string[,] Scenes =
		{
			{ "Scene/00_Logo", "LogoScene" }, { "Scene/01_Title", "TitleScene" }, { "Scene/02_MyPage", "MyPageScene" },
			{ "Scene/03_Room", "RoomScene" }, { "Scene/04_StoryResult", "StoryResult" }, { "Scene/06_Album", "AlbumScene" },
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
			for (int i = 0; i < Scenes.GetLength(0); i++)
			{
				Type scene = typeof(SceneBase).Assembly.GetType(Scenes[i, 1]);
				if (scene != null) Engine.Prefabs[Scenes[i, 0]] = scene;
			}
			Engine.ArrayLengths["LoadingBG.Backgrounds"] = Enum.GetValues(typeof(LoadingBG.Type)).Length;
		}
	}
}
