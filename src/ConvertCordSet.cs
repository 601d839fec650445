/*
 * Popup content that reads the user ID and transfer code from two child input fields and returns
 * them together as one ConvetDataInfo from OnClose.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConvertCordSet : PopupContentBase {

	public class ConvetDataInfo
	{
		public string UserID;
		public string ConvetCode;
	}

	//ポップアップにセットするコントロールの場合必ず定義
	public override float ContentHeight
	{
		get{ return 465.0f; }
	}
	
	// Use this for initialization
	void Awake () {

	}

	//ポップアップ閉じるときのデータ取得
	public override object OnClose()
	{
		ConvetDataInfo Data = new ConvetDataInfo();
		Data.UserID = transform.FindChild("InputUserID").GetComponent<InputField>().text;
		Data.ConvetCode = transform.FindChild("InputConvertCord").GetComponent<InputField>().text;
		return Data;
	}
}
