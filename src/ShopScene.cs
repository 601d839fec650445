/*
 * Scene definition for the shop scene named "08_Shop". Entering it plays the menu BGM in
 * Wait_Action, automatic transition is turned off, and the remaining lifecycle hooks either do
 * nothing or yield once.
 */
using System.Collections;
using Core.Scene;
using Core.Base;
using Core.Sound;
/// <summary>
/// ショップ用シーンクラス
/// </summary>
public class ShopScene : SceneBase
{
	public override string mSceneName { get{ return "08_Shop";}}
	public override bool mAutomaticTransition { get { return false; } }
	public override IEnumerator Wait_Action()
	{
		MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU);
		// Unity treats a yielded integer like null, so the coroutine resumes on the next frame.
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
	public override IEnumerator StackIn_Action()
	{
		yield return 0;
	}
	public override float	GameMainSize_W		{get{return 0.01f;}}
	public override float	GameMainSize_H		{get{return 0.01f;}}
	
}
