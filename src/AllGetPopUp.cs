/*
 * Sizes a popup that lists obtained items and holds the list's parent transform. SetPopUpUI sets
 * the message text and turns on scrolling and the scroll bar once the item count reaches four. It
 * then works out Height, which is exposed as ContentHeight. List items are meant to sit under the
 * list RectTransform, returned by PARENTS_TRANSFORM.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllGetPopUp : PopupContentBase
{
    /// <summary>
    /// The popup height starts at m_min_size and stops at m_max_size; each item beyond the first adds m_size.
    /// </summary>
    const float m_max_size = 700;

	//全部取得できない時は1行空ける
    const float m_no_get_size = 100;
	const float m_min_size = 300;
    const float m_size = 160;
    const int m_show_scroll_num = 4;

    public Text          _message_text;

    public RectTransform _list_transform;    
    public GameObject _scroll_bar;
    public GameObject _scroll_view;

	public float h = 0;
	public float Height = 400;
	public override float ContentHeight { get { return Height; } }

	public Transform PARENTS_TRANSFORM
	{
        get
		{ 
			return this._list_transform;
		}
	}

	public void SetPopUpUI(string message,int num)
	{
		_message_text.text = message;

        bool show_scroll  = false;
        bool scroll_enable = false;
		if(num >= m_show_scroll_num)
		{
			show_scroll = true;
			scroll_enable = true;
        }

		_scroll_view.GetComponent<ScrollRect>().enabled = scroll_enable;
		_scroll_bar.gameObject.SetActive(show_scroll);

		this.Height = m_min_size;

		if (num <= 0)
		{
            //取れない時はサイズ差し替え
            this.Height = m_no_get_size;
		}
		else
		{
            // Example: num 3 gives 300 + 2 * 160 = 620, and num 4 gives 780, which the check below
            // clamps to 700.
            this.Height += (num - 1) * m_size;
        }

        if (this.Height >= m_max_size)
        {
            this.Height = m_max_size;
        }
	}
}
