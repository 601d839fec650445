/*
 * Scene class for "20_SelectChara", with automatic transition off. Every coroutine hook, including
 * StackOut_Action, yields once and ends, and the update hooks are empty.
 */
using UnityEngine;
using System.Collections;

public class SelectCharaScene : SceneBase
{
	public override bool mAutomaticTransition {
		get {
			return false;
		}
	}

	public override string mSceneName { 
		get { 
			return "20_SelectChara"; 
		} 
	}


	public override IEnumerator Wait_Action()
	{
		yield return 0;
	}

	public override void UpdateStart_Action()
	{

	}

	public override void Update_Action()
	{

	}

	public override IEnumerator Removeing_Action()
	{
		yield return 0;
	}

	public override IEnumerator StackOut_Action()
	{
		yield return 0;
	}

	public override IEnumerator StackIn_Action()
	{
		yield return 0;
	}

	public override float GameMainSize_W
	{
		// 依存関係を考えないシーンは0を返す
		get { return 0.01f; }
	}

	public override float GameMainSize_H
	{
		// 依存関係を考えないシーンは0を返す
		get { return 0.01f; }
	}

}
