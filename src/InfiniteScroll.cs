/*
 * Recycles a fixed pool of itemBase copies along one axis of the content, so a long list scrolls
 * with only InstantateItemCount objects. Start clones the pool and places items 0 to count-1. Each
 * Update works out from the content position which item number should be first, then rotates items
 * between the ends of the linked list until the first number matches. Every placement renames,
 * moves and refreshes the item through each IInfiniteScrollSetup on the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 項目を InstantateItemCount 個だけ作り、スクロールで後ろへ外れた項目を先の端へ回して使い回す。
/// スクロールする content に付け、同じオブジェクトの IInfiniteScrollSetup が項目の中身を作る。
/// 横は content を左へ、縦は上へ送ると先へ進む（DialRect と同じ向き）
/// </summary>
public class InfiniteScroll : UIBehaviour
{
	public enum Direction
	{
		Vertical,
		Horizontal,
	}

	/// <summary>
	/// 項目のひな形（非表示にして複製する）
	/// </summary>
	public RectTransform itemBase;

	[SerializeField]
	private int instantateItemCount = 5;

	public Direction direction = Direction.Horizontal;

	/// <summary>
	/// 1項目の幅（横）か高さ（縦）。0 以下ならひな形の大きさ
	/// </summary>
	public float itemScale = -1f;

	private readonly LinkedList<RectTransform> m_ItemList = new LinkedList<RectTransform>();

	/// <summary>
	/// 先頭の項目の番号
	/// </summary>
	private int m_FirstItemNo;

	private RectTransform m_Rect;

	public int InstantateItemCount
	{
		get { return instantateItemCount; }
	}

	public void setInstantateItemCount(int count)
	{
		instantateItemCount = count;
	}

	protected override void Start()
	{
		m_Rect = GetComponent<RectTransform>();
		if (itemScale <= 0f)
		{
			itemScale = direction == Direction.Horizontal ? itemBase.sizeDelta.x : itemBase.sizeDelta.y;
		}
		// The template is hidden and each clone is activated on its own.
		itemBase.gameObject.SetActive(false);

		IInfiniteScrollSetup[] setups = GetComponents<IInfiniteScrollSetup>();
		// 中身を作る側が途中で個数を変えてもよい
		for (int i = 0; i < instantateItemCount; i++)
		{
			RectTransform item = Instantiate(itemBase);
			item.SetParent(m_Rect, false);
			item.gameObject.SetActive(true);
			m_ItemList.AddLast(item);
			Place(item, i, setups);
		}
		foreach (IInfiniteScrollSetup setup in setups)
		{
			setup.OnPostSetupItems();
		}
	}

	private void Update()
	{
		if (m_ItemList.Count == 0 || itemScale <= 0f)
		{
			return;
		}
		// 見えている先頭の1つ手前から並ぶように、外れた項目を反対の端へ回す
		float scroll = direction == Direction.Horizontal ? -m_Rect.anchoredPosition.x : m_Rect.anchoredPosition.y;
		// Example: itemScale 100 with horizontal content at x = -250 gives scroll 250, and
		// floor(2.5) - 1 = 1, so item 1 becomes first, one item before the scroll position.
		int first = Mathf.FloorToInt(scroll / itemScale) - 1;
		IInfiniteScrollSetup[] setups = null;
		// A large jump can rotate several items in one frame; the setups are fetched only when
		// something actually moves.
		while (m_FirstItemNo != first)
		{
			if (setups == null)
			{
				setups = GetComponents<IInfiniteScrollSetup>();
			}
			if (m_FirstItemNo < first)
			{
				// Forward: the front item moves to the back as number first + count; with 5 items
				// and first 0 it becomes item 5.
				RectTransform item = m_ItemList.First.Value;
				m_ItemList.RemoveFirst();
				m_ItemList.AddLast(item);
				Place(item, m_FirstItemNo + m_ItemList.Count, setups);
				m_FirstItemNo++;
			}
			else
			{
				RectTransform item = m_ItemList.Last.Value;
				m_ItemList.RemoveLast();
				m_ItemList.AddFirst(item);
				// Decremented before placing, so the back item lands on the new first number.
				m_FirstItemNo--;
				Place(item, m_FirstItemNo, setups);
			}
		}
	}

	/// <summary>
	/// 項目を itemNo 番目の位置へ置き、中身を作らせる
	/// </summary>
	private void Place(RectTransform item, int itemNo, IInfiniteScrollSetup[] setups)
	{
		item.name = itemNo.ToString();
		// Items run right along positive x or down along negative y, the opposite of how content
		// is shifted, so they line up with the scroll position.
		item.anchoredPosition = direction == Direction.Horizontal ? new Vector2(itemNo * itemScale, 0f) : new Vector2(0f, -itemNo * itemScale);
		foreach (IInfiniteScrollSetup setup in setups)
		{
			setup.OnUpdateItem(itemNo, item.gameObject);
		}
	}
}
