/// <summary>
/// 既定の通信表示。C* の API クラスに表示の指定がないときに使われる
/// </summary>
public class UINetworkPopup : NetworkTemplate
{
	public override void OnNetworkConnectionStart()
	{
	}

	public override void OnNetworkConnectionEnd()
	{
	}

	public override void ChangeProgress(float percent)
	{
	}
}
