/*
 * Popup content that confirms play data will be carried over onto this device. Start fills the
 * fixed Japanese warning texts, and Set shows the character name that will be taken over.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataConvert : PopupContentBase {

	//ポップアップにセットするコントロールの場合必ず定義
	public override float ContentHeight
	{
		get{ return 350.0f; }
	}
	
	// Use this for initialization
	void Awake () {

	}
	// Use this for initialization
	void Start () {
		transform.FindChild("Txt_Message1").GetComponent<Text>().text = "下記プレイデータをこの端末に引き継ぎ（上書き）します。間違いありませんか？";
		transform.FindChild("Txt_Name").GetComponent<Text>().text = "ヒロイン名";
		transform.FindChild("Txt_Message2").GetComponent<Text>().text = "※引き継ぎを行うと現在、この端末にあるプレイデータは利用できなくなります。\n" +
																		"※引き継ぎが完了すると、引き継ぎコードを発行した端末側のプレイデータは利用できなくなります。";
		transform.FindChild("Txt_Message4").GetComponent<Text>().text = "本当に引き継ぎを行ってよろしいですか？";
	}
	public void Set(string UserName)
	{
		// Set writes a different label from the ones Start fills, so calling it before or after
		// Start makes no difference.
		transform.FindChild("CharaName").GetComponent<Text>().text = UserName;
	}
}
