/*
 * Scene for the minigame top screen. It gives its scene name and stops automatic transition. All
 * lifecycle hooks are empty, and each coroutine hook waits one frame and ends.
 */
using UnityEngine;
using System.Collections;

public class MiniGameTopScene : SceneBase
{
	public override bool mAutomaticTransition { get { return false; } }

	//　シーンネーム.
	public override string mSceneName { get { return "10_MiniGame_Top"; } }

	//　処理待ち
	public override IEnumerator Wait_Action()
	{
		yield return 0;
	}

	//　処理開始
	public override void UpdateStart_Action()
	{
	}

	//　処理中
	public override void Update_Action()
	{
	}

	//　削除
	public override IEnumerator Removeing_Action()
	{
		yield return 0;
	}

	//　変更開始
	public override IEnumerator StackOut_Action()
	{
		yield return 0;
	}

	//　変更開始
	public override IEnumerator StackIn_Action()
	{
		yield return 0;
	}

	//　大きさ調整用 (gameMainのサイズで調整が壊れるときの為の値)
	public override float GameMainSize_W { get { return 0.01f; } }
	/// <summary>
	/// Both size overrides return the same tiny 0.01 value.
	/// </summary>
	public override float GameMainSize_H { get { return 0.01f; } }
}
