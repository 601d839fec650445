/*
 * Scene named "19_OpeningMovie" that, as soon as UpdateStart_Action runs, sets a movie flag and
 * asks SceneManager to move to the title scene with a fade; its other hooks are empty or yield
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Core.Base;
using Core.Scene;

/// <summary>
/// オープニングムービーシーンの管理クラス
/// </summary>
public class OpeningMovieScene : SceneBase
{
	/// <summary>シーン名 </summary>
	override public string mSceneName { get { return "19_OpeningMovie"; } }

	/// <summary>開始時の演出 </summary>
	public override IEnumerator Wait_Action()
	{
		yield return 0;
	}

	override public void UpdateStart_Action()
	{
		StartCoroutine(StartAction());
	}

	override public void Update_Action(){
	}

	/// <summary>終了時の演出 </summary>
	public override IEnumerator Removeing_Action()
	{
		yield return 0;
	}

	/// <summary>終了時の演出で破棄しないオブジェクトの演出</summary>
	public override IEnumerator StackIn_Action()
	{
		yield return 0;
	}

	IEnumerator StartAction()
	{
        CHash.Add(chash_key.MOVIE_PLAY_FLAG, 1); // この関数に来た場合は速度が通常のムービーを再生

        // The flag is stored first, so it is in place before the scene change is requested; the
        // call also passes ALLDestory and the fixed values true and 0.
        CachedMonoSingleton<SceneManager>.instance.ChangeScene(
			SceneList.eScene._Title,
			ChangeSceneManager.eChangeType.Fade,
			SceneManager.ChangeType.ALLDestory,
			true,
			0);

		yield return 0;
	}

	public override float GameMainSize_W
	{
		get { return 0.01f; }
	}
	
	public override float GameMainSize_H
	{
		get { return 0.01f; }
	}
}
