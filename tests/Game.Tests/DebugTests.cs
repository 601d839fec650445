using System;
using UnityEngine;
using Xunit;

/// <summary>The game's own debug and test tools, run through the Player's boot with --debug and the other Player options.</summary>
public class DebugTests
{
	/// <summary>Boots a debug build and opens the debug panel from its button.</summary>
	static TestGame OpenPanel()
	{
		TestGame game = new TestGame(true);
		Assert.True(game.WaitFor(() => game.Host.Find("UI/Core/DebugButton") != null, 10));
		Assert.Equal("", game.Host.Execute("tap DebugButton"));
		return game;
	}

	[Fact]
	public void DebugButtonDragsKeepsItsPlaceOverARestartAndOpensThePanel()
	{
		using (TestGame game = new TestGame(true))
		{
			Assert.True(game.WaitFor(() => game.Host.Find("UI/Core/DebugButton") != null, 10));
			Assert.Equal("", game.Host.Execute("drag DebugButton 10 20"));
			float x = game.Host.Find("DebugButton").transform.position.x;
			Assert.Equal(x.ToString(), CHash.Get<string>("DEBUG_POS_X"));

			game.Host.Execute("tap DebugButton");
			string dump = game.Host.Dump();
			Assert.Contains("PanelPrefab(Clone)", dump);
			Assert.Equal(23, TestGame.Count(dump, "BaseButton(Clone)"));
			Assert.Null(game.Host.Find("UI/Core/DebugButton"));
			// The close button closes the panel and brings the button back.
			game.Tap("PanelPrefab(Clone)/CloseButton", 0.1f);
			Assert.Null(game.Host.Find("PanelPrefab(Clone)"));
			game.Host.Execute("tap DebugButton");

			// 再起動: the confirm popup's OK resets the application back to the first scene.
			game.Tap("\"再起動\"");
			dump = game.Tap("CommonWindow(Clone)/Button/Button/OK", 2);
			Assert.DoesNotContain("PanelPrefab(Clone)", dump);
			Assert.Equal(x, game.Host.Find("UI/Core/DebugButton").transform.position.x);
		}
	}

	[Fact]
	public void FpsDeviceInfoAndDebugOff()
	{
		using (TestGame game = OpenPanel())
		{
			game.Host.Execute("tap \"FPS表示・非表示\"");
			Assert.NotNull(game.Host.Find("UI/Core/FPS"));
			game.Host.Execute("tap \"FPS表示・非表示\"");
			Assert.Null(game.Host.Find("UI/Core/FPS"));

			Assert.Contains("Text \"機種 : ", game.Tap("\"端末情報\""));
			game.Host.Execute("tap CommonWindow(Clone)/Button/Button/OK");

			// デバッグOFF closes the panel for good: the button does not come back.
			game.Tap("\"デバッグOFF\"");
			Assert.Null(game.Host.Find("PanelPrefab(Clone)"));
			Assert.Null(game.Host.Find("UI/Core/DebugButton"));
		}
	}

	/// <summary>Boots with an integration test component placed and waits for its one outcome.</summary>
	static bool Outcome(TestGame game, string test)
	{
		int before = IntegrationTest.Results.Count;
		Assert.True(game.WaitFor(() => IntegrationTest.Results.Count > before, 30), "no outcome from " + test);
		Assert.Equal(test.Split(':')[0], IntegrationTest.Results[before].Key);
		return IntegrationTest.Results[before].Value;
	}

	[Fact]
	public void CCommonTestPassesItsMasterDownloadAndFailsUserDataForAnUnregisteredDevice()
	{
		using (TestGame game = new TestGame(false, h => h.IntegrationTest = "CCommonTest:DownloadAllMaster"))
			Assert.True(Outcome(game, "CCommonTest:DownloadAllMaster"));
		using (TestGame game = new TestGame(false, h => h.IntegrationTest = "CCommonTest:DownloadAllUserData"))
			Assert.False(Outcome(game, "CCommonTest:DownloadAllUserData"));
	}

	[Fact]
	public void CUserTestRegistersTheDeviceOnTheServer()
	{
		using (TestGame game = new TestGame(false, h => h.IntegrationTest = "CUserTest:UserRegist"))
		{
			Assert.True(Outcome(game, "CUserTest:UserRegist"));
			Assert.NotNull(game.Server.Api.GetUser(Utiles.getUserID()));
		}
	}

