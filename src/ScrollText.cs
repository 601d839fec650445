using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スクロールするテキストだけのポップアップの中身。文章は "Scroll/Content/Text" に入る
/// </summary>
public class ScrollText : PopupContentBase
{
	/// <summary>
	/// 文章の上下の余白
	/// </summary>
	private const float MARGIN = 40f;

	private Text m_Text;

	private Text text
	{
		get
		{
			if (m_Text == null)
			{
				m_Text = cachedTransform.FindChild("Scroll/Content/Text").GetComponent<Text>();
			}
			return m_Text;
		}
	}

	/// <summary>
	/// 文章の高さに余白を足したもの
	/// </summary>
	public override float ContentHeight
	{
		get { return text.preferredHeight + MARGIN; }
	}

	/// <summary>
	/// 文章を設定する。文字列の "\n" は改行に置き換える
	/// </summary>
	public void SetText(string message)
	{
		text.text = message.Replace("\\n", "\n");
	}

	public void SetFontSize(int size)
	{
		text.fontSize = size;
	}

	/// <summary>
	/// 行の間隔
	/// </summary>
	public void SetSpacing(float spacing)
	{
		text.lineSpacing = spacing;
	}

	public void SetTextAnchor(TextAnchor anchor)
	{
		text.alignment = anchor;
	}
}
