using System;
using System.Text.RegularExpressions;
using Core.Base;
using UnityEngine;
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
}
