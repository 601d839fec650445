using System.Collections.Generic;
using Xunit;

public class StoryTests
{
	/// <summary>
	/// A returning player on MyPage (partner character 1, tutorial over), the screen settled.
	/// </summary>
	static TestGame OnMyPage()
	{
		var game = new TestGame();
		game.ToMyPage();
		Assert.True(game.WaitFor(() => !SceneManager.instance.IsChange));
		return game;
	}

	/// <summary>MyPage's story button.</summary>
	static void StoryButton(TestGame game)
	{
		Assert.Equal("", game.Host.Execute("tap mypage_btn_story/buttun"));
	}

	/// <summary>Waits for 04_Story to show its first line, and for the line to be shown whole.</summary>
	static void StoryShows(TestGame game, string firstLine)
	{
		Assert.True(game.WaitFor(() => game.Host.SceneName() == "04_Story" && game.Host.Dump().Contains("Message \"" + firstLine)), "no story: " + game.Host.SceneName());
		game.Host.Wait(1f);
	}

	/// <summary>Taps through the story, then runs until the scene that it leads to has settled (or a line shows); the scenes passed on the way.</summary>
	static List<string> ReadTo(TestGame game, string scene, string line = null)
	{
		var seen = new List<string>();
		for (int i = 0; i < 400 && (line != null ? !game.Host.Dump().Contains(line) : game.Host.SceneName() != scene || SceneManager.instance.IsChange); i++)
		{
			if (i % 15 == 0) game.Host.Execute("tap Touch");
			game.Host.Wait(0.1f);
			if ((seen.Count == 0 || seen[seen.Count - 1] != game.Host.SceneName()) && game.Host.SceneName() != "(none)") seen.Add(game.Host.SceneName());
		}
		Assert.Equal(scene, game.Host.SceneName());
		return seen;
	}

	static void ReadToResult(TestGame game)
	{
		ReadTo(game, "04_StoryResult");
	}

	static GameServer.User User(TestGame game)
	{
		return game.Server.Api.GetUser(Utiles.getUserID());
	}

	static string SavedScenario()
	{
		var save = new ScenarioSaveData();
		save.Load(-1);
		return save.ScenarioName;
	}

