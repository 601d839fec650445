using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The game's own debug and test tools, run through the Player's boot with --debug and the other Player options.</summary>
public class DebugTests
{
	static int Count(string dump, string text) { return Regex.Matches(dump, Regex.Escape(text)).Count; }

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
			Assert.Equal(23, Count(dump, "BaseButton(Clone)"));
			Assert.Null(game.Host.Find("UI/Core/DebugButton"));

			// 再起動: the confirm popup's OK resets the application back to the first scene.
			game.Host.Execute("tap \"再起動\"");
			game.Host.Wait(1);
			game.Host.Execute("tap CommonWindow(Clone)/Button/Button/OK");
			game.Host.Wait(2);
			dump = game.Host.Dump();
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

			game.Host.Execute("tap \"端末情報\"");
			game.Host.Wait(1);
			Assert.Contains("Text \"機種 : ", game.Host.Dump());
			game.Host.Execute("tap CommonWindow(Clone)/Button/Button/OK");

			// デバッグOFF closes the panel for good: the button does not come back.
			game.Host.Execute("tap \"デバッグOFF\"");
			game.Host.Wait(1);
			Assert.Null(game.Host.Find("PanelPrefab(Clone)"));
			Assert.Null(game.Host.Find("UI/Core/DebugButton"));
		}
	}
}
