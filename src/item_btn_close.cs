/*
 * Closes the popup by finding the active "CommonWindow(Clone)" object and calling Close on its
 * UIPopupWindow.
 */
using UnityEngine;

public class item_btn_close : MonoBehaviour {

	public void OnClick()
	{
		GameObject CommonWindow = GameObject.Find("CommonWindow(Clone)");
		UIPopupWindow window = CommonWindow.GetComponent<UIPopupWindow>();
		window.Close();
	}
}
