using UnityEngine;

public class item_btn_close : MonoBehaviour {

	public void OnClick()
	{
		// Finds the popup by the name of its clone instance.
		GameObject Item_Buy = GameObject.Find("CommonWindow(Clone)");
		UIPopupWindow window = Item_Buy.GetComponent<UIPopupWindow>();
		window.Close();
	}
}
