/*
 * Popup content that reports a finished purchase. SetResult writes the item name, the before and
 * after counts and a completion message into child Text components, and ContentHeight gives the
 * popup base class the height of content_rect.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ストーリーチケット購入ウィンドウ
/// </summary>
public class ShopJewelTicketUI : PopupContentBase
{
	string Have = "所持";
    string Mess = "の購入が完了しました。";
    string Arrow = "→";
	public UnityEngine.RectTransform content_rect;

	/// <summary>
	/// sizeDelta.y equals the rect's real height only when its top and bottom anchors coincide.
	/// </summary>
	public override float ContentHeight{ get { return content_rect.sizeDelta.y; } }
	/// <summary>
	/// 購入後のアイテムの情報をセットする
	/// </summary>
	/// <param name="ItemName">アイテム名</param>
	/// <param name="ValueBefore">購入前の所持数</param>
	/// <param name="ValueAfter">購入後の所持数</param>
	public void SetResult(string ItemName ,int ValueBefore, int ValueAfter){
		cachedTransform.FindChild ("Content/GameObject/TxtItem").GetComponent<Text> ().text = Have + ItemName;
		// The counts are joined by Arrow, so ValueBefore 3 and ValueAfter 8 display as "3→8".
		cachedTransform.FindChild ("Content/GameObject/TxtCount").GetComponent<Text> ().text = ValueBefore+Arrow+ValueAfter;
		cachedTransform.FindChild ("Content/TxtMessage").GetComponent<Text> ().text = ItemName+Mess;
	}

}
