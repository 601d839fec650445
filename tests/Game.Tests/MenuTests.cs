using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scenes reached from MyPage (item list, present box, album, story-ticket shop, character
/// switch), support and help, and the title's other buttons, each driven with the Player's commands.
/// </summary>
public class MenuTests
{
	static int Count(string dump, string text) { return Regex.Matches(dump, Regex.Escape(text)).Count; }

	/// <summary>A registered player past the tutorial with partner 1, in the given menu scene.</summary>
	static TestGame ToScene(SceneList.eScene scene, Action<GameServer.User> setup = null)
	{
		TestGame game = new TestGame();
		game.Host.Wait(1f);
		game.Register();
		Assert.True(game.Answer<bool>((owner, cb) => new CCommon().DownloadResourceMaster(owner, (ok, message) => cb(ok))));
		Assert.True(game.Answer<bool>((owner, cb) => new CCharacter().setMainCharacter(owner, 1, cb)));
		CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, 4);
		if (setup != null) setup(game.Server.Api.GetUser(Utiles.getUserID()));
		Assert.True(game.Answer<bool>((owner, cb) => new CCommon().downloadUserProfile(owner, cb)));
		SceneManager.instance.ChangeScene(scene, Core.Scene.ChangeSceneManager.eChangeType.Fade);
		string name = System.IO.Path.GetFileName(SceneList.GetScenePath(scene));
		Assert.True(game.WaitFor(() => game.Host.SceneName() == name), "never reached " + name);
		game.Host.Wait(2f);
		return game;
	}

	[Fact]
	public void ItemListShowsTheTicketRowAndUsingTicketsThroughTheDialRecoversStoryVitality()
	{
		using (TestGame game = ToScene(SceneList.eScene._Item, u => { u.items[1] = 2; u.story_vitality = 2; u.story_vitality_update = DateTimeOffset.Now.ToUnixTimeSeconds(); }))
		{
			string dump = game.Host.Dump();
			Assert.Contains("Txt_ItemName \"ラブ度アップ\"\n                HaveNumBase\n                  HaveNum \"2\"", dump);
			Assert.Contains("Txt_ItemName \"ストーリーチケット\"\n                HaveNumBase\n                  HaveNum \"3\"", dump);

			// the ticket row is last (ids ascending); the dial offers 1 to 5 - 2 vitality = 3
			Assert.Equal("", game.Host.Execute("tap ItemListPrefab(Clone)/Btn_Use"));
			game.Host.Wait(1f);
			dump = game.Host.Dump();
			Assert.Contains("Text \"アイテム使用確認\"", dump);
			Assert.Contains("Txt_Dial(Clone) \"3\"", dump);
			Assert.DoesNotContain("Txt_Dial(Clone) \"4\"", dump);
			Assert.Equal("", game.Host.Execute("tap CommonWindow(Clone)/Button/Button/使用する"));
			game.Host.Wait(1f);
			GameServer.User user = game.Server.Api.GetUser(Utiles.getUserID());
			Assert.Equal(2, user.free_ticket);
			Assert.Equal(3, user.story_vitality);
			dump = game.Host.Dump();
			Assert.Contains("Text \"アイテム使用結果\"", dump);
			Assert.Contains("_num \"3→2枚\"", dump);
			Assert.Contains("HaveNum \"2\"", dump);

			Assert.Equal("", game.Host.Execute("tap CommonWindow(Clone)/Button/Button/閉じる"));
			game.Host.Wait(1f);
			Assert.DoesNotContain("CommonWindow(Clone)", game.Host.Dump());
			Assert.Equal("", game.Host.Execute("tap ScrollBase/Btn_Back"));
			Assert.True(game.WaitFor(() => game.Host.SceneName() == "02_MyPage"));
		}
	}

	[Fact]
	public void AnEmptyItemListSaysSo()
	{
		using (TestGame game = ToScene(SceneList.eScene._Item, u => u.free_ticket = 0))
			Assert.Contains("NoItemBase\n            Text \"所持している\\nアイテムはありません。\"", game.Host.Dump());
	}
}
