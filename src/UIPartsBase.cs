using Core.Base;

/// <summary>
/// UIPartsManager が読み込む UI パーツ（ヘッダー、フッター、プレイ情報など）の基底
/// </summary>
public class UIPartsBase : CachedMonoBehaviour
{
	/// <summary>
	/// UIPartsManager が置いた時のパーツの種類
	/// </summary>
	[System.NonSerialized]
	public UIPartsList.eUIParts Parts;

	/// <summary>
	/// 閉じるボタンから呼ばれ、このパーツを UIPartsManager で破棄する
	/// </summary>
	public void Close()
	{
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(Parts, true);
	}
}
