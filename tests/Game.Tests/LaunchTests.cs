/*
 * Launch-path tests that drive a TestGame through its scenes and check what is visible in the
 * host's dumped scene tree, the client's stored values in CHash, the server's user records and the
 * events collected in Adjust.Tracked. Each test builds its own TestGame inside a using block.
 * Values written to CHash survive game.Restart, which lets tests fake an earlier launch's state
 * before relaunching. The notice test copies the seed folder, rewrites its master.json before the
 * game or a restarted server reads it, and deletes the copy in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using com.adjust.sdk;
using Xunit;

/// <summary>The first launch to MyPage and a returning player's launch (issue 11).</summary>
public class LaunchTests
{
	/// <summary>
	/// Path of the shared popup's OK button; finding it is how these tests tell that a popup is
	/// open.
	/// </summary>
	const string OK = "CommonWindow(Clone)/Button/Button/OK";

	/// <summary>
	/// A plain substring search over the whole dump, so the text must be spelled as the dump prints
	/// it, quotes included.
	/// </summary>
	static bool Shows(TestGame game, string text)
	{
		return game.Host.Dump().Contains(text);
	}

	[Fact]
	public void FirstLaunchGoesFromTheNoticeThroughTheTutorialToMyPage()
	{
		// The list is emptied under its own lock, the same lock the final funnel check reads it
		// under, so that check sees only this launch's events.
		lock (Adjust.Tracked) Adjust.Tracked.Clear();
		using (TestGame game = new TestGame())
		{
			// 00_Logo: the logos, then the server's notice in the news popup
			Assert.True(game.WaitFor(() => game.Host.Find(OK) != null, 20), "no notice");
			// The notice appears while the logo scene is still loaded, before the title.
			Assert.Equal("00_Logo", game.Host.SceneName());
			string dump = game.Host.Dump();
			Assert.Contains("Text \"お知らせ\"", dump);
			Assert.Contains("毎朝5時にストーリーチケットが回復します。", dump);
			Assert.Contains("\"今後は表示しない\"", dump);
			Assert.True(game.Host.Tap(OK));

			// 01_Title: its BGM; a tap registers the player and starts the prologue (a tap that cannot reach the server can be made again)
			Assert.True(game.WaitFor(() => game.Host.SceneName() == "01_Title" && Shows(game, "[playing bgm_009]")));
			// With the server unreachable, a tap given 3 seconds must not leave a "Connecting"
			// state behind, so the next tap with the server back can register.
			game.WhileServerDown(() => Assert.DoesNotContain("Connecting", game.Tap("01_Title/Next", 3)));
			Assert.True(game.Host.Tap("01_Title/Next"));
			game.Scene("04_Story");
			// Registration has to have created the server user, set the local registered flag to 1
			// and turned the push option on.
			string userId = Utiles.getUserID();
			Assert.NotNull(game.Server.Api.GetUser(userId));
			Assert.Equal(1, CHash.Get<int>(chash_key.USER_REGIST_FLAG));
			Assert.True(game.Server.Api.GetUser(userId).option.push_msg);

			// the prologue to its end, its result, then 13_Init's loading bar
			List<string> scenes = new List<string>();
			// Each poll records a scene the first time it appears and adds a marker "bar" once
			// when 13_Init shows its long loading bar. It taps Touch while in 04_Story so the
			// story moves on, and it stops at 20_SelectChara or after 90 seconds, reporting the
			// order seen.
			Assert.True(game.WaitFor(() =>
			{
				string scene = game.Host.SceneName();
				if (!scenes.Contains(scene)) scenes.Add(scene);
				if (scene == "13_Init" && game.Host.Find("LongLoadingBar") != null && !scenes.Contains("bar")) scenes.Add("bar");
				if (scene == "04_Story") game.Host.Tap("Touch");
				return scene == "20_SelectChara";
			}, 90), "no character select: " + string.Join(",", scenes));
			// "(none)" is what the host reports between scenes, so it is dropped before the order
			// is compared; "bar" can only follow 13_Init because it is added while that scene is
			// loaded.
			Assert.Equal(new[] { "04_Story", "04_StoryResult", "13_Init", "bar", "20_SelectChara" }, scenes.FindAll(s => s != "(none)"));
			// The prologue flag carries the tutorial state, so reaching character select must
			// leave it at CHARACTER_SELECT.
			Assert.Equal((int)TutorialManager.eTutorialState.CHARACTER_SELECT, CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG));

			// 20_SelectChara: the partner to the left (character 2), then the heroine's name
			Assert.True(game.WaitFor(() => Shows(game, "Character0 <img_chara_10101>")));
			// The extra second lets the carousel settle before the tap to the left that brings
			// character 2 to the front.
			game.Host.Wait(1);
			game.Tap("Left", 1.5f);
			Assert.True(game.Host.Tap("_decide_button"));
			Assert.True(game.WaitFor(() => Shows(game, "\"登録情報\"")));
			Assert.True(game.Host.Tap("さっそく恋をする"));
			// Deciding with both name fields still empty has to be refused with the name error
			// popup, not registered.
			Assert.True(game.WaitFor(() => Shows(game, "\"名前登録エラー\"")), "an empty name was taken");
			game.Tap("閉じる");
			Assert.True(game.Host.Tap("_decide_button"));
			Assert.True(game.WaitFor(() => Shows(game, "\"登録情報\"")));
			// The random-name button fills both input fields; each value has to appear among the
			// master name lists, read with null arguments.
			Assert.True(game.Host.Tap("Btn_RandamName"));
			string last = game.Host.Find("LastNameBase").GetComponent<UnityEngine.UI.InputField>().text;
			string first = game.Host.Find("FirstNameBase").GetComponent<UnityEngine.UI.InputField>().text;
			Assert.Contains(last, DataControllerBase.GetMasterLastName(null, null).ConvertAll(n => n.name));
			Assert.Contains(first, DataControllerBase.GetMasterFirstName(null, null).ConvertAll(n => n.name));
			Assert.True(game.Host.Tap("さっそく恋をする"));

			game.Scene("02_MyPage");
			GameServer.User user = game.Server.Api.GetUser(userId);
			Assert.Equal(2, user.main_character_id);
			Assert.Equal(1, user.tutorial_flag);
			Assert.Equal(last, user.last_name);
			Assert.Equal(first, user.first_name);
			// Naming the heroine advances the stored tutorial state from CHARACTER_SELECT to
			// SCENARIO.
			Assert.Equal((int)TutorialManager.eTutorialState.SCENARIO, CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG));
			Assert.True(game.WaitFor(() => game.Host.Find("Tutorial1_0(Clone)") != null), "no MyPage tutorial");

			// the funnel events, appli_start to tutorial_end, once each and in order before anything MyPage sends
			string[] funnel = { "y9093y", "ihg4ni", "edsym9", "ey1srw", "6s3ta6", "x6gb70", "3fmkvl", "73v87t", "m752cz", "kf3t4i", "2oizxp", "txrhrc" };
			List<string> tokens;
			lock (Adjust.Tracked) tokens = Adjust.Tracked.ConvertAll(e => e.eventToken);
			// Only the first min(count, 12) tokens are compared. With 15 tracked, events 13 to 15
			// (anything MyPage sends) are ignored; with 10 tracked, a 10-element prefix is
			// compared against 12 expected and the test fails.
			Assert.Equal(funnel, tokens.GetRange(0, Math.Min(tokens.Count, funnel.Length)));
		}
	}

	[Fact]
	public void SystemStartWritesDefaultOptionsUntilRegisteredThenAppliesTheStoredVolumes()
	{
		// A first launch rewrites the option defaults, and a registered player's stored volumes
		// are kept and applied to the sound.
		using (TestGame game = new TestGame())
		{
			game.ToTitle();
			Assert.Equal(1f, CHash.Get<float>(chash_key.OPTION_SE_VOLUME));
			// The lowered BGM volume is stored before a restart so the next launch can show
			// whether it is overwritten.
			CHash.Add(chash_key.OPTION_BGM_VOLUME, 0.5f);

			// not registered yet: still a first launch, the defaults are written again
			game.Restart();
			game.ToTitle();
			// USER_REGIST_FLAG is still unset, so system start wrote the 1.0 default back over the
			// stored 0.5.
			Assert.Equal(1f, CHash.Get<float>(chash_key.OPTION_BGM_VOLUME));

			// registered: the stored volumes stay and the sound follows them
			CHash.Add(chash_key.USER_REGIST_FLAG, 1);
			// Stored again because the previous launch reset it to 1.
			CHash.Add(chash_key.OPTION_BGM_VOLUME, 0.5f);
			game.Restart();
			game.ToTitle();
			Assert.True(game.WaitFor(() => game.Host.Dump().Contains("[playing bgm_009]")));
			// Two seconds give the sound manager time to apply the stored volume to the BGM source
			// before it is read.
			game.Host.Wait(2);
			Assert.Equal(0.5f, CHash.Get<float>(chash_key.OPTION_BGM_VOLUME));
			// The last argument compares to 3 decimal places.
			Assert.Equal(0.5f, game.Host.Find("SoundManager/BGM").GetComponent<UnityEngine.AudioSource>().volume, 3);
		}
	}

	[Fact]
	public void ReturningPlayerResendsUnsentPurchasesAndGoesStraightToMyPage()
	{
		using (TestGame game = new TestGame())
		{
			game.ToMyPage();
			string userId = Utiles.getUserID();
			// Taken before the pending order is planted so the credit can be measured against it.
			int paid = game.Server.Api.GetUser(userId).paid_ticket;
			// a paid order that the server never heard of
			CHash.Add(chash_key.PURCHASE_DATA, "[{\"store_id\":2,\"product_id\":\"com.example.ticket5\",\"order_id\":\"order-1\"}]");

			// The restart keeps CHash, so the planted purchase record is there for the title to
			// resend.
			game.Restart();
			game.ToTitle();
			game.WhileServerDown(() => Assert.DoesNotContain("Connecting", game.Tap("01_Title/Next", 3)));
			Assert.True(game.Host.Tap("01_Title/Next"));
			List<string> scenes = new List<string>();
			Assert.True(game.WaitFor(() =>
			{
				string scene = game.Host.SceneName();
				// Only real scene names are collected, so the expected order can be matched
				// exactly.
				if (!scenes.Contains(scene) && scene != "(none)") scenes.Add(scene);
				return scene == "02_MyPage";
			}, 60), "no MyPage: " + string.Join(",", scenes));
			// A returning player passes only through 13_Init: no story and no character select.
			Assert.Equal(new[] { "01_Title", "13_Init", "02_MyPage" }, scenes);
			// The resent order for that product credits the server user with 5 paid tickets.
			Assert.Equal(paid + 5, game.Server.Api.GetUser(userId).paid_ticket);
			// Once the server accepts it, the pending purchase key is removed so it is not sent
			// again.
			Assert.False(CHash.isExistKey(chash_key.PURCHASE_DATA));
		}
	}

	[Fact]
	public void ATutorialLeftAtTheCharacterSelectResumesThereOnTheNextLaunch()
	{
		using (TestGame game = new TestGame())
		{
			game.ToTitle();
			// Registers on the server, then sets the local flags as if the previous launch had
			// stopped at character select.
			game.Register();
			CHash.Add(chash_key.USER_REGIST_FLAG, 1);
			CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, (int)TutorialManager.eTutorialState.CHARACTER_SELECT);
			game.Restart();
			game.ToTitle();
			Assert.True(game.Host.Tap("01_Title/Next"));
			// The title leads through 13_Init straight to character select, without replaying the
			// prologue.
			game.Scene("13_Init");
			game.Scene("20_SelectChara");
			Assert.Equal((int)TutorialManager.eTutorialState.CHARACTER_SELECT, CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG));
		}
	}

	[Fact]
	public void InitDownloadsTheMastersAgainOnlyWhenTheirFlagIsNotSet()
	{
		using (TestGame game = new TestGame())
		{
			game.ToMyPage();
			DataStorage storage = DataStorage.instance;
			// A table holding only its header row makes the character master load empty, which
			// shows whether Init downloads it again.
			DataControllerBase.SaveMasterTable("m_character", "id,last_name,first_name\n");
			// The masters' download flag is already set by reaching MyPage, so this Init loads the
			// stored tables without fetching.
			storage.Init();
			Assert.True(game.WaitFor(() => storage.IsInit));
			Assert.Empty(DataControllerBase.GetMasterCharacter());

			// as after the M repair: the masters are fetched again before the tables load
			CHash.Add(chash_key.DL_MDB_FLAG, 0);
			storage.Init();
			Assert.True(game.WaitFor(() => storage.IsInit));
			Assert.Equal(3, DataControllerBase.GetMasterCharacter().Count);
			Assert.Equal(1, CHash.Get<int>(chash_key.DL_MDB_FLAG));
		}
	}

	[Fact]
	public void NoticesFollowPlatformDateAndPriorityAndATickedOneStaysHidden()
	{
		// The copied seed is edited freely and deleted in the finally block whatever happens.
		string seed = TestGame.CopySeed();
		try
		{
			JsonObject master = JsonNode.Parse(File.ReadAllText(Path.Combine(seed, "master.json"))).AsObject();
			JsonArray messages = new JsonArray();
			// A window open from before now to far ahead, shared by the messages meant to be
			// active.
			string open = "\"date_from\": \"2000-01-01 00:00:00\", \"date_to\": \"2099-12-31 23:59:59\"";
			// Expected: ids 1 and 5, in that order. Id 2 is for the other platform, id 3 has
			// ended, id 6 has not begun, and id 4 does not appear although its platform and window
			// match.
			foreach (string m in new[]
			{
				"{\"id\": 1, \"message\": \"一つ目\", \"platform\": 2, \"priority\": 99999, " + open + "}",
				"{\"id\": 2, \"message\": \"他の機種\", \"platform\": 1, \"priority\": 99999, " + open + "}",
				"{\"id\": 3, \"message\": \"終わった\", \"platform\": 2, \"priority\": 99999, \"date_from\": \"2000-01-01 00:00:00\", \"date_to\": \"2001-01-01 00:00:00\"}",
				"{\"id\": 4, \"message\": \"古い版だけ\", \"platform\": 2, \"priority\": 10000, " + open + "}",
				"{\"id\": 5, \"message\": \"二つ目\", \"platform\": 2, \"priority\": 10001, " + open + "}",
				"{\"id\": 6, \"message\": \"まだ先\", \"platform\": 2, \"priority\": 99999, \"date_from\": \"2098-01-01 00:00:00\", \"date_to\": \"2099-01-01 00:00:00\"}",
			})
				messages.Add(JsonNode.Parse(m));
			master["master"]["m_pop_messages"] = messages;
			File.WriteAllText(Path.Combine(seed, "master.json"), master.ToJsonString());

			using (TestGame game = new TestGame(seed: seed))
			{
				// shown one by one: the first is ticked "今後は表示しない"
				Assert.Equal(new[] { "一つ目", "二つ目" }, ShownNotices(game, "一つ目"));
				// The ticked ids are stored as a comma-terminated list, here only id 1.
				Assert.Equal("1,", CHash.Get<string>(chash_key.TITLE_POPUP));

				game.Restart();
				// After the restart the ticked notice stays hidden and only the other is shown.
				Assert.Equal(new[] { "二つ目" }, ShownNotices(game, null));

				// the server has no notices any more: the ticked ids are forgotten
				master["master"]["m_pop_messages"] = new JsonArray();
				File.WriteAllText(Path.Combine(seed, "master.json"), master.ToJsonString());
				// The old server is disposed so a new one can take the same port, keeping the
				// client's URL valid, and serve the emptied notice list.
				game.Server.Dispose();
				using (GameServer.Server.Start(Path.Combine(game.Folder, "server"), new Uri(game.Server.Url).Port, seed))
				{
					game.Restart();
					Assert.Empty(ShownNotices(game, null));
					// With no notices served, the stored list of ticked ids is removed altogether.
					Assert.False(CHash.isExistKey(chash_key.TITLE_POPUP));
				}
			}
		}
		finally
		{
			Directory.Delete(seed, true);
		}
	}

	/// <summary>The notices' texts up to the title, ticking the box of the one given.</summary>
	static List<string> ShownNotices(TestGame game, string tick)
	{
		// Each poll finishes once the title is reached. While the OK button is present it records
		// the notice text, ticks the box when the text equals the one given, and taps OK to move
		// to the next. Passing null ticks nothing.
		List<string> shown = new List<string>();
		Assert.True(game.WaitFor(() =>
		{
			if (game.Host.SceneName() == "01_Title") return true;
			if (game.Host.Find(OK) == null) return false;
			string text = game.Host.Find("_news_content(Clone)/_text0").GetComponent<UnityEngine.UI.Text>().text;
			shown.Add(text);
			if (text == tick) Assert.True(game.Host.Tap("_news_content(Clone)/_toggle"));
			game.Tap(OK);
			return false;
		}, 60), "no title");
		return shown;
	}

	[Fact]
	public void CheckModesAndDemoModeLeaveTheLogoForTheirScenes()
	{
		try
		{
			// Each entry pairs the scene expected after the logo with an option applied to the
			// host, or the static DemoMode, before the game starts.
			foreach (KeyValuePair<string, Action<Player.Host>> mode in new Dictionary<string, Action<Player.Host>>
			{
				{ "98_ScriptCheck", h => h.ScriptCheck = true },
				{ "97_StillTest", h => h.StillCheck = true },
				{ "13_Init", h => Utiles.DemoMode = true },
			})
				using (TestGame game = new TestGame(options: mode.Value))
				{
					// Waits until the logo and the empty "(none)" state are both gone, then checks
					// which scene took over.
					Assert.True(game.WaitFor(() => game.Host.SceneName() != "00_Logo" && game.Host.SceneName() != "(none)", 30));
					Assert.Equal(mode.Key, game.Host.SceneName());
					// These modes must leave the logo without showing the notice popup.
					Assert.Null(game.Host.Find(OK));
				}
		}
		finally
		{
			// DemoMode is static, so it is reset even on failure to keep it from leaking into
			// later tests.
			Utiles.DemoMode = false;
		}
	}
}