	[Fact]
	public void AnEpisodeIsReadFromMyPageToItsResultAndTheNextOneFollows()
	{
		using (var game = OnMyPage())
		{
			// the first story of MyPage's tutorial
			CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, (int)TutorialManager.eTutorialState.SCENARIO);
			StoryButton(game);
			StoryShows(game, "夕方の図書室には");
			Assert.Equal("110000011", SavedScenario());
			Assert.Equal(4, User(game).story_vitality);
			// the script's background, music, partner and image on stage
			string stage = game.Host.Dump();
			Assert.Contains("NowBG <bg_story_0001>", stage);
			Assert.Contains("[playing bgm_story_0001]", stage);
			Assert.Contains("Obj\n              lamp <img_story_0001>", stage);
			Assert.Contains("Name \"蒼\"", game.Tap("Touch"));
			Assert.Contains("Message \"まだ残ってたのか。もうすぐ閉館だぞ。\"", game.Host.Dump());
			game.Host.Execute("tap Touch");
			Assert.Equal("face_0102", game.Host.Find("Chara/chara_0001/face").GetComponent<UnityEngine.SpriteRenderer>().sprite.name);
			// the script stacks a scene on the story and comes back; the music stops, the image and the background go
			Assert.Equal(new[] { "04_Story", "10_MiniGame_Top", "04_Story" }, ReadTo(game, "04_Story", "図書室の明かりが消えた。"));
			stage = game.Host.Dump();
			Assert.DoesNotContain("[playing", stage);
			Assert.DoesNotContain("lamp", stage);
			Assert.Equal(0f, ScenarioManager.instance.UI.bg.NowBG.canvasRenderer.GetAlpha());
			ReadToResult(game);

			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("Text \"第1章 第1話クリア\"")));
			string popup = game.Host.Dump();
			Assert.Contains("Ticket\n                Text \"4→4枚\"", popup);
			Assert.Equal(1, User(game).characters.Find(c => c.id == 1).story_progress);
			Assert.Equal(1, CHash.Get<int>(chash_key.MYPAGE_TUTORIAL_1_STORY));
			Assert.Equal((int)TutorialManager.eTutorialState.End, CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG));
			Assert.Equal(string.Empty, SavedScenario());

			// the next story, its choice answered left (the good one, +10), then back to MyPage
			game.Host.Execute("tap <common_next_btn>");
			StoryShows(game, "翌朝、校門の前で");
			Assert.Equal("110000021", SavedScenario());
			ReadTo(game, "04_Story", "left [button]\n                Text \"送ってくれてありがとう\"");
			game.Host.Execute("tap Select/left");
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("Message \"……べつに。通り道だっただけだ。\"")));
			ReadToResult(game);
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("Text \"第1章 第2話クリア\"")));
			popup = game.Host.Dump();
			Assert.Contains("Choice\n                Text \"Good\"", popup);
			// an episode whose infos give the first option's value alone rates that option good
			Assert.Equal(StoryResultPopup.eChoiceType.Good, EpisodeManager.instance.IsGoodChoice(1, new List<CIMstScenarioInfo> { new CIMstScenarioInfo { type = 1, value = 10 } }));
			Assert.Contains("Love\n                Text \"0→10\"", popup);
			Assert.Equal(10, User(game).characters.Find(c => c.id == 1).favorability);
			Assert.Equal(2, User(game).characters.Find(c => c.id == 1).story_progress);
			Assert.Equal(3, User(game).story_vitality);
			game.Host.Execute("tap <common_mypage_btn>");
			game.Scene("02_MyPage");
		}
	}

	[Fact]
	public void TheStoryMenuListsTheLinesReadClosesAndLeavesForMyPage()
	{
		using (var game = OnMyPage())
		{
			StoryButton(game);
			StoryShows(game, "夕方の図書室には");
			game.Host.Execute("tap Touch");
			Assert.Contains("Text \"ストーリーメニュー\"", game.Tap("option"));
			string log = game.Tap("Log");
			Assert.Contains("Text \"ログ\"", log);
			int first = log.IndexOf("Message \"夕方の図書室には");
			int second = log.IndexOf("Message \"まだ残ってたのか");
			Assert.True(first > 0 && second > first && log.IndexOf("LogHRPrefab(Clone)", first) < second);
			Assert.Equal(2, log.Split("LogPrefab(Clone)").Length - 1);

			// OK brings the menu back; its settings keep the text speed and the text box alpha, and show them when reopened
			Assert.Contains("Text \"ストーリーメニュー\"", game.Tap("OK"));
			game.Tap("Option");
			game.Host.Execute("tap StoryOption(Clone)/High");
			Assert.Equal("", game.Host.Execute("drag BgAlphaSlider -25 0"));
			game.Tap("<common_support_close_btn>");
			Assert.Equal(((int)ScenarioSaveData.eStorySpeed.High, "0.25"), (CHash.Get<int>("SCENARIO_StorySpeed"), CHash.Get<string>("SCENARIO_BgAlpha")));
			Assert.Equal(0.25f, ScenarioManager.instance.UI.textbox.parent.GetComponent<UnityEngine.UI.Image>().canvasRenderer.GetAlpha());
			string option = game.Tap("Option");
			Assert.True(option.Contains("Nomal [toggle off]") && option.Contains("High [toggle on]") && option.Contains("BgAlphaSlider [slider 0.25]"), option);
			game.Tap("<common_support_close_btn>");
			// its close button returns to the story, whose next line shows at the high speed
			game.Tap("CloseButton");
			Assert.DoesNotContain("ストーリーメニュー", game.Host.Dump());
			Assert.Contains("Message \"……なんだ、その顔。俺が来たのがそんなに意外か？\"", game.Tap("Touch", 0.5f));

			// after the tutorial the menu's MyPage button leaves the story
			game.Tap("option");
			game.Host.Execute("tap MyPage");
			game.Scene("02_MyPage");
		}
	}

	[Fact]
	public void InThePrologueTheStoryMenuHasNoWayOutAndTheEndGoesToTheNextTutorialStep()
	{
		using (var game = OnMyPage())
		{
			CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, (int)TutorialManager.eTutorialState.CHARACTER_SELECT);
			EpisodeManager.instance.StartPrologue(Utiles.PROLOGUE_ID_01, false);
			StoryShows(game, "春の風が");
			Assert.Contains("Text \"ストーリーメニュー\"", game.Tap("option"));
			Assert.Null(game.Host.Find("storyMenuPop(Clone)/MyPage"));
			Assert.Equal(170, game.Host.Find("storyMenuPop(Clone)").GetComponent<StoryMenu>().ContentHeight);
			game.Host.Execute("tap CloseButton");
			ReadToResult(game);
			Assert.True(game.WaitFor(() => !EpisodeManager.instance.IsPrologueMode && CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG) == (int)TutorialManager.eTutorialState.SCENARIO));
		}
	}

	[Fact]
	public void WithoutStoryVitalityTheShopIsOfferedOrTicketsAreUsedThroughTheDial()
	{
		using (var game = OnMyPage())
		{
			var user = User(game);
			user.story_vitality = 0;
			user.story_vitality_update = System.DateTimeOffset.Now.ToUnixTimeSeconds();
			user.free_ticket = 0;
			Assert.True(game.Answer<bool>((owner, cb) => new CCommon().downloadUserProfile(owner, cb)));
			StoryButton(game);
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("ストーリーチケットがありません。\\nショップへ行きますか？")));
			game.Host.Execute("tap はい");
			Assert.True(game.WaitFor(() => game.Host.SceneName() == "08_ShopStoryTicket" && !SceneManager.instance.IsChange));
			AppManager.instance.menu_btn_mypage();
			Assert.True(game.WaitFor(() => game.Host.SceneName() == "02_MyPage" && !SceneManager.instance.IsChange));

			// with three tickets owned, two are used through the dial
			user.free_ticket = 3;
			Assert.True(game.Answer<bool>((owner, cb) => new CCommon().downloadUserProfile(owner, cb)));
			StoryButton(game);
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("ストーリーチケットを\\n使用しますか？")));
			Assert.Equal("", game.Host.Execute("drag Dial/Dial -100 0"));
			game.Host.Execute("tap 使用する");
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("Text \"アイテム使用結果\"")));
			string result = game.Host.Dump();
			Assert.Contains("Name \"所持数\"\n                Value \"3→1\"", result);
			Assert.Contains("Value \"0→2\"", result);
			Assert.Equal(1, user.free_ticket);
			Assert.Equal(2, user.story_vitality);
			game.Host.Execute("tap ストーリーを読む");
			StoryShows(game, "夕方の図書室には");
			Assert.Equal(1, user.story_vitality);
		}
	}

	[Fact]
	public void AfterTheLastEpisodeTheEndingIsReadAndTheRouteEndsOnMyPage()
	{
		using (var game = OnMyPage())
		{
			Assert.True(game.Answer<bool>((owner, cb) => new CDebug().SetStoryProgress(owner, CommonUtils.LastStoryProgress, cb)));
			StoryButton(game);
			// favorability under happy_favorability: the normal end
			StoryShows(game, "卒業式の日、蒼は少し照れたように笑った。");
			Assert.True(EpisodeManager.instance.IsAlbumMode);
			Assert.Equal("110009801", SavedScenario());
			Assert.Equal(new[] { "04_Story", "04_StoryResult", "04_StoryClear", "02_MyPage" }, ReadTo(game, "02_MyPage"));
			Assert.False(EpisodeManager.instance.IsAlbumMode);
			Assert.Equal(1, User(game).characters.Find(c => c.id == 1).story_status);
			// MyPage's ending page, normal end
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("EndPageManager") && game.Host.Dump().Contains("_ne_ending <")));
		}
	}

	[Fact]
	public void ThePrologueAndAlbumEpisodesAreReplayedAndEndWhereTheyStarted()
	{
		using (var game = OnMyPage())
		{
			// the global menu's prologue: read to its end, back to MyPage, marked read in the album
			AppManager.instance.menu_btn_prologue();
			StoryShows(game, "春の風が、駅前の桜を揺らしていた。");
			Assert.True(EpisodeManager.instance.IsAlbumMode);
			Assert.Equal(new[] { "04_Story", "04_StoryResult", "02_MyPage" }, ReadTo(game, "02_MyPage"));
			Assert.Equal(1, User(game).albums.Find(a => a.id == Utiles.PROLOGUE_ID_01).status);
			Assert.Equal(0, User(game).characters.Find(c => c.id == 1).story_progress);

			// an album episode left through the story menu's back button
			EpisodeManager.instance.StartAlbum(110000011, SceneList.eScene._Album);
			StoryShows(game, "夕方の図書室には");
			game.Tap("option");
			Assert.Equal("戻る", game.Host.Find("MyPage/Text").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Contains("Text \"戻りますか？\"", game.Tap("MyPage"));
			game.Host.Execute("tap はい");
			Assert.True(game.WaitFor(() => game.Host.SceneName() == "06_Album" && !SceneManager.instance.IsChange));
			Assert.False(EpisodeManager.instance.IsAlbumMode);
		}
	}

	[Fact]
	public void StorySaveDataKeepsSharedValuesAndAnswersPerCharacter()
	{
		using (var game = OnMyPage())
		{
			var save = new ScenarioSaveData();
			save.Load(0);
			Assert.Equal((string.Empty, 0.5f, (int)ScenarioSaveData.eStorySpeed.Nomal, (int)eSelectChoice.Auto), (save.ScenarioName, save.BgAlpha, save.StorySpeed, save.SelectType));
			save.ScenarioName = "110000011";
			save.BgAlpha = 0.25f;
			save.StorySpeed = (int)ScenarioSaveData.eStorySpeed.High;
			save.AnswerList = "1,2";
			save.StoryLine = 7;
			save.SelectType = (int)scenario_info_type.OPTION_LEFT;
			// slot 0 is the main character's (character 1)
			save.Save(0);
			Assert.Equal("1,2", CHash.Get<string>("SCENARIO_AnswerList_1"));

			// -1 reads the shared values only; another character has its own answers
			var global = new ScenarioSaveData();
			global.Load(-1);
			Assert.Equal(("110000011", 0.25f, (int)ScenarioSaveData.eStorySpeed.High), (global.ScenarioName, global.BgAlpha, global.StorySpeed));
			Assert.Null(global.AnswerList);
			var other = new ScenarioSaveData();
			other.Load(2);
			Assert.Equal((string.Empty, 0, (int)eSelectChoice.Auto), (other.AnswerList, other.StoryLine, other.SelectType));
			other.Load(1);
			Assert.Equal(("1,2", 7, (int)scenario_info_type.OPTION_LEFT), (other.AnswerList, other.StoryLine, other.SelectType));

			// the answers and the scenario are cleared, speed and alpha stay; AllClear clears the line too
			save.StoryOptionClear();
			save.Save(0);
			other.Load(1);
			Assert.Equal((string.Empty, string.Empty, (int)eSelectChoice.Auto, 0.25f), (other.ScenarioName, other.AnswerList, other.SelectType, other.BgAlpha));
			save.AllClear();
			other.Load(5);
			Assert.Equal((0.5f, (int)ScenarioSaveData.eStorySpeed.Nomal, 0), (other.BgAlpha, other.StorySpeed, other.StoryLine));
		}
	}
}
