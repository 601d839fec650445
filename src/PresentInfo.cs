/*
 * Fills a popup entry for a present or a message and reports its height through ContentHeight.
 * SetPresentItem counts the message's wrapped lines, which also decides scrolling, then writes the
 * texts and picks the icon or no-icon layout. Height is that layout's minimum plus 30 per counted
 * line.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Scene;

public class PresentInfo : PopupContentBase
{

	/// <summary>
	/// Indexes the per-layout tables, and NUM sizes them.
	/// </summary>
	private enum ICON_STATE
	{
		IS_ICON,
		NO_ICON,
		NUM,
	}

	/// <summary>
	/// Indexes _pop_up_text, so the inspector array must follow this order.
	/// </summary>
	private enum TEXT
	{
		NAME,
		DATE_TITLE,
		DATE,
		STATUS,
		MESSAGE,
		PRESENT_NAME,
		NUM
	}

	/// <summary>
	/// Characters per wrapped line and the cap on counted lines, both used by CheckTextNum.
	/// </summary>
	private const int m_max_line_text_num = 22;
	private const int m_max_line_num = 10;
	private const float m_line_height = 30;


	public GameObject _layout;
	public GameObject _scroll_bar;
	public ScrollRect _scroll_rect;

	public Text[] _pop_up_text;
	public Image _line_image;
	public Image _icon_image;

	private readonly Vector3[] m_name_position = new Vector3[(int)ICON_STATE.NUM]
	{
		new Vector3( 78, 260, 0 ),//アイコンPresent
		new Vector3(0, 245, 0),//アイコンメッセージ
	};

	private readonly Vector2[] m_name_size = new Vector2[(int)ICON_STATE.NUM]
	{
		new Vector2( 260, 60 ),//アイコンPresent
		new Vector2( 330, 60 ),//アイコンメッセージ
	};

	private readonly Vector2[] m_date_text_position = new Vector2[(int)ICON_STATE.NUM]
	{
		new Vector2( 0, 165 ),//アイコン通常
		new Vector2( -105, 200 ),//アイコンなし
	};

	private readonly Vector2[] m_line_position = new Vector2[(int)ICON_STATE.NUM]
	{
		new Vector2( 0, 116 ),//アイコン通常
		new Vector2( 0, 165 ),//アイコンなし
	};

	private readonly float[] m_min_height = new float[(int)ICON_STATE.NUM]
	{
		220,
		170,
	};


	public float Height = 200;

	public override float ContentHeight
	{
		get
		{
			return Height;
		}
	}

	private int m_Line;
	private bool m_Icon;
	public void SetPresentItem( string name, string content_text, bool icon, string date, string status, string present_name )
	{
		// Must run before Height is computed, since it sets m_Line.
		CheckTextNum( content_text );

		_pop_up_text[(int)TEXT.PRESENT_NAME].gameObject.SetActive( true );

		_pop_up_text[(int)TEXT.NAME].text = name;
		_pop_up_text[(int)TEXT.DATE].text = date;
		_pop_up_text[(int)TEXT.STATUS].text = status;
		_pop_up_text[(int)TEXT.MESSAGE].text = content_text;
		_pop_up_text[(int)TEXT.PRESENT_NAME].text = present_name;

		float height = 0;

		m_Icon = icon;
		if (m_Icon)
		{
			ChangeIcon();
			height = m_min_height[(int)ICON_STATE.IS_ICON];
		}
		else
		{
			// Without an icon the date and its title get red rich-text tags. ChangeNoIcon keeps
			// the title, while ChangeIcon resets it to plain text.
			_pop_up_text[(int)TEXT.DATE].text = string.Format( "<color=#ff0000>{0}</color>", date );
			_pop_up_text[ (int)TEXT.DATE_TITLE ].text = string.Format("<color=#ff0000>{0}</color>", "受取日時");
			ChangeNoIcon();
			height = m_min_height[(int)ICON_STATE.NO_ICON];
		}

		// A message with one 50-character line counts 3 lines, so with an icon the height is 220 +
		// 3 × 30 = 310.
		Height = height + m_line_height * m_Line;
	}

	void ChangeIcon()
	{
		if (_icon_image != null)
		{
			_icon_image.gameObject.SetActive(true);
		}

		_pop_up_text[(int)TEXT.NAME].rectTransform.localPosition = m_name_position[(int)ICON_STATE.IS_ICON];
		_pop_up_text[(int)TEXT.NAME].rectTransform.sizeDelta = m_name_size[(int)ICON_STATE.IS_ICON];
		_pop_up_text[(int)TEXT.DATE_TITLE].rectTransform.localPosition = m_date_text_position[(int)ICON_STATE.IS_ICON];
		_line_image.rectTransform.localPosition = m_line_position[(int)ICON_STATE.IS_ICON];
		_pop_up_text[(int)TEXT.STATUS].enabled = true;
		_pop_up_text[ (int)TEXT.DATE_TITLE ].text = "受取日時";
	}

	void ChangeNoIcon()
	{
		if (_icon_image != null)
		{
			_icon_image.gameObject.SetActive(false);
		}

		if (_pop_up_text[(int)TEXT.PRESENT_NAME] != null)
		{
			_pop_up_text[(int)TEXT.PRESENT_NAME].gameObject.SetActive(false);
		}

		_pop_up_text[(int)TEXT.NAME].rectTransform.localPosition = m_name_position[(int)ICON_STATE.NO_ICON];
		_pop_up_text[(int)TEXT.NAME].rectTransform.sizeDelta = m_name_size[(int)ICON_STATE.NO_ICON];
		_pop_up_text[(int)TEXT.DATE_TITLE].rectTransform.localPosition = m_date_text_position[(int)ICON_STATE.NO_ICON];
		_line_image.rectTransform.localPosition = m_line_position[(int)ICON_STATE.NO_ICON];
		_pop_up_text[(int)TEXT.STATUS].enabled = false;
	}

	/// <summary>
	/// Splits on newlines and counts each segment as its length divided by 22, rounded up. A
	/// segment of 22 characters or fewer, including an empty one, counts once. An empty message
	/// gives 0 lines and leaves the scroll controls untouched.
	/// </summary>
	void CheckTextNum( string message )
	{
		m_Line = 0;

		if ( message.Length <= 0 )
		{
			return;
		}

		// スクロールバーとスクロールの取得
		_scroll_rect.enabled = true;
		_scroll_bar.gameObject.SetActive( true );

		// スクロールバーの値の初期化
		_scroll_bar.GetComponent<Scrollbar> ().value = 1;

		char[] delimiter = {'\n'};
		string[] word_list = message.Split( delimiter );
		for (int i = 0; i < word_list.Length; i++)
		{

			if (word_list[i].Length > m_max_line_text_num)
			{
				m_Line += ( int )Mathf.Ceil( ( ( float )word_list[i].Length / m_max_line_text_num ) );
			}
			else
			{
				m_Line++;
			}
        }

		bool enable = false;
		// Ten or more lines are capped at ten and turn scrolling on, so height never grows past
		// ten lines.
		if (m_Line >= m_max_line_num)
		{
			m_Line = m_max_line_num;
			enable = true;
		}

		// スクロールバーの許可・不許可
		_scroll_bar.gameObject.SetActive( enable );
		_scroll_rect.enabled = enable;
	}
}
