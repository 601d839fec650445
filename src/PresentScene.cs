/*
 * Scene class for "14_Present", with automatic transition off, coroutine hooks that yield once and
 * end, and empty update hooks.
 */
using UnityEngine;
using System.Collections;


public class PresentScene : SceneBase 
{
	public override bool mAutomaticTransition {
		get {
			return false;
		}
	}

	public override string mSceneName
	{
		get
		{
			return "14_Present";
		}
	}

	/// <summary>
	/// Finishes one frame after it starts.
	/// </summary>
	public override IEnumerator Wait_Action()
	{
		yield return 0;
	}
	public override void UpdateStart_Action() { }

	public override void Update_Action() { }

	public override IEnumerator Removeing_Action()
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
