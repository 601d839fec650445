/*
 * Describes the item scene. Its name "07_Item" is the string that ItemListManager compares against
 * the current scene. It turns off automatic transition and starts the menu BGM in Wait_Action; the
 * other hooks do nothing.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// アイテムシーン
/// </summary>	
public class ItemScene : SceneBase
{
	/// <summary>
	/// シーン名
	/// </summary>	
	public override string mSceneName
	{
		get
		{
			return "07_Item";
		}
	}
	public override bool  mAutomaticTransition
	{
		get	
		{ 
			return false; 
		}
	}
    public override IEnumerator Wait_Action()
    {
		Core.Base.MonoSingleton <Core.Sound.SoundManager>.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f);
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
    /// <summary>
    /// The main size is reported as 0.01 in both width and height.
    /// </summary>
    public override float GameMainSize_W
    {
        get	{   return 0.01f; }
    }
	
    public override float GameMainSize_H
    {
        get	{   return 0.01f; }
    }

}
