/*
 * Scene named "17_SwitchChara" that returns false for mAutomaticTransition and leaves all its
 * hooks empty or yielding once; unlike the other scenes here it also overrides StackOut_Action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// キャラ切り替えシーンの管理クラス
/// </summary>
public class SwitchCharaScene : SceneBase
{
	/// <summary>
	/// 自動遷移無視フラグ
	/// </summary>
	override public bool mAutomaticTransition {
		get{ return false; }
	}

	/// <summary>シーン名 </summary>
	override public string mSceneName { get { return "17_SwitchChara"; } }

	/// <summary>開始時の演出 </summary>
	public override IEnumerator Wait_Action()
	{
		yield return 0;
	}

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


	public override IEnumerator StackOut_Action()
	{
		yield return 0;
	}

	/// <summary>終了時の演出で破棄しないオブジェクトの演出</summary>
	public override IEnumerator StackIn_Action()
	{
		yield return 0;
	}
	
	
	/// <summary>
	/// Width and height both report 0.01, matching the other empty scenes in this code.
	/// </summary>
	public override float GameMainSize_W
	{
		get { return 0.01f; }
	}
	
	public override float GameMainSize_H
	{
		get { return 0.01f; }
	}
}
