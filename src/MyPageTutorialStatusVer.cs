/*
 * A tutorial step tied to the status popup. Once its dialogue is shown it finds the popup, moves
 * its UI into the popup, shows a cursor, and ends the step when the popup's close button is
 * pressed. If the popup does not appear within about two seconds, it logs an error and ends the
 * step at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MyPageTutorialStatusVer : MyPageTutorialObject
{
	public GameObject _cursor;
	private GameObject m_Popup;

	private void Start()
	{
		StartCoroutine(WaitAction());
	}

	private IEnumerator WaitAction()
	{
		while(!m_Action)
		{
			yield return null;
		}
		m_Popup = GameObject.Find("StatusPopup(Clone)");
		if(m_Popup == null)
		{
			StartCoroutine(WaitOpen());
		}
		else
		{
			SetButtonAction();
		} // end !null

	}

	private IEnumerator WaitOpen()
	{
		float elapsed = 0.0f;
		// Each pass waits 0.1 seconds and adds them, so the limit is two seconds.
		while(m_Popup == null && elapsed < 2)
		{
			m_Popup = GameObject.Find("StatusPopup(Clone)");
			elapsed += 0.1f;
			yield return new WaitForSeconds(0.1f);
		} // end while

		if(m_Popup)
		{
			SetButtonAction();
		}
		else
		{
			Debug.LogError("オブジェクトがありません");
			Tap();
		}
	}

	private void SetButtonAction()
	{
		_cursor.SetActive(true);
		
		_ui_object.transform.SetParent(m_Popup.transform);
		
		RectTransform pop_rect = _ui_object.GetComponent<RectTransform>();
		// Anchors the UI to the popup's top-right corner, 10 left and 75 down from it.
		pop_rect.anchorMin = Vector2.one;
		pop_rect.anchorMax = Vector2.one;
		pop_rect.sizeDelta = Vector2.zero;
		pop_rect.anchoredPosition = new Vector3(-10, -75);
		pop_rect.localScale = Vector3.one;
		
		
		m_Popup.transform.FindChild("CloseButton").GetComponent<Button>().onClick.AddListener(() =>
		{
			Tap();
		});
	}
}
