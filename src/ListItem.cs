/*
 * Fills one row of a present list. SetPresentListItem copies a present record into a PARAMETA and
 * shortens the title, item name and contents with CheckFontNum to fit fixed line widths. It also
 * switches the row to the wider no-icon layout through ChangeNoIcon. SetButton swaps the panel and
 * button sprites, and SetButtonAction attaches the click handler. STATUS and PRESENT_INFO read the
 * PARAMETA, so SetPresentListItem must run before them.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Core.Base;
public class ListItem : MonoBehaviour{
	/// <summary>
	/// Values kept for the detail popup; name and contents hold the shortened text shown in the
	/// row, and icon turns false once ChangeNoIcon has moved the layout.
	/// </summary>
	public class PARAMETA
	{
		public CIUserPresent info = null;	//プレゼント情報
		public string date = string.Empty;	//日付
		public string title = string.Empty;		//プレゼントタイトル
		public string name = string.Empty;		//プレゼント名
		public string contents = string.Empty;	//プレゼント内容
		public bool icon = true;	//アイコン表示の有無
		public PARAMETA() {
			info = new CIUserPresent();
		}
	}

	public Image 		_icon;				//アイコンオブジェクト
	public Image		_panel;				//パネルオブジェクト
	public Image		_button_image;		//ボタンオブジェクト
	public Text 		_present_name;		//プレゼント名
	public Text			_contents;			//プレゼント内容
	public Text			_name;				//タイトル
	public Button		_button;			//ボタンオブジェクト
	public Image        _line;              //線

	private const float m_still_x = 113f;	//プレゼント内容と隣接の隙間
	private const int	m_space_num = 3;		//プレゼント名の半角スペース数

	private const int	m_max_line_name_num = 12;	//プレゼント名の最大1行の文字数
	private const int 	m_max_line_title_num = 14;	//プレゼントタイトルの最大1行の文字数
	private const int	m_max_line = 2;				//最大2行(\nを含めない文字比較用)
	private const int	m_max_name_line	= 1;		//最大1行(\nを含めない文字比較用)

	private readonly Vector3[] m_button_position 	= { new Vector3( 205f,30f,0f),	//すいしょうアイコンあり
														new Vector3( 205f,35f,0f)}; //すいしょうアイコンなし

	private readonly Vector3[] m_name_position		= { new Vector3(-20f,40f,0f),	//すいしょうアイコンあり
														new Vector3(-5f,40f,0f) };	//すいしょうアイコンなし
		
	private bool m_Loading 			= false;	//ロード状態
	private PARAMETA 	m_Param 	= null;		//プレゼント情報
	private int			m_Status	= 0;		//現在いる配列番号
	private RectTransform m_Rect	= null;		//リストアイテムのRectTransform

	//プレゼント内容欄の横幅、縦幅
	private readonly Vector2[] m_contents_size	= {	(Vector2)new Vector3(400,80f,0f),	//アイコンあり
													(Vector2)new Vector3(500,80f,0f)};	//アイコンなし

	//1行に収まる文字数(\nを含めない)
	private readonly int[] m_max_line_font_num = {25,30};	//上から順に、2行ぶん、1行ぶん
	
	//-----------------------------
	//テクスチャ表示に使う配列の種類
	//0:アイコンあり 1:アイコンなし
	private enum ICON_STATE{
		IS_ICON = 0,
		NO_ICON,
		NUM,
	}
	//-----------------------------
	
	//プロパティ-----------------------
	
	public RectTransform RECT{
		get{return m_Rect;}
		set{m_Rect = value;}
	}
	public int STATUS{
		// Reads through m_Param, so it fails until SetPresentListItem has created it;
		// MessageBoxManager compares it with its page numbers 0 and 1.
		get{return m_Param.info.status;}
	}
	public bool LOADING{
		// m_Loading is assigned only in Awake, to false, so this reports false.
		get{return m_Loading;}
	}
	public PARAMETA PRESENT_INFO{
		get{return m_Param;}
	}
	
	//---------------------------------
	
	public void	SetButton(Sprite panel_spr,Sprite button_spr,int type){
		// This overload leaves m_Param untouched, so it can run before SetPresentListItem creates
		// it.
		if(_panel != null){
			_panel.sprite = panel_spr;
		}
		if(_button_image != null){
			_button_image.sprite = button_spr;
		}
	}
	public void	SetButton(Sprite panel_spr,Sprite button_spr,string text,string date){
		if(_panel != null){
			_panel.sprite = panel_spr;
		}
		if(_button_image != null){
			_button_image.sprite = button_spr;
		}

		// Needs m_Param already created by SetPresentListItem; every dash in the date becomes a
		// slash.
		m_Param.date = date.Replace("-","/");
	}
	//アイテム画面ボタンにパラメーター追加
	//引数 プレゼント情報
	public void SetPresentListItem(CIUserPresent present_info,string date,int present_number){
		// A fresh PARAMETA is made on each call, so values from an earlier present do not carry
		// over.
		m_Param = new PARAMETA();
		
		//情報反映
		m_Param.info = present_info;
		// <br> markers become real newlines before CheckFontNum splits on them; the title is
		// limited to two lines of 25 characters.
		m_Param.title = m_Param.info.title.Replace("<br>","\n");

		//プレゼント名にタイトルをセットし、特定の文字数以上なら省略
		_name.text = CheckFontNum(m_Param.title,m_max_line_font_num[0],m_max_line);

		//プレゼントのタイトル名
		string text = string.Empty;
		if(m_Param.info.type != DataCommon.ITEM_TYPE.MESSAGE){
			text = AssetBundleManager.instance.GetItemName(present_info.id,present_info.type);
		}else{
			text = string.Empty;
		}
		//プレゼント名に中身に応じたタイトル名をセットし、特定の文字数以上なら省略
		_present_name.text = CheckFontNum(text,m_max_line_name_num,m_max_name_line);
		
		//小さいアイコンなら背景を変更
		if(m_Param.info.type != DataCommon.ITEM_TYPE.COIN	&&
			m_Param.info.type != DataCommon.ITEM_TYPE.PIECE)
		{	
			// Every type except COIN and PIECE gets the wider layout without the icon.
			ChangeNoIcon();
		}
		//アイコンによってプレゼント名の表示を変更
		if(m_Param.info.type != DataCommon.ITEM_TYPE.EUDY		&&
			m_Param.info.type != DataCommon.ITEM_TYPE.BOX		&&
			m_Param.info.type != DataCommon.ITEM_TYPE.MUSIC		&&
			m_Param.info.type != DataCommon.ITEM_TYPE.LIMIT		&&
			m_Param.info.type != DataCommon.ITEM_TYPE.CHARM		&&
			m_Param.info.type != DataCommon.ITEM_TYPE.MESSAGE)
		{
			m_Param.name += "\n×" + m_Param.info.value.ToString();

			// The count is added to the visible name only when a name exists, so an empty name
			// stays empty.
			if(_present_name.text != string.Empty){
				_present_name.text += "×" + m_Param.info.value.ToString();
			}
		}
		//ポップアップ用、プレゼント名の情報変更
		m_Param.name = _present_name.text;
		
		text = m_Param.info.contents;
		
		m_Param.contents = text.Replace("<br>","\n");
		
		if(m_Param.info.type == DataCommon.ITEM_TYPE.MESSAGE){
			// Messages get 30 characters per line and other presents 25, both over at most two
			// lines.
			text = CheckFontNum(m_Param.contents, m_max_line_font_num[1],m_max_line);
		}else{
			text = CheckFontNum(m_Param.contents, m_max_line_font_num[0],m_max_line);
		}
		
		_contents.text = text;
		
		m_Param.date = date.Replace("-","/");
		
		this.gameObject.name = "Present" + present_number.ToString();
	}
	
	//ボタンにアクションを設定する
	public void SetButtonAction(Action act){
		if(_button != null){
			// Each call adds another listener, so calling it twice makes one click run the action
			// twice.
			_button.onClick.AddListener(()=>{
				act();
			});
		}
	}
	
	//カギ括弧の中に収まる行数でメッセージを返す
	private string CheckFontNum(string message,int max_num,int line){
		// Limits text to at most line lines of max_num characters, splitting on newlines and
		// marking any cut with " …". An empty message returns empty before the split.
		if(message.Length <= 0){
			return string.Empty;
		}
		
		string text = message;
		
		char[] n_charactor = new char[2];
		for(int i = 0;i < 2;i++){
			n_charactor[i] = '\n';
		}

		string[] last_text = message.Split(n_charactor);
		
		string suffix = " …";
		int double_max_num = (max_num * 2);
		
		// Single-line mode: one segment is cut to max_num characters, while text with a newline
		// keeps only its first line plus the suffix. Example: with max_num 12, a 15-character name
		// becomes its first 12 characters plus " …".
		if(line <= m_max_name_line){
			if(last_text.Length <= m_max_name_line){
				if(last_text[0].Length > max_num){
					text = last_text[0].Substring(0,max_num);
					text += suffix;
				}
			}else{
				text = last_text[0];
				text += suffix;
			}
		}else if(last_text.Length < line){
			// One unbroken line in two-line mode may wrap across both lines; with max_num 25, text
			// over 50 characters keeps its first 47 plus the suffix.
			if(last_text[0].Length > double_max_num){
				text = last_text[0].Substring(0,(double_max_num - 3));
				text += suffix;
			}
		}else if(last_text[0].Length > max_num){
			if(last_text[0].Length > double_max_num){
				text = last_text[0].Substring(0,(double_max_num - 3)) + suffix;
			}else{
				text = last_text[0] + suffix;
			}
		}else if(last_text[1].Length > max_num){
			text = last_text[0] + "\n";
			if(last_text[1].Length > max_num){
				text += last_text[1].Substring(0,(max_num - 3)) + suffix;
			}else{
				text += last_text[1] + suffix;
			}
		}else{
			// Reached with two or more lines whose first two fit. The suffix marks the lines cut after them.
			text = last_text[0] + "\n" + last_text[1] + (last_text.Length > line ? suffix : string.Empty);
		}
		return text;
	}
	
	//アイコンなしの時テクスチャをずらす
	private void	ChangeNoIcon(){
		// Without an icon object the layout and the icon flag stay as they are.
		if(_icon != null){
			DestroyObject(_icon.gameObject);
		}else{
			return;
		}
		//プレゼント内容欄のサイズを大きくし、うまく表示されるようにサイズを変える
		_contents.rectTransform.sizeDelta = m_contents_size[(int)ICON_STATE.NO_ICON];
		
		//プレゼント内容欄と隣接の距離を縮める
		_line.rectTransform.sizeDelta = new Vector2(570f,23f);
		_line.rectTransform.localPosition = new Vector3(5f,-7f,0f);
		
		//プレゼント内容欄とタイトル欄の場所をずらす
		_name.rectTransform.localPosition = m_name_position[(int)ICON_STATE.NO_ICON];
		_button_image.rectTransform.localPosition = m_button_position[(int)ICON_STATE.NO_ICON];
		_present_name.rectTransform.localPosition = new Vector3(-60f,12f,0f);
		_contents.rectTransform.localPosition = new Vector3(13f,-60f,0f);
		
		// GetPresent reads this flag to choose the popup title.
		m_Param.icon = false;
	}
	
	void Awake(){
		m_Loading 	= false;
		// Caches the row's RectTransform for RECT.
		m_Rect		= this.GetComponent<RectTransform>();
	}
}
