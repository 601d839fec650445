/*
 * Popup content for story tickets. SetUI shows the name, a fixed description and two rows.
 * ChangeDontUsePopup switches to the cannot-use state, and SetResult removes the dial and appends
 * before-and-after rows. The height comes from the content rect's sizeDelta.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UseTicketPopup : PopupContentBase {

	public Text _item_name;
	public Text _message;
	public Image _item_icon;
    public TicketDatilList _list_object;
    public GameObject _list;
    public RectTransform _cotnent;
    public DialRect _dial;
	public GameObject Dial;

	private List<TicketDatilList> m_DatilList;

	public float Height = 700.0f;//高さ調整用
	
	public override float ContentHeight { get { return _cotnent.sizeDelta.y; } }

	public void SetUI(string name, int have, int vital)
	{
		if (_item_name != null)
		{
			_item_name.text = name;
		}

		if (_message != null)
		{
			_message.text = "ストーリーチケット1枚につき、\n本編ストーリー1Ep読み進めることができます。";
		}

		AddParam("所持数", have.ToString());
		AddParam("現在のストーリーチケット数", vital.ToString());
	}

	public void AddParam(string title, string num)
	{
		// The list is created on first use and never cleared, so SetResult's rows are added after
		// any that SetUI added.
		if(m_DatilList == null)
		{
			m_DatilList = new List<TicketDatilList>();
		}
		
		TicketDatilList obj = Instantiate(_list_object);
        obj.SetUIText(title,num);
		obj.transform.SetParent(_list.transform);
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		
		m_DatilList.Add(obj);
	}
	
	public void ChangeDontUsePopup()
	{
		// Once DestroyImmediate has run, Unity's null comparison makes Dial equal null, so repeat
		// calls skip the destroy.
		if(Dial != null)
		{
			DestroyImmediate(Dial.gameObject);
		}
		if(_message != null)
		{
			_message.text = "このアイテムを使用することはできません";
		}
	}
	
	public void SetResult(string name, int have_Before ,int have_After ,string Doword,int id ,int status_Before, int status_After, string Statusword, string haveText = null)
	{
		//ダイヤルは消す
		if(Dial != null)
		{
			DestroyImmediate(Dial.gameObject);
		}
		if(_item_name != null)
		{
			_item_name.text = name;
		}
		// For example, 5 held before and 4 after show as "5→4枚".
		AddParam("所持数", string.Format("{0}→{1}枚", have_Before, have_After));
		AddParam(Statusword, string.Format("{0}→{1}枚",status_Before, status_After));
		_message.gameObject.SetActive(true);
		_message.text = "ストーリーチケットを回復しました";
	}
	
	public void CheckResult(bool ActiveFlg)
	{
		if(ActiveFlg)
		{
			_message.gameObject.SetActive(true);
			_message.GetComponent<Text>().text = "※体力の上限を超えたため、\n一部アイテムは使用されませんでした。";
		}
		else
		{
			_message.gameObject.SetActive(false);
		}
	}

}
