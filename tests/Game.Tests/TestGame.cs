using System;
using System.IO;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// A game for one test: a fresh data folder, the server stand-in started in-process on a free loopback
/// port, and a Player host booted against it.
/// </summary>
public sealed class TestGame : IDisposable
{
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
	public GameServer.Server Server { get; private set; }
	readonly string seed;
	public readonly Host Host;

	/// <param name="options">Sets the Player's other options (check modes, integration test) before the boot.</param>
	/// <param name="seed">The server's seed folder, when a test gives its own master data.</param>
	public TestGame(bool debug = false, Action<Host> options = null, string seed = null)
	{
		this.seed = seed;
		Server = GameServer.Server.Start(Path.Combine(Folder, "server"), 0, seed);
		Host = new Host(Server.Url, Path.Combine(Folder, "device")) { DebugMode = debug };
		options?.Invoke(Host);
		Host.Boot();
	}

	/// <summary>A Player host booted with no server on a data folder (a fresh one unless given), for the tests that don't reach the server.</summary>
	public static Host Offline(string dir = null)
	{
		SqlDBInstance.Finalize();	// a new process has no open databases
		Host host = new Host(null, dir ?? Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName()));
		host.Boot();
		return host;
	}

	/// <summary>A copy of the server's seed folder in a new temporary folder, for a test that gives its own master data (the test deletes it).</summary>
	public static string CopySeed()
	{
		string from = Path.Combine(AppContext.BaseDirectory, "seed"), to = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
			Directory.CreateDirectory(dir.Replace(from, to));
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			File.Copy(file, file.Replace(from, to));
		return to;
	}

	/// <summary>The Player started again on the same data folder, as a player's next launch.</summary>
	public void Restart()
	{
		SqlDBInstance.Finalize();
		Host.Boot();
	}

	/// <summary>Stops the server, runs the step while it is down, then starts it again on its port and data folder.</summary>
	public void WhileServerDown(Action step)
	{
		Server.Dispose();
		step();
		Server = GameServer.Server.Start(Path.Combine(Folder, "server"), new Uri(Server.Url).Port, seed);
	}

	/// <summary>Runs frames until the condition holds, at most the given virtual seconds; false if it never did.</summary>
	public bool WaitFor(Func<bool> condition, float seconds = 30)
	{
		for (float t = 0; t < seconds; t += 0.1f)
		{
			if (condition()) return true;
			Host.Wait(0.1f);
		}
		return condition();
	}

	/// <summary>Taps the object at the path (the Player's tap), runs frames for the given virtual seconds and returns the screen.</summary>
	public string Tap(string path, float wait = 1f)
	{
		Assert.Equal("", Host.Execute("tap " + path));
		Host.Wait(wait);
		return Host.Dump();
	}

	/// <summary>Runs until the named scene is the current one.</summary>
	public void Scene(string name, float seconds = 30)
	{
		Assert.True(WaitFor(() => Host.SceneName() == name, seconds), "not in " + name + ": " + Host.SceneName());
	}

	/// <summary>How many times the text occurs in a screen dump.</summary>
	public static int Count(string dump, string text)
	{
		return Regex.Matches(dump, Regex.Escape(text)).Count;
	}

	sealed class Owner : MonoBehaviour { }

	/// <summary>Runs an API call and frames until its callback answers; the call runs on a fresh object.</summary>
	public T Answer<T>(Action<MonoBehaviour, Action<T>> call)
	{
		bool done = false;
		T value = default(T);
		call(new GameObject("owner").AddComponent<Owner>(), v => { value = v; done = true; });
		Assert.True(WaitFor(() => done), "no answer");
		return value;
	}

	/// <summary>Registers a user through CUser, as the title does on first start.</summary>
	public void Register()
	{
		CUser user = new CUser();
		string key = Answer<string>((owner, cb) => user.getUserRegistKey(owner, cb));
		Assert.True(Answer<bool>((owner, cb) => user.userRegist(owner, key, cb)));
	}

	/// <summary>Runs until the title shows and its scene change has ended, closing the launch notices on the way.</summary>
	public void ToTitle()
	{
		Assert.True(WaitFor(() =>
		{
			if (Host.SceneName() == "01_Title") return !SceneManager.instance.IsChange && !Core.Scene.ChangeSceneManager.instance.IsUse;
			if (Host.Find("CommonWindow(Clone)/Button/Button/OK") != null) Host.Tap("CommonWindow(Clone)/Button/Button/OK");
			return false;
		}, 60), "no title");
	}

	/// <summary>
	/// A registered player who has done the tutorial (heroine 花子 山田, partner character 1) brought to 02_MyPage
	/// through the title and 13_Init, as a returning player's launch goes.
	/// </summary>
	public void ToMyPage()
	{
		ToTitle();
		Register();
		Assert.True(Answer<bool>((owner, cb) => new CUser().setUserName(owner, "山田", "花子", cb)));
		Assert.True(Answer<bool>((owner, cb) => new CCharacter().setMainCharacter(owner, 1, cb)));
		Assert.True(Answer<bool>((owner, cb) => new CUser().setTutorialClear(owner, cb)));
		Assert.True(Answer<bool>((owner, cb) => new CCommon().DownloadResourceMaster(owner, (ok, message) => cb(ok))));
		CHash.Add(chash_key.USER_REGIST_FLAG, 1);
		CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, (int)TutorialManager.TutorialType.TUTORIALTYPE_FINISH_TUTORIAL);
		CHash.Add(chash_key.TUTORIAL_POPUP_FLAG, 1);
		Assert.True(Host.Tap("01_Title/Next"));
		Assert.True(WaitFor(() => Host.SceneName() == "02_MyPage", 60), "no MyPage: " + Host.SceneName());
	}

	public void Dispose()
	{
		Server.Dispose();
		try { Directory.Delete(Folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
	}
}
