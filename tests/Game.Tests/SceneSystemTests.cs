/*
 * RecordingScene is a SceneBase that appends each lifecycle call to a static Log. Boot registers
 * its type as the prefab "Scene/99_Test", clears Log, resets Automatic and waits for the startup
 * scene change to settle. The tests then call SceneManager.ChangeScene and check, at set virtual
 * times, the order of Log entries, the black cover and the IsChange and IsUse flags. Because Log
 * and Automatic are static, each test starts with Boot.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Scene;
using Player;
using UnityEngine;
using Xunit;

/// <summary>A scene that writes each lifecycle call to Log; registered at 99_Test's path.</summary>
public class RecordingScene : SceneBase
{
	/// <summary>
	/// Shared by every RecordingScene instance and every test; only Boot empties it.
	/// </summary>
	public static readonly List<string> Log = new List<string>();
	/// <summary>
	/// Read through mAutomaticTransition; when false, the cover stays on after the change until
	/// EndScreenEffect is called, as the third test shows.
	/// </summary>
	public static bool Automatic = true;

	public override string mSceneName { get { return "99_Test"; } }
	public override bool mAutomaticTransition { get { return Automatic; } }
	public override float GameMainSize_W { get { return 0.01f; } }
	public override float GameMainSize_H { get { return 0.01f; } }

	public override IEnumerator Wait_Action()
	{
		Log.Add("Wait");
		// This one-second hold keeps IsChange true after "Wait" is logged, which the first test
		// checks.
		yield return new WaitForSeconds(1f);
		Log.Add("WaitEnd");
	}
	public override void UpdateStart_Action() { Log.Add("UpdateStart"); }
	/// <summary>
	/// Logs "Update" once per run of frames, so the log does not grow every frame; a new "Update"
	/// appears only after another entry such as "StackOut".
	/// </summary>
	public override void Update_Action() { if (Log[Log.Count - 1] != "Update") Log.Add("Update"); }
	public override IEnumerator Removeing_Action() { Log.Add("Removeing"); yield return 0; }
	public override IEnumerator StackIn_Action() { Log.Add("StackIn"); yield return 0; }
	public override IEnumerator StackOut_Action() { Log.Add("StackOut"); yield return 0; }
}

public class SceneSystemTests
{
	static Host Boot()
	{
		Host host = TestGame.Offline();
		// Must be registered before any change to _Test can instantiate the scene.
		Engine.Prefabs["Scene/99_Test"] = typeof(RecordingScene);
		RecordingScene.Log.Clear();
		RecordingScene.Automatic = true;
		// 起動シーンへの切り替えが終わるまで
		for (int i = 0; i < 30 && (SceneManager.instance.IsChange || ChangeSceneManager.instance.IsUse); i++) host.Wait(1f);
		return host;
	}

	static SceneManager Manager { get { return SceneManager.instance; } }
	static GameObject Black { get { return SceneManager.instance.SceneBlack; } }

	[Fact]
	public void ChangeSceneRunsTheLifecycleOfTheScenesItLeavesAndEnters()
	{
		Host host = Boot();
		Manager.ChangeScene(SceneList.eScene._Test, ChangeSceneManager.eChangeType.Fade);
		Assert.True(Manager.IsChange);
		host.Wait(0.3f);
		Assert.True(Black.activeSelf);
		// At 0.3 s the fade-out is still running and the new scene has not started, so nothing is
		// logged yet.
		Assert.Empty(RecordingScene.Log);   // still fading out
		host.Wait(0.5f);
		Assert.Equal(new[] { "Wait" }, RecordingScene.Log);
		Assert.True(Manager.IsChange);
		host.Wait(1.2f);
		// By 2.0 s the one-second Wait_Action has ended, followed by UpdateStart and the first
		// Update.
		Assert.Equal(new[] { "Wait", "WaitEnd", "UpdateStart", "Update" }, RecordingScene.Log);
		Assert.False(Manager.IsChange);
		Assert.Equal("99_Test\n", host.Execute("scene"));
		Assert.Contains("      99_Test\n", host.Dump());
		host.Wait(1f);
		Assert.False(Black.activeSelf);
		Assert.False(ChangeSceneManager.instance.IsUse);

		// 名前で切り替え: 去るシーンは Removeing_Action の後に消える
		Manager.ChangeScene("09_Gacha_Top", ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 7);
		host.Wait(1.5f);
		Assert.Equal("Removeing", RecordingScene.Log[RecordingScene.Log.Count - 1]);
		Assert.Equal("09_Gacha_Top\n", host.Execute("scene"));
		Assert.Equal(7, Manager.LastEventId);
		// PREV_SCENE holds the left scene's enum name, "_Test", not its scene name "99_Test".
		Assert.Equal("_Test", CHash.Get<string>(chash_key.PREV_SCENE));
		Assert.DoesNotContain("99_Test", host.Dump());
	}

	[Fact]
	public void StackedSceneIsKeptAndResumesWhenTheSceneAboveLeaves()
	{
		Host host = Boot();
		Manager.ChangeScene(SceneList.eScene._Test, ChangeSceneManager.eChangeType.DEFAULT);
		host.Wait(2f);
		Manager.ChangeScene(SceneList.eScene._MiniGame_Top, ChangeSceneManager.eChangeType.DEFAULT, SceneManager.ChangeType.CurrentStack);
		host.Wait(1f);
		Assert.Equal("10_MiniGame_Top\n", host.Execute("scene"));
		// CurrentStack keeps 99_Test under the mini game, and the scene below receives StackIn
		// instead of Removeing.
		Assert.Equal(new[] { "Wait", "WaitEnd", "UpdateStart", "Update", "StackIn" }, RecordingScene.Log);
		Assert.Contains("99_Test", host.Dump());

		// 積まれている同じシーンへの CurrentStack は上を外して戻る（処理開始はやり直さない）
		Manager.ChangeScene(SceneList.eScene._Test, ChangeSceneManager.eChangeType.DEFAULT, SceneManager.ChangeType.CurrentStack);
		host.Wait(1f);
		// Returning logs StackOut and then Update, with no second Wait or UpdateStart.
		Assert.Equal(new[] { "Wait", "WaitEnd", "UpdateStart", "Update", "StackIn", "StackOut", "Update" }, RecordingScene.Log);
		Assert.Equal("99_Test\n", host.Execute("scene"));
		Assert.DoesNotContain("10_MiniGame_Top", host.Dump());
	}

	[Fact]
	public void ScreenStaysCoveredUntilTheSceneEndsTheEffectWhenAskedToWait()
	{
		Host host = Boot();
		RecordingScene.Automatic = false;
		Manager.ChangeScene(SceneList.eScene._Test, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
		host.Wait(1f);
		Manager.ChangeScene(SceneList.eScene._Gacha_Top, ChangeSceneManager.eChangeType.Fade);   // ignored while changing
		Manager.EndScreenEffect();   // during the change: applied when it ends
		host.Wait(2.5f);
		Assert.Equal("99_Test\n", host.Execute("scene"));
		Assert.False(Black.activeSelf);

		// With Automatic false, the change ends after 5 s but the black cover and IsUse remain
		// until EndScreenEffect.
		Manager.ChangeScene(SceneList.eScene._Test, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
		host.Wait(5f);
		Assert.False(Manager.IsChange);
		Assert.True(Black.activeSelf);
		Assert.True(ChangeSceneManager.instance.IsUse);
		Manager.EndScreenEffect();
		host.Wait(1f);
		Assert.False(Black.activeSelf);
		Assert.False(ChangeSceneManager.instance.IsUse);

		// 進みのないロードは制限時間で覆いを外す（SetLongWaitMode なら長く待つ）
		Manager.ChangeScene(SceneList.eScene._Test, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
		host.Wait(1f);
		// Long-wait mode keeps the cover through 15 more seconds; it is removed only within the
		// next 20.
		ChangeSceneManager.instance.SetLongWaitMode();
		host.Wait(15f);
		Assert.True(Black.activeSelf);
		host.Wait(20f);
		Assert.False(Black.activeSelf);
	}
}
