/*
 * Scrolls a Text leftward at Speed units per second. Once the text has fully left the frame, it
 * starts again from the parent's right edge.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文章を右から左へ流し続けるテキスト（フッターのメッセージ）。流れ切ったら右端から出直す
/// </summary>
public class LoopTextMover : MonoBehaviour
{
	/// <summary>
	/// 1秒に流れる距離
	/// </summary>
	public float Speed = 100f;

	private RectTransform m_Rect;
	private Text m_Text;

	private void Awake()
	{
		m_Rect = GetComponent<RectTransform>();
		m_Text = GetComponent<Text>();
	}

	/// <summary>
	/// 流す文章を変えて、右端から流し直す
	/// </summary>
	public void SetText(string text)
	{
		m_Text.text = text;
		m_Rect.anchoredPosition = new Vector2(StartX(), m_Rect.anchoredPosition.y);
	}

	private void Update()
	{
		// The step is scaled by frame time, so at Speed 100 a 0.02 s frame moves the text 2 units
		// left.
		float x = m_Rect.anchoredPosition.x - Speed * Time.deltaTime;
		// 文章の終わりが左端を越えたら右端へ戻す
		if (x < -m_Text.preferredWidth)
		{
			x = StartX();
		}
		m_Rect.anchoredPosition = new Vector2(x, m_Rect.anchoredPosition.y);
	}

	/// <summary>
	/// 表示枠（親）の右端
	/// </summary>
	private float StartX()
	{
		RectTransform frame = m_Rect.parent as RectTransform;
		// Without a RectTransform parent, the restart position falls back to 0.
		return frame != null ? frame.sizeDelta.x : 0f;
	}
}
