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
}
