/*
 * Popup content for typing a serial code. SetText and SetPlaceholder fill the labels, and OnClose
 * returns the typed text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SerialInput : PopupContentBase {

	
	//ポップアップにセットするコントロールの場合必ず定義
	public override float ContentHeight
	{
		get{ return 130.0f; }
	}

	// Use this for initialization
	void Awake () {
	
	}

	public void SetText(string message)
	{
		transform.FindChild("Txt_Message").GetComponent<Text>().text = message;
	}

	public void SetPlaceholder(string message)
	{
		transform.FindChild("SerialCordBase/Placeholder").GetComponent<Text>().text = message;
	}

	public string GetText()
	{
		// Reads the input's displayed Text child rather than the InputField's own value.
		return transform.FindChild("SerialCordBase/Text").GetComponent<Text>().text;
	}

	//ポップアップ閉じるときのデータ取得
	public override object OnClose()
	{
		return GetText();
	}

}
