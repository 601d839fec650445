/*
 * Scene named "93_APITest" with no behavior of its own: every coroutine hook yields once and
 * returns, the update hooks are empty, and it reports 0.01 for main width and height.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// APIテストシーンの管理クラス
/// </summary>
public class APITestScene : SceneBase
{
	/// <summary>シーン名 </summary>
	override public string mSceneName { get { return "93_APITest"; } }
	
	/// <summary>開始時の演出 </summary>
	public override IEnumerator Wait_Action()
	{

        yield return 0;
	}

	/// <summary>
	/// Starts nothing, unlike OpeningMovieScene, whose start hook begins the title hand-off.
	/// </summary>
	override public void UpdateStart_Action()
	{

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
	
	
	public override float GameMainSize_W
	{
		get { return 0.01f; }
	}
	
	public override float GameMainSize_H
	{
		get { return 0.01f; }
	}
}