	[Fact]
	public void SceneTestListsEverySceneAndOpensTheChosenOne()
	{
		using (TestGame game = OpenPanel())
		{
			string dump = game.Tap("\"シーンテスト\"");
			foreach (string path in SceneList.ScenePathTable)
				Assert.Contains(path.Replace("Scene/", "") + " <common_btn_red> [button]", dump);

			game.Host.Execute("tap ScroolContent(Clone)/Scroll/Content/93_APITest");
			game.Scene("93_APITest", 10);
			game.Host.Wait(1);
			// The panel closes on the scene change and the button comes back.
			Assert.Null(game.Host.Find("PanelPrefab(Clone)"));
			Assert.NotNull(game.Host.Find("UI/Core/DebugButton"));
		}
	}

	[Fact]
	public void DebugSpeedSliderSetsTheTimeScale()
	{
		using (TestGame game = new TestGame(true))
		{
			game.Host.Wait(1);
			Assert.Contains("GUI Slider 25,25 1\n", game.Host.Dump());
			game.Host.Execute("slider 25 25 0.5");
			Assert.Equal(0.5f, Time.timeScale);
			float before = Time.time;
			game.Host.Wait(1);
			Assert.Equal(before + 0.5f, Time.time, 2);
			Assert.Contains("GUI Label 25,0 0.5\n", game.Host.Dump());
		}
	}

	/// <summary>Runs one step of the debug resource repair menu through its confirm and "完了しました。" popups.</summary>
	static void Repair(TestGame game, string step)
	{
		game.Host.Execute("tap DebugButton");
		game.Tap("\"リソース修復\"");
		game.Tap("CommonWindow(Clone)/Button/Button/" + step);
		Assert.Contains("Text \"完了しました。\"", game.Tap("CommonWindow(Clone)/Button/Button/OK", 2));
		game.Tap("CommonWindow(Clone)/Button/Button/OK", 2);
	}

	[Fact]
	public void ResourceRepairMenuResetsFlagsAndRestartsOnlyInGame()
	{
		using (TestGame game = new TestGame(true))
		{
			Assert.True(game.WaitFor(() => game.Host.Find("UI/Core/DebugButton") != null, 10));
			CHash.Add(chash_key.DL_MDB_FLAG, 1);
			CHash.Add(chash_key.DL_TDB_FLAG, 1);
			Utiles.setResourceRevisionNo(5);
			string bundle = System.IO.Path.Combine(Core.StartCore.main.dataPath, "100.unity3d");
			System.IO.File.WriteAllText(bundle, "");
			GameObject app = game.Host.Find("/AppManager");

			// M系修復 on the logo: the master download flag and revision go back; no restart there.
			Repair(game, "M系修復");
			Assert.Equal(0, CHash.Get<int>(chash_key.DL_MDB_FLAG));
			Assert.Equal(1, CHash.Get<int>(chash_key.DL_TDB_FLAG));
			Assert.Equal("1", Utiles.getResourceRevisionNo());
			Assert.Same(app, game.Host.Find("/AppManager"));

			// 再ダウンロード in a game scene: the bundles are deleted and the application restarts.
			AppManager.instance.SceneTest();
			game.Host.Wait(1);
			game.Host.Execute("tap ScroolContent(Clone)/Scroll/Content/93_APITest");
			game.Scene("93_APITest", 10);
			game.Host.Wait(1);
			Repair(game, "再ダウンロード");
			Assert.False(System.IO.File.Exists(bundle));
			Assert.Equal(0, CHash.Get<int>(chash_key.DL_TDB_FLAG));
			Assert.NotSame(app, game.Host.Find("/AppManager"));
			game.Scene("00_Logo", 10);
		}
	}

	/// <summary>A returning player at 02_MyPage in a debug build, with the debug panel open.</summary>
	static TestGame PanelAtMyPage()
	{
		TestGame game = new TestGame(true);
		game.ToMyPage();
		game.Host.Wait(2);
		Assert.Equal("", game.Host.Execute("tap DebugButton"));
		return game;
	}

	/// <summary>Taps a panel entry whose popup takes a number, types it and confirms.</summary>
	static void EnterNumber(TestGame game, string entry, string number)
	{
		game.Tap("\"" + entry + "\"");
		Assert.Equal("", game.Host.Execute("type UIInput(Clone)/InputField " + number));
		game.Tap("CommonWindow(Clone)/Button/Button/OK", 2);
	}

