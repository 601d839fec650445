/*
 * Drives the game through TestGame to the MyPage scene and checks its home screen, tutorials,
 * header, global menu, banners, popups and scene changes by tapping named objects and matching
 * text in the host's scene dump or reading stored values. Every test starts at ToMyPage, which can
 * run a server-side setup and then enter MyPage a second time so the page is built from the new
 * user data. Menu opens the global menu from the header before tapping one of its entries. Local
 * flags go through CHash, server state through the API classes via game.Answer, and server records
 * are read back through game.Server.Api. Two banner tests copy and extend the server's seed master
 * data and delete the copy at the end.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Core.Base;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>MyPage, its header and the global menu, driven through the Player's boot.</summary>
public class MyPageTests
{
	/// <summary>A returning player on 02_MyPage (TestGame.ToMyPage), MyPage tutorial 1 marked seen unless asked for; a setup
	/// (server calls, CHash) is followed by fresh user data and a second entry into MyPage.</summary>
	static void ToMyPage(TestGame game, bool tutorial = false, Action setup = null)
	{
		game.ToMyPage();
		// The flag is written only after game.ToMyPage has arrived, so a test that asks for the
		// tutorial leaves it unset and sees the first tutorial's step objects.
		if (!tutorial) CHash.Add(chash_key.MYPAGE_TUTORIAL_1, 1);
		// The three-second wait gives the page time before a caller dumps or taps it.
		game.Host.Wait(3f);
		// Without a setup the first entry is kept; the reload below is needed only when setup
		// changed state that the page reads as it starts.
		if (setup == null) return;
		setup();
		// DownloadAllUserData must report success before the scene change so the new MyPage reads
		// what setup wrote; a failed download fails the test here.
		Assert.True(game.Answer<bool>((owner, cb) => new CCommon().DownloadAllUserData(owner, (ok, msg) => cb(ok))));
		// The scene name is already 02_MyPage, so the current MyPageScene instance is kept to tell
		// the rebuilt page from the old one.
		MyPageScene before = Object.FindObjectOfType<MyPageScene>();
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
		// Both conditions are needed: a new MyPageScene object and the scene name back at
		// 02_MyPage.
		Assert.True(game.WaitFor(() => Object.FindObjectOfType<MyPageScene>() != before && game.Host.SceneName() == "02_MyPage"));
		game.Host.Wait(3f);
	}

	/// <summary>
	/// Runs one API call that reports a bool through its callback and fails the test unless it is
	/// true; the helpers and setups below use it for debug and user calls they expect to succeed.
	/// </summary>
	static void Call(TestGame game, Action<MonoBehaviour, Action<bool>> call) { Assert.True(game.Answer<bool>((o, cb) => call(o, cb))); }

	[Fact]
	public void HomeScreenShowsThePartnerOnItsBackgroundWithTheHeaderAndTicketCount()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			string dump = game.Host.Dump();
			// The dump is an indented tree of object names, so this string checks that the partner
			// prefab, with its face child, sits under BGLayer.
			Assert.Contains("BGLayer\n              chara_0001(Clone)\n                face", dump);
			// The background and face sprites are read from their renderers rather than from the
			// dump; "Nomal" is the object's name as it stands.
			Assert.Equal("bg_mypage_0001", GameObject.Find("GameMain/NormalPage/BackGround/Nomal").GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal("face_0101", GameObject.Find("chara_0001(Clone)/face").GetComponent<SpriteRenderer>().sprite.name);
			Assert.Contains("Money\n                Bar\n                  Text \"0\"", dump);
			// The story button's counter starts at 5 tickets; the story result test expects 4
			// after one episode.
			Assert.Contains("buttun [button]\n                _count \"5\"", dump);
			Assert.Contains("[playing bgm_menu]", dump);
			// With the flag set by ToMyPage, none of the first tutorial's step objects exist.
			Assert.DoesNotContain("Tutorial1_", dump);
		}
	}

	[Fact]
	public void TutorialOneTalksThroughItsStepsOnTheFirstVisitAndIsRecordedAtItsEnd()
	{
		using (TestGame game = new TestGame())
		{
			// tutorial: true leaves MYPAGE_TUTORIAL_1 unset, so the first tutorial runs on
			// arrival.
			ToMyPage(game, tutorial: true);
			string dump = game.Host.Dump();
			Assert.Contains("_name \"桐生　蒼\"\n              _message \"遊び方の説明をするね。", dump);
			Assert.Contains("ch1_tutorial(Clone)", dump);
			// Each tap on Tutorial1_0 to Tutorial1_3 moves to the next step; after four taps the
			// fifth step is shown and the flag is still 0, so reading the steps alone records
			// nothing.
			for (int i = 0; i < 4; i++) dump = game.Tap("Tutorial1_" + i + "(Clone)");
			Assert.Contains("Tutorial1_4(Clone)", dump);
			Assert.Equal(0, CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_1));
			// the last step's copy of the story button ends the tutorial and starts the first episode
			dump = game.Tap("Tutorial1_4(Clone)/UIObject/ButtonObject/mypage_btn_story/buttun");
			Assert.DoesNotContain("Tutorial1_", dump);
			// The flag becomes 1 only after the last step's button is tapped.
			Assert.Equal(1, CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_1));
			game.Scene("04_Story");
		}
	}

	/// <summary>
	/// Opens the global menu through the header's TopMenu button, checks it appeared, then taps the
	/// given path inside UIGrobalMenu(Clone), for example UnderBtn/menu_btn_info, and returns the
	/// dump taken after that tap.
	/// </summary>
	static string Menu(TestGame game, string button)
	{
		string dump = game.Tap("UIHeader/TopMenu");
		Assert.Contains("UIGrobalMenu(Clone)", dump);
		return game.Tap("UIGrobalMenu(Clone)/" + button);
	}

	/// <summary>
	/// Fetches the profile from the server through getUserProfile; the tests use it to see what a
	/// window saved.
	/// </summary>
	static CIUserProfile Profile(TestGame game) { return game.Answer<CIUserProfile>((o, cb) => new CUser().getUserProfile(o, cb)); }

	[Fact]
	public void MenuNameEditSavesTheHeroineNameAndAnEmptyNameGivesTheError()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			string dump = Menu(game, "UnderBtn/menu_btn_info");
			Assert.Contains("Text \"登録情報\"", dump);
			// The host's type command fills the named input fields; OK then saves both names.
			game.Host.Execute("type LastNameBase 山田");
			game.Host.Execute("type FirstNameBase 花子");
			dump = game.Tap("CommonWindow(Clone)/Button/Button/OK");
			// A successful save closes the window.
			Assert.DoesNotContain("CommonWindow(Clone)", dump);
			CIUserProfile profile = Profile(game);
			Assert.Equal("山田", profile.last_name);
			Assert.Equal("花子", profile.first_name);

			Menu(game, "UnderBtn/menu_btn_info");
			// The reopened window is filled with the saved last name.
			Assert.Contains("LastNameBase [input \"山田\"]", game.Host.Dump());
			// The last name is typed a space and then given no text, leaving it empty before OK,
			// which must show the name error.
			game.Host.Execute("type LastNameBase  ");
			game.Host.Execute("type LastNameBase");
			dump = game.Tap("CommonWindow(Clone)/Button/Button/OK");
			Assert.Contains("Text \"名前登録エラー\"", dump);
			// After the error the server still holds the earlier last name.
			Assert.Equal("山田", Profile(game).last_name);
		}
	}

	[Fact]
	public void MenuTransferCodeShowsTheUserIdAndTheIssuedCode()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			string dump = Menu(game, "UnderBtn/menu_btn_data");
			Assert.Contains("Text \"引き継ぎコード発行\"", dump);
			dump = game.Tap("CommonWindow(Clone)/Button/Button/OK");
			string user = Profile(game).user_id;
			// Group 1 takes the Text under NameBase and group 2 the Text under CodeBase inside
			// ConvertCordPrefab; each "\n +" allows the dump's indentation.
			Match code = Regex.Match(dump, "ConvertCordPrefab\\(Clone\\)\n +NameBase\n +Text \"(.*)\"\n +CodeBase\n +Text \"(.*)\"");
			// The dump is passed as the message, so a failed match shows the whole tree.
			Assert.True(code.Success, dump);
			Assert.Equal(user, code.Groups[1].Value);
			// The issued code must be eight characters drawn from capitals and the digits 2 to 9.
			Assert.Matches("^[A-Z2-9]{8}$", code.Groups[2].Value);
		}
	}

	[Fact]
	public void MenuGameTopResetsTheApplicationToTheLogo()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			// menu_btn_gametop sits directly under the menu, not under OverBtn or UnderBtn.
			string dump = Menu(game, "menu_btn_gametop");
			Assert.Contains("Text \"Game Topへ戻りますか？\"", dump);
			game.Tap("CommonWindow(Clone)/Button/Button/OK");
			game.Scene("00_Logo");
		}
	}

	[Fact]
	public void MenuOptionsSaveTheVolumesAndTheGraphicQuality()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			string dump = Menu(game, "UnderBtn/menu_btn_option");
			// The SE slider starts at 1 and the graphic quality slider at 2.
			Assert.Contains("SeSlider [slider 1]", dump);
			Assert.Contains("GraphicQuality\n              slider [slider 2]", dump);
			// Dragging the SE slider 50 units left brings it to 0.5 and dragging the quality
			// slider 100 left brings it to 0, as the checks after the toggle tap show.
			game.Host.Execute("drag GrobalOptionWindow(Clone)/SeSlider -50 0");
			game.Host.Execute("drag GraphicQuality/slider -100 0");
			// Tapping the vibration toggle turns vibration off; the saved options later show it as
			// false.
			dump = game.Tap("VibrationToggle");
			Assert.Contains("SeSlider [slider 0.5]", dump);
			// Graphic quality is already in CHash under OPTION_GRAPHICQUALITY before OK, while
			// volumes and vibration are checked on the server after OK.
			Assert.Equal(0, CHash.Get<int>("OPTION_GRAPHICQUALITY"));
			game.Tap("CommonWindow(Clone)/Button/Button/OK");
			// the buttons' sound plays at the new level
			Assert.Equal("SE: se_button_ok1 @0.35", AudioSource.Played.FindLast(line => line.StartsWith("SE: ")));
			// The server's options hold the new SE volume and vibration setting, and the untouched
			// BGM volume stays at 1.
			CIUserOption option = game.Answer<CIUserOption>((o, cb) => new CUser().GetUserOption(o, cb));
			Assert.Equal(0.5f, option.se_volume);
			Assert.False(option.vibration);
			Assert.Equal(1f, option.bgm_volume);
		}
	}

	/// <summary>
	/// Each OverBtn entry is tried in a fresh game together with the scene it must load.
	/// </summary>
	[Theory]
	[InlineData("OverBtn/menu_btn_mypage", "02_MyPage")]
	[InlineData("OverBtn/menu_btn_item", "07_Item")]
	[InlineData("OverBtn/menu_btn_message", "14_Present")]
	[InlineData("OverBtn/menu_btn_shop", "08_ShopStoryTicket")]
	public void MenuEntriesOpenTheirScenes(string button, string scene)
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			// For the MyPage entry the scene name does not change, so the old MyPageScene is kept
			// to see that the page really reloaded.
			MyPageScene before = Object.FindObjectOfType<MyPageScene>();
			Menu(game, button);
			// The menu is gone before the new scene is checked.
			Assert.DoesNotContain("UIGrobalMenu(Clone)", game.Host.Dump());
			game.Scene(scene);
			if (scene == "02_MyPage") Assert.True(game.WaitFor(() => Object.FindObjectOfType<MyPageScene>() != before));
		}
	}

	[Fact]
	public void CharacterChangeIsRefusedBeforeChapterOneAndOpensTheSwitchAfterTutorialTwo()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			string dump = Menu(game, "OverBtn/menu_btn_cc");
			Assert.Contains("Text \"キャラチェン不可\"", dump);
			// The host's scene command prints the scene name followed by a newline; the refusal
			// keeps the player on 02_MyPage.
			Assert.Equal("02_MyPage\n", game.Host.Execute("scene"));
			// The refusal window and then the menu are closed before the retry.
			game.Tap("CommonWindow(Clone)/Button/Button/閉じる");
			game.Tap("UIGrobalMenu(Clone)/CloseBtn");
			// Marking the second MyPage tutorial as seen is enough for the same entry to load
			// 17_SwitchChara.
			CHash.Add(chash_key.MYPAGE_TUTORIAL_2, 1);
			Menu(game, "OverBtn/menu_btn_cc");
			game.Scene("17_SwitchChara");
		}
	}

	/// <summary>
	/// Sets story progress on the server with a debug call; the setups use 4 before chapter one's
	/// last episode, 5 after chapter one, 7 inside chapter two and 30 at an ending.
	/// </summary>
	static void Progress(TestGame game, int progress) { Call(game, (o, cb) => new CDebug().SetStoryProgress(o, progress, cb)); }

	[Fact]
	public void StatusButtonShowsThePartnersChapterAndCloses()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game, setup: () => Progress(game, 7));
			string dump = game.Tap("NormalPage/mypage_btn_status");
			Assert.Contains("StatusPopup(Clone)", dump);
			// With five episodes a chapter, progress 7 is shown as Chapter2 2/5.
			Assert.Contains("_chapter_detail \"(Chapter2 2/5 ) \"", dump);
			// an icon for each chapter reached, both endings still locked
			Assert.Contains("_route_icon0 <status_route_icon01_1>\n          _route_icon1 <status_route_icon01_2>\n          _route_icon2\n", dump);
			Assert.Contains("_ed_icon0 <_he_ed_spr1>\n          _ed_icon1 <_ne_ed_spr1>", dump);
			dump = game.Tap("StatusPopup(Clone)/CloseButton");
			Assert.DoesNotContain("StatusPopup(Clone)", dump);
			// at ten times the speed it opens within one frame, and still closes
			Time.timeScale = 10;
			// Time.timeScale is left at 10 for the rest of the test.
			Assert.Contains("StatusPopup(Clone)", game.Tap("NormalPage/mypage_btn_status"));
			Assert.DoesNotContain("StatusPopup(Clone)", game.Tap("StatusPopup(Clone)/CloseButton"));
		}
	}

	[Fact]
	public void TutorialTwoAfterChapterOneOpensTheStatusPopupAndIsRecordedAtItsEnd()
	{
		using (TestGame game = new TestGame())
		{
			// Progress 5 puts the player past chapter one, where the second tutorial starts on
			// arrival.
			ToMyPage(game, setup: () => Progress(game, 5));
			string dump = game.Host.Dump();
			Assert.Contains("_message \"ストーリーの読み方、分かったか？", dump);
			Assert.Contains("ch2_tutorial(Clone)", dump);
			// Taps on Tutorial2_0 to Tutorial2_4 advance the steps; step 5 waits for its own
			// status button, which opens the real popup.
			for (int i = 0; i < 5; i++) game.Tap("Tutorial2_" + i + "(Clone)");
			dump = game.Tap("Tutorial2_5(Clone)/UIObject/ButtonObject/mypage_btn_status");
			Assert.Contains("StatusPopup(Clone)", dump);
			dump = game.Tap("StatusPopup(Clone)/CloseButton");
			Assert.DoesNotContain("StatusPopup(Clone)", dump);
			// No Tutorial2_6 is tapped: once the popup closes, taps on Tutorial2_7 to Tutorial2_11
			// finish the tutorial.
			for (int i = 7; i < 12; i++) dump = game.Tap("Tutorial2_" + i + "(Clone)");
			Assert.DoesNotContain("Tutorial2_", dump);
			Assert.Equal(1, CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_2));
			// The tracked event list is locked while its last entry is read; that entry must carry
			// the given token.
			lock (com.adjust.sdk.Adjust.Tracked) Assert.Equal("87vvft", com.adjust.sdk.Adjust.Tracked[com.adjust.sdk.Adjust.Tracked.Count - 1].eventToken);
		}
	}

	/// <summary>
	/// Partner 1 with high-quality stills and partner 2 with low quality cover both forms of the
	/// still's name.
	/// </summary>
	[Theory]
	[InlineData(1, true)]
	[InlineData(2, false)]
	public void AFinishedRouteShowsTheEndingPageWithItsStill(int partner, bool highQuality)
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game, setup: () =>
			{
				// Partner and still quality are set before progress 30, and the second tutorial
				// flag last, before the page is entered again.
				Call(game, (o, cb) => new CCharacter().setMainCharacter(o, partner, cb));
				CIUserOption option = game.Answer<CIUserOption>((o, cb) => new CUser().GetUserOption(o, cb));
				option.still_high_quality = highQuality;
				Call(game, (o, cb) => new CUser().SetUserOption(o, option, cb));
				Progress(game, 30);
				// The ending episode id is 100009801 plus ten million per partner number:
				// 110009801 for partner 1 and 120009801 for partner 2.
				Assert.Equal(100009801 + partner * 10000000, game.Answer<CINextStoryInfo>((o, cb) => new CEpisode().getEndingStory(o, cb)).episode_id);
				CHash.Add(chash_key.MYPAGE_TUTORIAL_2, 1);
			});
			string dump = game.Host.Dump();
			Assert.Contains("EndPage", dump);
			Assert.DoesNotContain("NormalPage", dump);
			// The still's name is 26, the partner number and 0002, with _lq added for low quality:
			// 2610002 for partner 1 and 2620002_lq for partner 2.
			Assert.Contains("26" + partner + "0002" + (highQuality ? "\n" : "_lq\n"), dump);
			// Sprite indexes are zero-based, so partner 1 uses _congratulations_spr0.
			Assert.Contains("_congratulations <_congratulations_spr" + (partner - 1) + ">", dump);
			Assert.Contains("_he_ending\n                _ne_ending <_ne_spr" + (partner - 1) + ">", dump);
			// the page's menu shortcut opens the menu (behind its mask), which closes; its story button leads back to this page
			dump = game.Tap("EndPage/mypage_btn_grobal");
			Assert.Contains("UIGrobalMenu(Clone)", dump);
			Assert.Contains("UIMask(Clone)", dump);
			// Closing the menu removes both the menu and its mask.
			dump = game.Tap("UIGrobalMenu(Clone)/CloseBtn");
			Assert.DoesNotContain("UIGrobalMenu(Clone)", dump);
			Assert.DoesNotContain("UIMask(Clone)", dump);
			game.Tap("EndPage/mypage_btn_grobal");
			// The old instance lets the wait tell a reload from the page already shown.
			MyPageScene before = Object.FindObjectOfType<MyPageScene>();
			game.Tap("UIGrobalMenu(Clone)/OverBtn/menu_btn_story");
			Assert.True(game.WaitFor(() => Object.FindObjectOfType<MyPageScene>() != before && game.Host.SceneName() == "02_MyPage"));
			Assert.DoesNotContain("UIGrobalMenu(Clone)", game.Host.Dump());
		}
	}

	[Fact]
	public void ChapterOnesEndShowsTheChapterClearAndBackOnMyPageTheReviewPromptWhoseToggleIsKeptOnClose()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game, setup: () => Progress(game, 4));
			// Before chapter one's last episode no review prompt is on the page.
			Assert.DoesNotContain("ReviewPopup(Clone)(Clone)", game.Host.Dump());
			game.Tap("NormalPage/mypage_btn_story/buttun");
			game.Scene("04_Story");
			// Up to six taps on Touch read through the episode, stopping once the scene is
			// 04_StoryResult; the wait below then looks for the result's MyPage button.
			for (int i = 0; i < 6 && game.Host.SceneName() != "04_StoryResult"; i++) game.Tap("Touch", 1.5f);
			Assert.True(game.WaitFor(() => game.Host.Find("<common_mypage_btn>") != null));
			// MyPage's second tutorial comes first: no button to the next episode; the prompt waits until it has been seen
			Assert.Contains("Text \"第1章 第5話クリア\"", game.Host.Dump());
			Assert.NotNull(game.Host.Find("ChapterClear"));
			Assert.Null(game.Host.Find("<common_next_btn>"));
			// The flag is set between the result screen and MyPage, so the prompt can appear on
			// arrival.
			CHash.Add(chash_key.MYPAGE_TUTORIAL_2, 1);
			game.Tap("<common_mypage_btn>");
			game.Scene("02_MyPage");
			Assert.True(game.WaitFor(() => game.Host.Find("ReviewPopup(Clone)(Clone)") != null));
			// The one-second wait lets the popup finish opening before its toggle and close button
			// are tapped.
			game.Host.Wait(1f);
			string dump = game.Host.Dump();
			Assert.Contains("よろしければレビューをお願いします。", dump);
			// Showing the prompt stores a USER_REVIEW_INTERVAL value, in the comma-separated form
			// the last test writes.
			Assert.NotNull(CHash.Get<string>(chash_key.USER_REVIEW_INTERVAL));
			// The toggle is turned on first; its state is kept after the close as USER_REVIEW_FLAG
			// "1".
			game.Tap("ReviewPopup(Clone)(Clone)/_toggle");
			dump = game.Tap("ReviewPopup(Clone)(Clone)/_close_button0");
			Assert.DoesNotContain("ReviewPopup(Clone)(Clone)", dump);
			Assert.Equal("1", CHash.Get<string>(chash_key.USER_REVIEW_FLAG));
		}
	}

	[Fact]
	public void TheDaysLoginBonusArrivesAsAPresentOnTheBadge()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			// On this first login the bonus flag is 0, while the badge counts one present.
			Assert.Equal(0, Utiles.getLoginBonusFlag());
			Assert.Contains("PresentButton [button]\n                precentCount\n                text \"1\"", game.Host.Dump());
			// the next day's launch of a player before the first episode, whom the title sends straight to 13_Init: day 2's bonus
			Call(game, (o, cb) => new CDebug().SetLoginDay(o, 1, cb));
			CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, (int)TutorialManager.eTutorialState.SCENARIO);
			// Restart and ToTitle relaunch the client; tapping Next on the title takes the player
			// toward MyPage.
			game.Restart();
			game.ToTitle();
			Assert.True(game.Host.Tap("01_Title/Next"));
			game.Scene("02_MyPage");
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("PresentButton [button]\n                precentCount\n                text \"2\"")));
			// LoginBonusFlg on the new page and login_bonus_day 2 on the server confirm the second
			// day's bonus, shown as a badge of 2.
			Assert.True(Object.FindObjectOfType<MyPageScene>().LoginBonusFlg);
			Assert.Equal(2, game.Server.Api.GetUser(Utiles.getUserID()).login_bonus_day);
		}
	}

	[Fact]
	public void HeaderShowsMoneyStonesAndLoveAndItsIconOpensTheCloset()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game, setup: () =>
			{
				// Jewel types 1 and 2 are added, 30 and 12, and the header's stone count shows
				// their sum, 42.
				Call(game, (o, cb) => new CDebug().addJewel(o, 1, 30, cb));
				Call(game, (o, cb) => new CDebug().addJewel(o, 2, 12, cb));
				// five love-ups from the serial code's presents, used on the partner
				game.Answer<CIRegistSerialCode>((o, cb) => new CUser().registSerialCode(o, "WELCOME2024", cb));
				List<CIUserPresent> presents = game.Answer<List<CIUserPresent>>((o, cb) => new CPresent().getPresentAllList(o, cb));
				game.Answer<List<CIUserPresent>>((o, cb) => new CPresent().getPresent(o, presents.ConvertAll(p => p.uid), cb));
				Call(game, (o, cb) => new CItem().useItem(o, 1, Constants.ITEM_EFECT_TYPE.UP_FAVORABILITY, 5, 1, cb));
			});
			string dump = game.Host.Dump();
			Assert.Contains("Stone\n                Bar\n                  Text \"42\"", dump);
			// 5 of the 100 that a happy ending needs fill three quarters of that share of the gauge
			Assert.Contains("LoveGauge [slider 0.0375]", dump);
			// every present received: no badge
			Assert.Contains("PresentButton [button]\n                text \"0\"", dump);
			// The icon frame in the header leads to 15_closet.
			game.Tap("UIHeader/IconBase/IconFrame");
			game.Scene("15_closet");
		}
	}

	[Fact]
	public void InfoButtonShowsThePartnersNamePlateAndOpensPlayInfo()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			string dump = game.Host.Dump();
			// Only the partner's name plate, CharaNames0, is under the info button.
			Assert.Contains("mypage_btn_info [button]\n                CharaNames0\n", dump);
			Assert.DoesNotContain("CharaNames1", dump);
			dump = game.Tap("NormalPage/mypage_btn_info");
			// PlayInfo opens with its Panel and close button.
			Assert.Contains("PlayInfo(Clone)\n        Panel\n        CloseBtn [button]", dump);
			// it closes, and MyPage's button opens it again
			Assert.DoesNotContain("PlayInfo(Clone)", game.Tap("PlayInfo(Clone)/CloseBtn"));
			Assert.Contains("PlayInfo(Clone)", game.Tap("NormalPage/mypage_btn_info"));
		}
	}

	[Fact]
	public void MenuPrologueAsksAndReplaysThePrologue()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			string dump = Menu(game, "OverBtn/menu_btn_prologue");
			// Confirming the prompt replays the prologue in 04_Story.
			Assert.Contains("Text \"プロローグを再生しますか？\"", dump);
			game.Tap("CommonWindow(Clone)/Button/Button/OK");
			game.Scene("04_Story");
		}
	}

	[Fact]
	public void ASerialCodeTheServerKnowsSendsItsPresentsOnce()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			bool done = false;
			// menu_btn_serial is called directly on AppManager with a callback that sets done; the
			// second call below passes none.
			AppManager.instance.menu_btn_serial(() => done = true);
			game.Host.Wait(1f);
			game.Host.Execute("type SerialCordBase WELCOME2024");
			string dump = game.Tap("CommonWindow(Clone)/Button/Button/OK");
			Assert.Contains("スタートダッシュのシリアルコードを確認しました。", dump);
			game.Tap("CommonWindow(Clone)/Button/Button/OK");
			// The callback has run by the time the confirmation is closed, and the server holds
			// two presents under that title.
			Assert.True(done);
			Assert.Equal(2, game.Server.Api.GetUser(Utiles.getUserID()).presents.FindAll(p => p.title == "スタートダッシュ").Count);
			// the same code again is refused without a word
			AppManager.instance.menu_btn_serial();
			game.Host.Wait(1f);
			game.Host.Execute("type SerialCordBase WELCOME2024");
			dump = game.Tap("CommonWindow(Clone)/Button/Button/OK");
			// A repeated code leaves no window, and the count of those presents stays at 2.
			Assert.DoesNotContain("CommonWindow(Clone)", dump);
			Assert.Equal(2, game.Server.Api.GetUser(Utiles.getUserID()).presents.FindAll(p => p.title == "スタートダッシュ").Count);
		}
	}

	[Fact]
	public void InviteAndSupportOpenTheirPopups()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			// Invite is opened straight from AppManager; the TopMenu tap after it shows the invite
			// window, and support is then reached through the global menu.
			AppManager.instance.menu_btn_invite();
			string dump = game.Tap("UIHeader/TopMenu");
			Assert.Contains("Text \"友達招待\"", dump);
			game.Tap("CommonWindow(Clone)/Button/Button/閉じる");
			dump = game.Tap("UIGrobalMenu(Clone)/UnderBtn/menu_btn_support");
			Assert.Contains("Text \"サポート\"", dump);
		}
	}

	[Fact]
	public void APinchZoomsThePartnerAndTheZoomIsKeptWhenMyPageComesBack()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			float before = GameObject.Find("chara_0001(Clone)").transform.localScale.x;
			// The partner starts at a scale of 1.225, to three decimals.
			Assert.Equal(1.225f, before, 3);
			game.Host.Execute("pinch 2");
			float zoomed = GameObject.Find("chara_0001(Clone)").transform.localScale.x;
			// A pinch of 2 enlarges the partner but never past a scale of 2; the scale is the
			// failure message.
			Assert.True(zoomed > before && zoomed <= 2f, zoomed.ToString());
			game.Tap("NormalPage/mypage_btn_item");
			game.Scene("07_Item");
			float rate = float.Parse(CHash.Get<string>(chash_key.MY_PAGE_CHARA_RATE));
			// The stored rate maps scale onto 0 to 1 as (scale - 0.45) / 1.55: 0.45 gives 0, 2
			// gives 1, and the starting 1.225 gives 0.5.
			Assert.Equal((zoomed - 0.45f) / 1.55f, rate, 3);
			AppManager.instance.menu_btn_mypage();
			game.Scene("02_MyPage");
			Assert.True(game.WaitFor(() => GameObject.Find("chara_0001(Clone)") != null));
			game.Host.Wait(1f);
			// The new MyPage restores the same scale from the stored rate.
			Assert.Equal(zoomed, GameObject.Find("chara_0001(Clone)").transform.localScale.x, 3);
		}
	}

	[Fact]
	public void NewerResourcesOnTheServerReloadTheDataThroughInitAndComeBack()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			Assert.Equal("2", Utiles.getResourceRevisionNo());
			// Lowering the local revision to 1 below the server's 2 and refreshing the profile
			// sets the new-resources flag.
			Utiles.setResourceRevisionNo(1);
			Call(game, (o, cb) => new CCommon().RefreshUserProfile(o, cb));
			Assert.Equal(1, Utiles.getNewResourcesFlag());
			string dump = game.Tap("UIHeader/TopMenu");
			// The next TopMenu tap shows the update notice.
			Assert.Contains("Text \"更新があります。\"", dump);
			List<string> scenes = new List<string>();
			game.Tap("CommonWindow(Clone)/Button/Button/更新する");
			// The wait records each distinct scene in order and succeeds once 13_Init has been
			// seen and the scene is 02_MyPage again, allowing up to 60; the list of scenes is the
			// failure message.
			Assert.True(game.WaitFor(() =>
			{
				string scene = game.Host.SceneName();
				if (scenes.Count == 0 || scenes[scenes.Count - 1] != scene) scenes.Add(scene);
				return scenes.Contains("13_Init") && scene == "02_MyPage";
			}, 60), string.Join(",", scenes));
			// After the reload the flag is cleared and the local revision matches the server's
			// again.
			Assert.Equal(0, Utiles.getNewResourcesFlag());
			Assert.Equal("2", Utiles.getResourceRevisionNo());
			game.Host.Wait(3f);
			// Three seconds later the player is still on MyPage with the partner shown.
			Assert.Equal("02_MyPage", game.Host.SceneName());
			Assert.Contains("chara_0001(Clone)", game.Host.Dump());
		}
	}

	/// <summary>A copy of the server's seed folder whose master data holds more events (the test deletes it).</summary>
	static string SeedWithEvent(params string[] events)
	{
		// Each JSON string is parsed and appended to the m_event array of the copied master.json,
		// which is then written back whole; the caller passes the folder to TestGame.
		string seed = TestGame.CopySeed(), file = System.IO.Path.Combine(seed, "master.json");
		JsonNode master = JsonNode.Parse(System.IO.File.ReadAllText(file));
		foreach (string json in events) master["master"]["m_event"].AsArray().Add(JsonNode.Parse(json));
		System.IO.File.WriteAllText(file, master.ToJsonString());
		return seed;
	}

	[Fact]
	public void TheBannerTurnsThroughTheRunningEventsAndATapOpensWhatTheShownOneNames()
	{
		// a third running event, a link
		string seed = SeedWithEvent("{\"id\": 5, \"name\": \"お知らせ\", \"type\": 6, \"option\": \"https://news.example/\", \"resource_name\": \"banner_app01.unity3d\", \"date_from\": \"2000-01-01 00:00:00\", \"date_to\": \"2099-12-31 23:59:59\"}");
		using (TestGame game = new TestGame(seed: seed))
		{
			ToMyPage(game);
			string dump = game.Host.Dump();
			// With the added link the banner holds three entries, 0 to 2, and no banner_gacha00 is
			// shown.
			Assert.Contains("Content\n                  0\n                    uiImage <banner_gacha01>\n                  1\n                    uiImage <banner_ticket01>\n                  2\n                    uiImage <banner_app01>\n", dump);
			Assert.DoesNotContain("banner_gacha00", dump);
			DialRect dial = game.Host.Find("NormalPage/Banner").GetComponent<DialRect>();
			int shown = dial.HorizontalId;
			game.Host.Wait(3.1f);
			// The dial advances by itself: 3.1 seconds later the shown id is one higher.
			Assert.Equal(shown + 1, dial.HorizontalId);
			// swiped back before the first, the button lights that banner and opens the last one's link
			game.Host.Wait(1f);
			// Each banner is 370 wide, so dragging 370 times (id + 1) to the right moves from the
			// current banner to id -1; at id 1 that is 740.
			game.Host.Execute("drag NormalPage/Banner " + 370 * (dial.HorizontalId + 1) + " 0");
			Assert.Equal(-1, dial.HorizontalId);
			game.Host.Wait(0.1f);
			// The button's target graphic is named after the shown id, here -1.
			Assert.Equal("-1", game.Host.Find("Banner/BannerButton").GetComponent<UnityEngine.UI.Button>().targetGraphic.name);
			game.Tap("Banner/BannerButton");
			Assert.Contains("https://news.example/", Application.OpenedUrls);
			// every third is the gacha's
			Assert.True(game.WaitFor(() => dial.HorizontalId % 3 == 0, 5));
			game.Tap("Banner/BannerButton");
			// Tapping while a gacha banner is shown loads 09_Gacha_Top.
			game.Scene("09_Gacha_Top");
		}
		System.IO.Directory.Delete(seed, true);
	}

	[Fact]
	public void TheStoryResultShowsTheAppBannerWhichOpensTheStoreAndGoesWhenLeaving()
	{
		// the server's master data gets an app whose banner art it lacks, and two more apps
		string app = "{{\"id\": {0}, \"name\": \"アプリ\", \"type\": 2, \"option\": \"com.example.app{0}\", \"resource_name\": \"banner_app0{1}.unity3d\", \"date_from\": \"2000-01-01 00:00:00\", \"date_to\": \"2099-12-31 23:59:59\"}}";
		// Format fills the id and the art number: id 5 asks for banner_app00, ids 6 and 7 for
		// banner_app01; the doubled braces stand for literal braces.
		string seed = SeedWithEvent(string.Format(app, 5, 0), string.Format(app, 6, 1), string.Format(app, 7, 1));
		using (TestGame game = new TestGame(seed: seed))
		{
			ToMyPage(game);
			// the menu's story button, as MyPage's own
			Menu(game, "OverBtn/menu_btn_story");
			game.Scene("04_Story");
			// Up to twelve taps on Touch read through the episode, stopping once the scene is
			// 04_StoryResult.
			for (int i = 0; i < 12 && game.Host.SceneName() != "04_StoryResult"; i++) game.Tap("Touch", 1.5f);
			Assert.True(game.WaitFor(() => game.Host.Find("<common_mypage_btn>") != null));
			// the banner whose art the server lacks is dropped
			Assert.True(game.WaitFor(() => game.Host.Find("AppliBanner1") == null));
			// AppliBanner0 shows the banner_app01 art.
			Assert.Contains("AppliBanner0 [button]\n          _banner_icon <banner_app01>", game.Host.Dump());
			game.Tap("AppliBanner0");
			// The store URL is opened with the app's option as its id.
			Assert.Contains("https://store.example/apps/details?id=com.example.app", Application.OpenedUrls);
			// left while the banners cross-fade, they go without an error
			Assert.True(game.WaitFor(() => Array.FindAll(Object.FindObjectsOfType<AppliBannerButton>(), b => b.ANIMATION).Length == 2, 10));
			List<string> errors = new List<string>();
			// The handler collects only exceptions and is registered just around the tap and the
			// wait for the banners to go.
			LogCallback log = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
			Application.logMessageReceived += log;
			game.Tap("<common_mypage_btn>");
			Assert.True(game.WaitFor(() => game.Host.Find("AppliBanner0") == null));
			Application.logMessageReceived -= log;
			Assert.Empty(errors);
			game.Scene("02_MyPage");
			// the episode took one of the five tickets
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("buttun [button]\n                _count \"4\"")));
		}
		System.IO.Directory.Delete(seed, true);
	}

	[Fact]
	public void TheTutorialsRewardShowsOnceOnMyPageAfterTheFirstEpisode()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			// These local values put the player back before the reward: prologue state SCENARIO
			// and no TUTORIAL_POPUP_FLAG.
			CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, (int)TutorialManager.eTutorialState.SCENARIO);
			CHash.Del(chash_key.TUTORIAL_POPUP_FLAG);
			game.Tap("NormalPage/mypage_btn_story/buttun");
			game.Scene("04_Story");
			for (int i = 0; i < 12 && game.Host.SceneName() != "04_StoryResult"; i++) game.Tap("Touch", 1.5f);
			Assert.True(game.WaitFor(() => game.Host.Find("<common_mypage_btn>") != null));
			game.Tap("<common_mypage_btn>");
			game.Scene("02_MyPage");
			// The reward window appears on MyPage after the first episode, showing
			// img_tutorial_clear_1.
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("Text \"チュートリアルクリア報酬\"")));
			Assert.Contains("<img_tutorial_clear_1>", game.Host.Dump());
			game.Tap("CommonWindow(Clone)/Button/Button/閉じる");
			// not on the next launch
			game.Restart();
			game.ToTitle();
			Assert.True(game.Host.Tap("01_Title/Next"));
			game.Scene("02_MyPage");
			game.Host.Wait(3f);
			// After a relaunch MyPage opens with no window.
			Assert.DoesNotContain("CommonWindow(Clone)", game.Host.Dump());
		}
	}

	[Fact]
	public void AHundredPresentsOrMoreShowAnEllipsisOnTheBadge()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game, setup: () =>
			{
				// The account already shows one present on MyPage, so 99 more make 100, and the
				// badge shows an ellipsis in place of the number.
				for (int i = 0; i < 99; i++) Call(game, (o, cb) => new CDebug().SendPresent(o, 11, 0, 1, cb));
			});
			Assert.Contains("PresentButton [button]\n                precentCount\n                text \"…\"", game.Host.Dump());
		}
	}

	[Fact]
	public void TheReviewPromptWaitsOutItsIntervalAndNeverReturnsForAReviewedVersion()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			// OpenReviewPopup is called directly; the first call shows the prompt within 5.
			AppManager.instance.OpenReviewPopup();
			Assert.True(game.WaitFor(() => game.Host.Find("ReviewPopup(Clone)(Clone)") != null, 5));
			game.Host.Wait(0.5f);	// its 0.3 s open, during which a close is not taken
			game.Tap("ReviewPopup(Clone)(Clone)/_close_button0");
			// shown a moment ago: not again within the 72 hours of its text
			AppManager.instance.OpenReviewPopup();
			// Assert.False over a wait of 3 checks that no prompt appears in that time.
			Assert.False(game.WaitFor(() => game.Host.Find("ReviewPopup(Clone)(Clone)") != null, 3));
			// the interval over, but this version already reviewed
			CHash.Add(chash_key.USER_REVIEW_INTERVAL, "2000,1,1,0,0,0");
			CHash.Add(chash_key.REVIEW_VERSION, Mathe.Mathematics.GetVersion2int(Utiles.getAppVer()).ToString());
			AppManager.instance.OpenReviewPopup();
			Assert.False(game.WaitFor(() => game.Host.Find("ReviewPopup(Clone)(Clone)") != null, 3));
			// Removing REVIEW_VERSION alone lets the prompt show again.
			CHash.Del(chash_key.REVIEW_VERSION);
			AppManager.instance.OpenReviewPopup();
			Assert.True(game.WaitFor(() => game.Host.Find("ReviewPopup(Clone)(Clone)") != null, 5));
		}
	}
}
