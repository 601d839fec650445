/*
 * Content for the use-item popup. SetUseItem recreates the parameter and row lists and queues two
 * rows (held count and status), so it must run before AddParam or AddObject. AddObject then makes
 * a UseItemDetailObject for each queued parameter and sizes the list. SetUseResult and CheckResult
 * fill the result view, TextUpdate rewrites dial rows, and ReleaseList tears the rows down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UseItemUI : PopupContentBase
{
	public class PARAM
	{
		public string title;
		public string num;
		public bool   show;
		public bool   dial;

		public PARAM(string _title, string _num, bool _show, bool _dial)
		{
			title = _title;
			num   = _num;
			show  = _show;
			dial  = _dial;
		}
	}

	/// <summary>
	/// Each row adds this much to the list's minimum height; for example, 2 rows give 90.
	/// </summary>
	private const float add_height = 45.0f;//この高さ以上になる
	private const int min_object_num = 2;

	public float Height = 700.0f;//高さ調整用
	public UseItemDetailObject _list_object;
	public GameObject _list;
	public DialRect _dial;
	private List<PARAM> m_ParamList;
	private List<UseItemDetailObject> m_ObjectList;
	private bool m_Update;

	/// <summary>
	/// Reports Height, which CheckResult grows when it shows its extra message.
	/// </summary>
	public override float ContentHeight { get { return Height; } }

	public void SetUseItem(string name, int have , int life ,int Type, string status , string description, int point = 0)
	{
		m_ParamList = new List<PARAM>();
		m_ObjectList = new List<UseItemDetailObject>();

		AddParam("所持数", have.ToString());
		AddParam(status, life.ToString());

		//生成の処理
		SetText("IconBase/Txt_ItemName", name);
		SetText("IconBase/Txt_Message1", description);
		SetText("Txt_Message2", "アイテムを使用しますか？");
	}



	public Text SetText(string childName, string setText)
	{
		Transform t = cachedTransform.FindChild(childName);
		
		// Returns null when the child is missing, and otherwise the Text component (itself
		// possibly null) so the caller can adjust it further.
		if (t == null)
		{
			return null;
		}
		Text text = t.GetComponent<Text>();
		
		if(text != null)
		{
			text.text = setText;
		}
		return text;
	}

	/// <summary>
	/// param
	/// </summary>
	public void AddParam(string title, string num, bool show = true, bool dial = false)
	{
		PARAM p = new PARAM(title, num, show, dial);
		m_ParamList.Add(p);
	}

	public void AddObject()
	{
		// Set back to true only if some queued parameter has the dial flag; TextUpdate does
		// nothing otherwise.
		m_Update = false;
		UseItemDetailObject obj = null;

		for(int i = 0; i < m_ParamList.Count;i++)
		{
			obj = Instantiate(_list_object);
			
			obj.transform.SetParent(_list.transform);
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			
			obj.SetDetail(m_ParamList[i].title ,m_ParamList[i].num ,m_ParamList[i].show);

			m_ObjectList.Add(obj);

			if(m_ParamList[i].dial)
			{
				m_Update = true;
			}
		}
		//かなり荒いサイズ調整
		int num = _list.transform.childCount;
		_list.GetComponent<LayoutElement>().minHeight = num * add_height;
	}

	public void SetUseResult(int have_Before ,int have_After ,string Doword,int id ,int status_Before, int status_After, string Statusword, string haveText = null)
	{
		// A null or empty haveText falls back to the default held-count label.
		cachedTransform.FindChild("HaveBase/Txt_Have").GetComponent<Text>().text = !string.IsNullOrEmpty(haveText) ? haveText : "所持数";
		cachedTransform.FindChild("HaveBase/HaveNumBef").GetComponent<Text>().text = have_Before.ToString();
		cachedTransform.FindChild("HaveBase/HaveNumAff").GetComponent<Text>().text = have_After.ToString();
		cachedTransform.FindChild("Txt_Message").GetComponent<Text>().text = Doword;
		cachedTransform.FindChild("StatusBase/Txt_Status").GetComponent<Text>().text = Statusword;
		cachedTransform.FindChild("StatusBase/StatusNumBef").GetComponent<Text>().text = status_Before.ToString();
		cachedTransform.FindChild("StatusBase/StatusNumAff").GetComponent<Text>().text = status_After.ToString();
		cachedTransform.FindChild("StatusBase").gameObject.SetActive(true);
	}

	public void CheckResult(bool ActiveFlg)
	{
		if(ActiveFlg)
		{
            cachedTransform.FindChild("Txt_Message2")
                .gameObject.SetActive(true);
			cachedTransform.FindChild("Txt_Message2")
                .GetComponent<Text>().text = "※体力の上限を超えたため、\n一部アイテムは使用されませんでした。";
			// Grows by 50 on every call with true; for example, 700 becomes 750.
			Height = Height + 50.0f;
		}
		else
		{
            cachedTransform.FindChild("Txt_Message2")
                .gameObject.SetActive(false);
		}
	}

	public void ReleaseList()
	{
		if (m_ParamList != null)
		{
			// The params are cleared first, then every row below is destroyed.
			while (m_ParamList.Count >0)
			{
				m_ParamList.Remove(m_ParamList[0]);
			}
		}

		if (m_ObjectList != null)
		{
			GameObject obj = null;
			while (m_ObjectList.Count > 0)
			{
				obj = m_ObjectList[0].gameObject;
				Destroy(obj);
				m_ObjectList.Remove(m_ObjectList[0]);
			}
		}
	}

    public void TextUpdate(string text)
	{
		if(!m_Update)
		{
			return;
		}
		// Index i lines up with m_ObjectList because AddObject creates one row per parameter in
		// the same order.
		for (int i = 0; i < m_ParamList.Count; i++)
		{
			if(m_ParamList[i].dial)
			{
				m_ObjectList[i].UpdateText(text);
			}
		}
	}
}