	static void CloseOk(TestGame game, string message)
	{
		Assert.Contains("Text \"" + message + "\"", game.Host.Dump());
		game.Tap("CommonWindow(Clone)/Button/Button/OK");
	}

	[Fact]
	public void PanelGrantsLoveTicketsAndPresentsOnTheServer()
	{
		using (TestGame game = PanelAtMyPage())
		{
			GameServer.User user() { return game.Server.Api.GetUser(Utiles.getUserID()); }
			int favorability = user().characters.Find(c => c.id == 1).favorability;
			game.Tap("\"ラブ度上昇\"", 2);
			CloseOk(game, "かなり親密になりました。");
			Assert.True(user().characters.Find(c => c.id == 1).favorability > favorability);

			int paid = user().paid_ticket, free = user().free_ticket;
			EnterNumber(game, "チケット付与（有料）", "5");
			CloseOk(game, "付与しました！");
			EnterNumber(game, "チケット付与（配布）", "2");
			CloseOk(game, "付与しました！");
			Assert.Equal(paid + 5, user().paid_ticket);
			Assert.Equal(free + 2, user().free_ticket);

			// アイテム付与: type "アイテム", the first item, value 3 from the pulldowns.
			game.Tap("\"アイテム付与\"");
			game.Host.Execute("tap \"ボイス\"");
			game.Tap("List/\"アイテム\"");
			game.Host.Execute("tap UIPullDown(Clone)/\"1\"");
			Assert.Equal("", game.Host.Execute("tap List/\"3\""));
			game.Tap("CommonWindow(Clone)/Button/Button/OK", 2);
			CloseOk(game, "付与しました！");
			GameServer.Present present = user().presents[user().presents.Count - 1];
			Assert.Equal((int)OBJECT_TYPE.ITEM, present.type);
			Assert.Equal(3, present.value);

			// アイテム受取 receives every pending present.
			game.Tap("\"アイテム受取\"", 2);
			CloseOk(game, "付与しました！");
			Assert.Equal(3, user().items[present.id]);
		}
	}

	[Fact]
	public void PanelStoryProgressLoginDayAndCharacterReset()
	{
		using (TestGame game = PanelAtMyPage())
		{
			GameServer.Character chara() { return game.Server.Api.GetUser(Utiles.getUserID()).characters.Find(c => c.id == 1); }
			EnterNumber(game, "ストーリ進行度設定", "2");
			CloseOk(game, "2に設定しました！");
			Assert.Equal(2, chara().story_progress);
			// MyPage reloads; the panel stays, the scene's name being the same.
			game.Host.Wait(5);
			Assert.Equal("02_MyPage", game.Host.SceneName());
			EnterNumber(game, "ログイン日時設定", "7");
			CloseOk(game, "設定しました！");
			Assert.Equal(7, game.Server.Api.GetUser(Utiles.getUserID()).total_login_day);

			Assert.Contains("のキャラクターをリセットしますか？", game.Tap("\"現在のキャラクターリセット\""));
			game.Tap("CommonWindow(Clone)/Button/Button/OK", 2);
			Assert.Equal(0, chara().story_progress);
		}
	}

