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

	static string Scene(TestGame game)
	{
		return game.Host.SceneName();
	}

	/// <summary>MyPage's story button (ButtonStory calls AppManager.menu_btn_story).</summary>
	static void StoryButton(TestGame game)
	{
		AppManager.instance.menu_btn_story();
	}

	/// <summary>Waits for 04_Story to show its first line.</summary>
	static void StoryShows(TestGame game, string firstLine)
	{
		Assert.True(game.WaitFor(() => Scene(game) == "04_Story" && game.Host.Dump().Contains("Message \"" + firstLine)), "no story: " + Scene(game));
	}

	/// <summary>Taps through the story, then runs until the scene that it leads to has settled; the scenes passed on the way.</summary>
	static List<string> ReadTo(TestGame game, string scene)
	{
		var seen = new List<string>();
		for (int i = 0; i < 400 && (Scene(game) != scene || SceneManager.instance.IsChange); i++)
		{
			if (i % 15 == 0) game.Host.Execute("tap Touch");
			game.Host.Wait(0.1f);
			if ((seen.Count == 0 || seen[seen.Count - 1] != Scene(game)) && Scene(game) != "(none)") seen.Add(Scene(game));
		}
		Assert.Equal(scene, Scene(game));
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
			game.Host.Execute("tap Touch");
			Assert.Contains("Name \"蒼\"", game.Host.Dump());
			Assert.Contains("Message \"まだ残ってたのか。もうすぐ閉館だぞ。\"", game.Host.Dump());
			game.Host.Execute("tap Touch");
			Assert.Equal("face_0102", game.Host.Find("Chara/chara_0001/face").GetComponent<UnityEngine.SpriteRenderer>().sprite.name);
			// the script stacks a scene on the story, comes back and jumps to the result
			Assert.Equal(new[] { "04_Story", "10_MiniGame_Top", "04_Story", "04_StoryResult" }, ReadTo(game, "04_StoryResult"));

			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("Text \"第1章 第1話クリア\"")));
			string popup = game.Host.Dump();
			Assert.Contains("Ticket\n                Text \"4→4\"", popup);
			Assert.Equal(1, User(game).characters.Find(c => c.id == 1).story_progress);
			Assert.Equal((int)TutorialManager.eTutorialState.End, CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG));
			Assert.Equal(string.Empty, SavedScenario());

			// the next story, then back to MyPage
			game.Host.Execute("tap <common_next_btn>");
			StoryShows(game, "翌朝、校門の前で");
			Assert.Equal("110000021", SavedScenario());
			ReadToResult(game);
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("Text \"第1章 第2話クリア\"")));
			Assert.Equal(2, User(game).characters.Find(c => c.id == 1).story_progress);
			Assert.Equal(3, User(game).story_vitality);
			game.Host.Execute("tap <common_mypage_btn>");
			Assert.True(game.WaitFor(() => Scene(game) == "02_MyPage"));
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
			Assert.True(game.WaitFor(() => Scene(game) == "08_ShopStoryTicket" && !SceneManager.instance.IsChange));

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
			game.Host.Execute("tap option");
			game.Host.Wait(1f);
			Assert.Equal("戻る", game.Host.Find("MyPage/Text").GetComponent<UnityEngine.UI.Text>().text);
			game.Host.Execute("tap MyPage");
			game.Host.Wait(1f);
			Assert.Contains("Text \"戻りますか？\"", game.Host.Dump());
			game.Host.Execute("tap はい");
			Assert.True(game.WaitFor(() => Scene(game) == "06_Album" && !SceneManager.instance.IsChange));
			Assert.False(EpisodeManager.instance.IsAlbumMode);
		}
	}
}
