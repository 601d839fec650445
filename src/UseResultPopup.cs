/*
 * Builds an item-use result popup body at runtime, adding one horizontal row per AddDetail call
 * with a left-aligned label and a right-aligned value under the Detail child. ContentHeight is the
 * row count times 50 plus a 40 margin, so three rows give 190 without measuring the rows.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム使用結果ポップアップの中身。項目と値の行を子 "Detail" に縦に並べる
/// </summary>
public class UseResultPopup : PopupContentBase
{
	/// <summary>
	/// 1行の高さ
	/// </summary>
	private const float ROW_HEIGHT = 50f;

	/// <summary>
	/// 行の下の余白
	/// </summary>
	private const float MARGIN = 40f;

	private int m_RowNum;

	public override float ContentHeight
	{
		get { return m_RowNum * ROW_HEIGHT + MARGIN; }
	}

	/// <summary>
	/// 「項目　値」の行を足す
	/// </summary>
	public void AddDetail(string label, string value)
	{
		GameObject row = new GameObject(label, typeof(RectTransform), typeof(HorizontalLayoutGroup));
		row.transform.SetParent(cachedTransform.FindChild("Detail"), false);
		row.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, ROW_HEIGHT);
		AddText(row.transform, "Name", label, TextAnchor.MiddleLeft);
		AddText(row.transform, "Value", value, TextAnchor.MiddleRight);
		m_RowNum++;
	}

	private static void AddText(Transform parent, string name, string value, TextAnchor anchor)
	{
		GameObject obj = new GameObject(name, typeof(RectTransform), typeof(Text));
		obj.transform.SetParent(parent, false);
		Text text = obj.GetComponent<Text>();
		text.text = value;
		text.alignment = anchor;
	}
}
