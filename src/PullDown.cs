/*
 * A drop-down built on a Button. A click toggles the child List, and SetContent rebuilds one
 * Text-and-Button child per option there. Each child selects its option, writes the name to the
 * child Label and closes the list.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

/// <summary>
/// プルダウン。押すと子 "List" に選択肢のボタンが開き、選ぶと閉じて子 "Label" に選んだ名前が出る
/// </summary>
public class PullDown : CachedMonoBehaviour
{
	/// <summary>
	/// 選択肢（表示名と値）
	/// </summary>
	public class PullDownContent
	{
		public string Name;
		public string Value;

		public PullDownContent(string name, string value)
		{
			Name = name;
			Value = value;
		}
	}

	/// <summary>
	/// Starts empty so SelectContent returns null before SetContent is called.
	/// </summary>
	private PullDownContent[] m_Contents = new PullDownContent[0];
	private int m_SelectIndex;

	/// <summary>
	/// 選んでいる選択肢の番号
	/// </summary>
	public int selectIndex
	{
		get { return m_SelectIndex; }
	}

	/// <summary>
	/// 選んでいる選択肢（選択肢がなければ null）
	/// </summary>
	public PullDownContent SelectContent
	{
		get { return m_Contents.Length > 0 ? m_Contents[m_SelectIndex] : null; }
	}

	private Transform List
	{
		// Looked up on every access, so the List and Label children must keep exactly these names
		// as direct children.
		get { return cachedTransform.FindChild("List"); }
	}

	private void Awake()
	{
		GetComponent<Button>().onClick.AddListener(() =>
		{
			List.gameObject.SetActive(!List.gameObject.activeSelf);
		});
	}

	/// <summary>
	/// 選択肢を入れ替え、先頭を選ぶ
	/// </summary>
	public void SetContent(PullDownContent[] contents)
	{
		m_Contents = contents;
		Transform list = List;
		for (int i = list.childCount - 1; i >= 0; i--)
		{
			// Destroyed immediately, from the last child down, so old items are gone before the
			// new ones are added.
			DestroyImmediate(list.GetChild(i).gameObject);
		}
		for (int i = 0; i < contents.Length; i++)
		{
			GameObject item = new GameObject(contents[i].Name, typeof(RectTransform), typeof(Text), typeof(Button));
			item.transform.SetParent(list, false);
			item.GetComponent<Text>().text = contents[i].Name;
			// A per-iteration copy, so each listener selects its own option rather than the final
			// loop value.
			int index = i;
			item.GetComponent<Button>().onClick.AddListener(() =>
			{
				Select(index);
				List.gameObject.SetActive(false);
			});
		}
		list.gameObject.SetActive(false);
		Select(0);
	}

	private void Select(int index)
	{
		m_SelectIndex = index;
		cachedTransform.FindChild("Label").GetComponent<Text>().text = m_Contents.Length > 0 ? m_Contents[index].Name : string.Empty;
	}
}
