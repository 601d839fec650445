using UnityEngine;
using System.Collections;
using UniRx;
/// <summary>
/// スチル閲覧！
/// </summary>
public class AlbumScene : SceneBase
{
	/// <summary>
	/// AlbumMain is assigned in the inspector.
	/// </summary>
	public AlbumMainManager AlbumMain;
	
	public override string mSceneName {
		get {
			return "06_Album";
		}
	}
	
	public override bool mAutomaticTransition
	{
		get
		{
			return false;
		}
	}

	public override IEnumerator Wait_Action()
	{
		Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.bgmPlay(BGMID.MENU, 1.0f, false, 0.8f, true);
		Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.SetLongWaitMode();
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
		// On removal, the asset bundle cache is cleared. Removal waits until the clearing
		// coroutine has finished on the main thread.
		yield return Observable.FromCoroutine(() => Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.ClearAllCacheAsCoroutine(), false).ObserveOnMainThread().StartAsCoroutine();
		yield return 0;
	}

	public override IEnumerator StackIn_Action()
	{
		yield return 0;
	}

	/// <summary>
	/// Gets the m main size_ w percent.
	/// </summary>
	/// <value>The m main size_ w percent.</value>
	public override float GameMainSize_W
	{
		get { return 0.01f; }
	}
	
	/// <summary>
	/// Gets the m main size_ h percent.
	/// </summary>
	/// <value>The m main size_ h percent.</value>
	public override float GameMainSize_H
	{
		get { return 0.01f; }
	}
}
