using System.Linq;
using Player;
using Xunit;

public class StoryTests
{
	/// <summary>
	/// A registered player with the master data, character 1 as main character and the tutorial over.
	/// </summary>
	static TestGame Player()
	{
		var game = new TestGame();
		game.WaitFor(() => SceneManager.instance.getNowScene() != null && !SceneManager.instance.IsChange);
		game.Register();
		Assert.True(game.Answer<bool>((owner, cb) => new CCommon().DownloadAllMaster(owner, null, (ok, message) => cb(ok))));
		Assert.True(game.Answer<bool>((owner, cb) => new CCharacter().setMainCharacter(owner, 1, cb)));
		CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, (int)TutorialManager.eTutorialState.End);
		return game;
	}

	static string Scene(TestGame game)
	{
		return game.Host.SceneName();
	}

	[Fact]
	public void AnEpisodeIsReadTapByTapToItsResult()
	{
		using (var game = Player())
		{
			EpisodeManager.instance.CheckStartScenario();
			Assert.True(game.WaitFor(() => Scene(game) == "04_Story" && game.Host.Dump().Contains("Message \"夕方の図書室")));
			var save = new ScenarioSaveData();
			save.Load(-1);
			Assert.Equal("110000011", save.ScenarioName);
			for (int i = 0; i < 12 && Scene(game) != "04_StoryResult"; i++)
			{
				game.Host.Execute("tap Touch");
				game.Host.Wait(1.5f);
			}
			Assert.True(game.WaitFor(() => Scene(game) == "04_StoryResult"));
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("第1章 第1話クリア")));
		}
	}

	[Fact]
	public void TheStoryMenuListsTheLinesReadAndLeavesForMyPage()
	{
		using (var game = Player())
		{
			EpisodeManager.instance.CheckStartScenario();
			Assert.True(game.WaitFor(() => Scene(game) == "04_Story" && game.Host.Dump().Contains("Message \"夕方の図書室")));
			game.Host.Execute("tap Touch");
			game.Host.Wait(1f);
			game.Host.Execute("tap option");
			game.Host.Wait(1f);
			Assert.Contains("Text \"ストーリーメニュー\"", game.Host.Dump());
			game.Host.Execute("tap Log");
			game.Host.Wait(1f);
			string log = game.Host.Dump();
			Assert.Contains("Text \"ログ\"", log);
			int first = log.IndexOf("Message \"夕方の図書室には");
			int second = log.IndexOf("Message \"まだ残ってたのか");
			Assert.True(first > 0 && second > first && log.IndexOf("LogHRPrefab(Clone)", first) < second);
			Assert.Equal(2, log.Split("LogPrefab(Clone)").Length - 1);

			// OK brings the menu back, whose MyPage button leaves the story
			game.Host.Execute("tap OK");
			game.Host.Wait(1f);
			Assert.Contains("Text \"ストーリーメニュー\"", game.Host.Dump());
			game.Host.Execute("tap MyPage");
			Assert.True(game.WaitFor(() => Scene(game) == "02_MyPage"));
		}
	}
}
