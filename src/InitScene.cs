/*
 * Runs app startup as a small state machine. UpdateStart_Action sets Wait and starts system
 * initialization, and its callback moves the state to SceneWait. Update_Action then starts
 * DataStorage loading, the loading bar and the menu BGM, and polls progress while in Initing. When
 * loading is done, the saved prologue flag decides the next step: continue or start a tutorial, or
 * go to My Page. Screen sleep stays off until the scene is removed.
 */
using UnityEngine;
using System.Collections;
using Core.Base;
using Core.Sound;

public class InitScene : SceneBase {

	public override string mSceneName { get { return "13_Init"; } }

	/// <summary>
	/// Init用の簡単な状態遷移
	/// </summary>
	private enum eState
	{
		Wait,
		SceneWait,
		Initing,
		End,
	}
	/// <summary>
	/// Only the init callback and Update_Action change this, and End is final because no branch
	/// leaves it.
	/// </summary>
	private eState state;

	/// <summary>
	/// 待ち
	/// </summary>
	/// <returns></returns>
	public override IEnumerator Wait_Action()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		yield return 0;
	}

	/// <summary>
	/// 冒頭の処理
	/// </summary>
	public override void UpdateStart_Action()
	{
		this.state = eState.Wait;

		AppManager.instance.SystemInitialize (() => {
			this.state = eState.SceneWait;
		});
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public override void Update_Action()
	{
		// Scene変更中の場合は処理なし
		if ( CachedMonoSingleton<SceneManager>.instance.IsChange == true )
		{
			return;
		}

		// Scene変更中の場合は処理なし
		if ( Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.IsUse )
		{
			return;
		}

		switch (state)
		{
		// Stays here until SystemInitialize calls back, and nothing is polled in the meantime.
		case eState.Wait:
			break;
		case eState.SceneWait:
			CachedMonoSingleton<DataStorage>.instance.Init ();
			CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowLongLoadingBar ();	//ローディング開始

			// Starts the menu BGM only if no clip is already playing, so a tune still running is
			// not restarted.
			if (!MonoSingleton<SoundManager>.instance.bgmIsPlayClip ())
			{
				MonoSingleton<SoundManager>.instance.bgmPlay (BGMID.MENU, 1f, false, 0.8f, true);
			}

			this.state = eState.Initing;
			break;
		case eState.Initing:
			CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.SetLongLoadingBarPar (CachedMonoSingleton<DataStorage>.instance.InitPar);
			if ( CachedMonoSingleton<DataStorage>.instance.IsInit == true )
			{
				this.state = eState.End;
				// Forces the bar to full before hiding it, in case the last polled ratio was below
				// 1.
				CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.SetLongLoadingBarPar (1.0f);
				CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideLongLoadingBar ();	//ローディング終わり
				// If no prologue flag is saved, the state still becomes End but no scene change is
				// started here.
				if (CHash.isExistKey (chash_key.PROLOGUE_CLEAR_FLAG)) {
					int ClearFlag = CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG);
					if (ClearFlag == (int)TutorialManager.TutorialType.TUTORIALTYPE_PROLOGUE)
					{
						MonoSingleton<TutorialManager>.instance.NextTutorial ();
					} 
					else if(ClearFlag != (int)TutorialManager.TutorialType.TUTORIALTYPE_FINISH_TUTORIAL)
					{
						MonoSingleton<TutorialManager>.instance.StartTutorial (ClearFlag);
					}
					else
					{
						// A saved popup flag of 1 also turns on the vocal BGM, and both branches
						// change to My Page with the same fade.
						if (CHash.isExistKey (chash_key.TUTORIAL_POPUP_FLAG) &&
							CHash.Get<int>(chash_key.TUTORIAL_POPUP_FLAG) == 1) 
						{
							TitleScene.EnableVocalBGM (true);
							StartMyPage ();
						} else {
							CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
						}
					}
				}
			}
			break;
		case eState.End:
			Debug.Log ("end");
			break;
		}
	}

	public static void StartMyPage()
	{
		CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
	}

	/// <summary>
	/// 削除するときの処理
	/// </summary>
	public override IEnumerator Removeing_Action()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		yield return 0;
	}

	// 大きさ調整用
	public override float GameMainSize_W { get { return 0.01f; } }
	public override float GameMainSize_H { get { return 0.01f; } }
}
