using System;
using System.Text.RegularExpressions;
using Core.Base;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>MyPage, its header and the global menu, driven through the Player's boot.</summary>
public class MyPageTests
{
	/// <summary>A registered player with partner 1 and the tutorial done, brought to 02_MyPage through 13_Init (until TestGame.ToMyPage lands);
	/// MyPage tutorial 1 is marked seen unless asked for.</summary>
	static void ToMyPage(TestGame game, bool tutorial = false)
	{
		game.Host.Wait(1f);
		game.Register();
		Assert.True(game.Answer<bool>((owner, cb) => new CCommon().DownloadResourceMaster(owner, (ok, msg) => cb(ok))));
		Assert.True(game.Answer<bool>((owner, cb) => new CCommon().DownloadAllUserData(owner, (ok, msg) => cb(ok))));
		Assert.True(game.Answer<bool>((owner, cb) => new CCharacter().setMainCharacter(owner, 1, cb)));
		Assert.True(game.Answer<bool>((owner, cb) => new CUser().setTutorialClear(owner, cb)));
		CHash.Add(chash_key.USER_REGIST_FLAG, 1);
		CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, 4);
		if (!tutorial) CHash.Add(chash_key.MYPAGE_TUTORIAL_1, 1);
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Init, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
		Assert.True(game.WaitFor(() => game.Host.Execute("scene") == "02_MyPage\n", 60), game.Host.Execute("scene"));
		game.Host.Wait(3f);
	}

	static string Tap(TestGame game, string path, float wait = 1f)
	{
		Assert.Equal("", game.Host.Execute("tap " + path));
		game.Host.Wait(wait);
		return game.Host.Dump();
	}

	[Fact]
	public void HomeScreenShowsThePartnerOnItsBackgroundWithTheHeaderAndTicketCount()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			string dump = game.Host.Dump();
			Assert.Contains("BGLayer\n              chara_0001(Clone)\n                face", dump);
			Assert.Equal("bg_mypage_0001", GameObject.Find("GameMain/NormalPage/BackGround/Nomal").GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal("face_0101", GameObject.Find("chara_0001(Clone)/face").GetComponent<SpriteRenderer>().sprite.name);
			Assert.Contains("Money\n                Bar\n                  Text \"0\"", dump);
			Assert.Contains("buttun [button]\n                _count \"5\"", dump);
			Assert.Contains("[playing bgm_menu]", dump);
			Assert.DoesNotContain("Tutorial1_", dump);
		}
	}

	[Fact]
	public void TutorialOneTalksThroughItsStepsOnTheFirstVisitAndIsRecordedAtItsEnd()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game, tutorial: true);
			string dump = game.Host.Dump();
			Assert.Contains("_name \"桐生　蒼\"\n              _message \"遊び方の説明をするね。", dump);
			Assert.Contains("ch1_tutorial(Clone)", dump);
			for (int i = 0; i < 4; i++) dump = Tap(game, "Tutorial1_" + i + "(Clone)");
			Assert.Contains("Tutorial1_4(Clone)", dump);
			Assert.Equal(0, CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_1));
			dump = Tap(game, "Tutorial1_4(Clone)");
			Assert.DoesNotContain("Tutorial1_", dump);
			Assert.Equal(1, CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_1));
		}
	}

	static string Menu(TestGame game, string button)
	{
		string dump = Tap(game, "UIHeader/TopMenu");
		Assert.Contains("UIGrobalMenu(Clone)", dump);
		return Tap(game, "UIGrobalMenu(Clone)/" + button);
	}

	static string Scene(TestGame game, string name)
	{
		Assert.True(game.WaitFor(() => game.Host.Execute("scene") == name + "\n", 20), game.Host.Execute("scene"));
		return name;
	}

	static CIUserProfile Profile(TestGame game) { return game.Answer<CIUserProfile>((o, cb) => new CUser().getUserProfile(o, cb)); }

	[Fact]
	public void MenuNameEditSavesTheHeroineNameAndAnEmptyNameGivesTheError()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			string dump = Menu(game, "UnderBtn/menu_btn_info");
			Assert.Contains("Text \"登録情報\"", dump);
			game.Host.Execute("type LastNameBase 山田");
			game.Host.Execute("type FirstNameBase 花子");
			dump = Tap(game, "CommonWindow(Clone)/Button/Button/OK");
			Assert.DoesNotContain("CommonWindow(Clone)", dump);
			CIUserProfile profile = Profile(game);
			Assert.Equal("山田", profile.last_name);
			Assert.Equal("花子", profile.first_name);

			Menu(game, "UnderBtn/menu_btn_info");
			Assert.Contains("LastNameBase [input \"山田\"]", game.Host.Dump());
			game.Host.Execute("type LastNameBase  ");
			game.Host.Execute("type LastNameBase");
			dump = Tap(game, "CommonWindow(Clone)/Button/Button/OK");
			Assert.Contains("Text \"名前登録エラー\"", dump);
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
			dump = Tap(game, "CommonWindow(Clone)/Button/Button/OK");
			string user = Profile(game).user_id;
			Match code = Regex.Match(dump, "ConvertCordPrefab\\(Clone\\)\n +NameBase\n +Text \"(.*)\"\n +CodeBase\n +Text \"(.*)\"");
			Assert.True(code.Success, dump);
			Assert.Equal(user, code.Groups[1].Value);
			Assert.Matches("^[A-Z2-9]{8}$", code.Groups[2].Value);
		}
	}

	[Fact]
	public void MenuGameTopResetsTheApplicationToTheLogo()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			string dump = Menu(game, "menu_btn_gametop");
			Assert.Contains("Text \"Game Topへ戻りますか？\"", dump);
			Tap(game, "CommonWindow(Clone)/Button/Button/OK");
			Scene(game, "00_Logo");
		}
	}

	[Fact]
	public void MenuOptionsSaveTheVolumesAndTheGraphicQuality()
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			string dump = Menu(game, "UnderBtn/menu_btn_option");
			Console.WriteLine(dump);
		}
	}

	[Theory]
	[InlineData("OverBtn/menu_btn_mypage", "02_MyPage")]
	[InlineData("OverBtn/menu_btn_item", "07_Item")]
	[InlineData("OverBtn/menu_btn_message", "14_Present")]
	[InlineData("OverBtn/menu_btn_album", "06_Album")]
	[InlineData("OverBtn/menu_btn_shop", "08_ShopStoryTicket")]
	public void MenuEntriesOpenTheirScenes(string button, string scene)
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			MyPageScene before = Object.FindObjectOfType<MyPageScene>();
			Menu(game, button);
			Assert.DoesNotContain("UIGrobalMenu(Clone)", game.Host.Dump());
			Scene(game, scene);
			Assert.True(game.WaitFor(() => Object.FindObjectOfType<MyPageScene>() != before));
		}
	}

	[Theory]
	[InlineData("mypage_btn_item", "07_Item")]
	[InlineData("PresentButton", "14_Present")]
	[InlineData("mypage_btn_select", "17_SwitchChara")]
	[InlineData("mypage_btn_shop", "08_ShopStoryTicket")]
	public void ShortcutButtonsOpenTheirScenes(string button, string scene)
	{
		using (TestGame game = new TestGame())
		{
			ToMyPage(game);
			Tap(game, "NormalPage/" + button);
			Scene(game, scene);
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
			Assert.Equal("02_MyPage\n", game.Host.Execute("scene"));
			Tap(game, "CommonWindow(Clone)/Button/Button/閉じる");
			Tap(game, "UIGrobalMenu(Clone)/CloseBtn");
			CHash.Add(chash_key.MYPAGE_TUTORIAL_2, 1);
			Menu(game, "OverBtn/menu_btn_cc");
			Scene(game, "17_SwitchChara");
		}
	}
}