	[Fact]
	public void PanelClearsLocalStateAndDeletesTheUser()
	{
		using (TestGame game = PanelAtMyPage())
		{
			game.Host.Execute("tap \"ログ共有\"");
			string mail = Uri.UnescapeDataString(Application.OpenedUrls[Application.OpenedUrls.Count - 1]);
			Assert.StartsWith("mailto:?subject=DebugLog&body=", mail);
			// The body holds the game's recent log: MyPage's unzip of a master zip not fetched yet, which lzip answers silently.
			Assert.Contains("[Log] URL = " + Core.StartCore.main.dataPath + "resource_01.zip\n", mail);

			CHash.Add(chash_key.PURCHASE_DATA, "[]");
			game.Tap("\"購入情報削除\"");
			CloseOk(game, "購入情報を削除しました。");
			Assert.False(CHash.isExistKey(chash_key.PURCHASE_DATA));

			CHash.Add(chash_key.REVIEW_VERSION, "1.0.0");
			CHash.Add(chash_key.USER_REVIEW_INTERVAL, 3);
			game.Host.Execute("tap \"レビュー情報削除\"");
			Assert.False(CHash.isExistKey(chash_key.REVIEW_VERSION));
			Assert.False(CHash.isExistKey(chash_key.USER_REVIEW_INTERVAL));
			// レビュー表示 opens the review prompt from its bundle, the reset having cleared its version and interval.
			game.Host.Execute("tap \"レビュー表示\"");
			Assert.True(game.WaitFor(() => game.Host.Find("ReviewPopup(Clone)(Clone)") != null, 10));
			game.Host.Wait(0.5f);	// its 0.3 s open, during which a close is not taken
			game.Tap("ReviewPopup(Clone)(Clone)/_close_button0");

			CHash.Add(chash_key.MYPAGE_TUTORIAL_1, 1);
			CHash.Add(chash_key.MYPAGE_TUTORIAL_2, 1);
			game.Tap("\"マイペチュートリアル2リセット\"");
			CloseOk(game, "リセットしました");
			Assert.True(CHash.isExistKey(chash_key.MYPAGE_TUTORIAL_1));
			Assert.False(CHash.isExistKey(chash_key.MYPAGE_TUTORIAL_2));

			// ユーザー削除: every key goes and the system DB stays with what else it holds, then the application restarts into the logo.
			CHash.Add("OPTION_GRAPHICQUALITY", 2);
			game.Tap("\"ユーザー削除\"");
			game.Tap("CommonWindow(Clone)/Button/Button/OK");
			CloseOk(game, "削除完了");
			Assert.False(CHash.isExistKey(chash_key.USER_REGIST_FLAG));
			Assert.Equal(2, CHash.Get<int>("OPTION_GRAPHICQUALITY"));
			game.Scene("00_Logo", 10);
		}
	}

	[Fact]
	public void ScriptCheckPlaysAServedScriptWithItsAssetsAndComesBack()
	{
		using (TestGame game = new TestGame(false, h => h.ScriptCheck = true))
		{
			// A check device is registered: the downloaded assets are reported to the server.
			game.Register();
			game.Scene("98_ScriptCheck");
			Assert.Null(game.Host.Find("UI/Core/DebugButton"));
			Assert.True(game.WaitFor(() => game.Host.Find("\"110000011 第1章 第1話\"") != null, 10));
			game.Host.Execute("tap \"110000011 第1章 第1話\"");
			game.Scene("04_Story");
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("Message \"夕方の図書室には"), 30));
			// CheckScenario fetched the script and downloaded the character bundle that it uses.
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Core.StartCore.main.dataPath, "chara_0001.unity3d")));
			Assert.Contains("chara_0001.unity3d", game.Server.Api.GetUser(Utiles.getUserID()).story_resources);

			// The story menu's 戻る leads back to the script list.
			Assert.Contains("MyPage [button]\n              Text \"戻る\"", game.Tap("04_Story/UI/Canvas/option", 2));
			game.Tap("storyMenuPop(Clone)/MyPage");
			game.Host.Execute("tap CommonWindow(Clone)/Button/Button/はい");
			game.Scene("98_ScriptCheck");
		}
	}

	[Fact]
	public void StillCheckShowsTheChosenStill()
	{
		using (TestGame game = new TestGame(false, h => h.StillCheck = true))
		{
			game.Scene("97_StillTest");
			Assert.True(game.WaitFor(() => game.Host.Find("\"2610002 桐生蒼 ノーマルエンド\"") != null, 10));
			game.Host.Execute("tap \"2610002 桐生蒼 ノーマルエンド\"");
			Assert.True(game.WaitFor(() => game.Host.Find("/AssetBundleManager/2610002") != null, 10));
			// the pause button stops the still's animation and shows the play icon; a still picked while paused
			// stands still too, and one tap plays it again
			UnityEngine.UI.Image icon = game.Host.Find("PauseButton").GetComponent<UnityEngine.UI.Image>();
			game.Host.Execute("tap PauseButton");
			game.Host.Execute("tap \"2610003 桐生蒼 ハッピーエンド\"");
			Assert.True(game.WaitFor(() => game.Host.Find("/AssetBundleManager/2610003") != null, 10));
			UnityEngine.Animator anim = Assert.Single(game.Host.Find("/AssetBundleManager/2610003").GetComponentsInChildren<UnityEngine.Animator>());
			Assert.Equal((0f, "PlayImage"), (anim.speed, icon.sprite.name));
			game.Host.Execute("tap PauseButton");
			Assert.Equal((1f, "PauseImage"), (anim.speed, icon.sprite.name));
			// A still that the server does not have shows nothing; the first stays.
			game.Tap("\"2610101 桐生蒼 第1章\"", 2);
			Assert.NotNull(game.Host.Find("/AssetBundleManager/2610003"));
		}
	}
}
