/*
 * Popup content that shows a given user ID and code in two child text labels through Set, at a
 * fixed height of 560.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConvertCordView : PopupContentBase {
	
	//ポップアップにセットするコントロールの場合必ず定義
	public override float ContentHeight
	{
		get{ return 560.0f; }
	}

	// Use this for initialization
	void Awake () {
	
	}
	
	public void Set(string userId, string code)
	{
		transform.FindChild("NameBase/Text").GetComponent<Text>().text = userId;
		
		transform.FindChild("CodeBase/Text").GetComponent<Text>().text = code;
	}
}
