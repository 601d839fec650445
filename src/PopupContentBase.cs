using UnityEngine;
using Core.Base;

/// <summary>
/// ポップアップの中身の基底。UIPopupWindow の ContentRoot に置かれ、高さと閉じた時の戻り値を返す
/// </summary>
public class PopupContentBase : CachedMonoBehaviour
{
	/// <summary>
	/// 中身の高さ。ウィンドウはこの高さ（上限あり）に合わせて広がる。既定は自分の RectTransform の高さ
	/// </summary>
	public virtual float ContentHeight
	{
		get { return cachedRectTransform.sizeDelta.y; }
	}

	/// <summary>
	/// ウィンドウが閉じ終わった時に呼ばれ、戻り値が閉じた時のコールバックに渡される
	/// </summary>
	public virtual object OnClose()
	{
		return null;
	}
}
