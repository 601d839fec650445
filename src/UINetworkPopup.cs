/*
 * Turns the SceneAccessoryManager connecting indicator on when a network connection starts and off
 * when it ends.
 */
using Core.Base;
using Core.Scene;

/// <summary>
/// 既定の通信表示。C* の API クラスに表示の指定がないときに使われ、通信中表示を出す
/// </summary>
public class UINetworkPopup : NetworkTemplate
{
	public override void OnNetworkConnectionStart()
	{
		CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
	}

	public override void OnNetworkConnectionEnd()
	{
		CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
	}

	public override void ChangeProgress(float percent)
	{
	}
}
