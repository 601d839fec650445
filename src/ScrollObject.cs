/*
 * A popup content that parents items under "Scroll/Content" and reports their total height through
 * ContentHeight.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 縦に並べた部品をスクロールするポップアップの中身。部品は "Scroll/Content" に並ぶ
/// </summary>
public class ScrollObject : PopupContentBase
{
	private RectTransform m_Content;

	private RectTransform content
	{
		get
		{
			if (m_Content == null)
			{
				// The content is looked up once and reused.
				m_Content = cachedTransform.FindChild("Scroll/Content").GetComponent<RectTransform>();
			}
			return m_Content;
		}
	}

	/// <summary>
	/// 並べた部品の高さと間隔の合計
	/// </summary>
	public override float ContentHeight
	{
		get
		{
			VerticalLayoutGroup layout = content.GetComponent<VerticalLayoutGroup>();
			float height = layout.padding.vertical;
			int count = 0;
			for (int i = 0; i < content.childCount; i++)
			{
				RectTransform child = content.GetChild(i) as RectTransform;
				if (!child.gameObject.activeSelf)
				{
					continue;
				}
				LayoutElement element = child.GetComponent<LayoutElement>();
				// A positive LayoutElement minHeight is used in place of the child's own height.
				height += (element != null && element.minHeight > 0f) ? element.minHeight : child.sizeDelta.y;
				count++;
			}
			// With vertical padding 20, three active 75-high children and spacing 5, the result is
			// 20 + 225 + 10 = 255; inactive children add neither height nor spacing.
			return count > 1 ? height + layout.spacing * (count - 1) : height;
		}
	}

	/// <summary>
	/// 部品を末尾に追加する
	/// </summary>
	public void AddObject(GameObject obj)
	{
		obj.transform.SetParent(content, false);
	}
}
