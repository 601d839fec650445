/*
 * Shows a popup that asks the user to review the app in the store. Texts come from a JSON
 * TextAsset, loaded in file order into m_TextList and read by position through TEXT_ID. The jump
 * button first checks that the store URL loads. It then opens the URL, records the app version and
 * closes the popup. Closing with the toggle on stores a review flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

public class ReviewManager : DefaultPopupBase {

	/// <summary>
	/// Values are list positions. For example, REVIEW_TEXT = 2 reads the third JSON entry, whatever
	/// its text_id.
	/// </summary>
	public enum TEXT_ID{
		STORE_APPLE = 0,
		STORE_GOOGLE,
		REVIEW_TEXT,
		REVIEW_SHOW_TIME,
		NUM
	}

	private class ParamText
	{
		public string text { get; set; }
		public string text_id { get; set; }
	}

	public class ReviewData
	{
		public class TextList
		{
			public string text_id { get; set; }
			public string text    { get; set; }
		}
		public List<TextList> review_text  { get; set; }
	}

	private enum BUTTON{
		CLOSE = 0,
		NUM
	}
	public Text _message_text;		//!< 表示文章
	public Toggle _toggle;			//!< チェック
	public Button _jump_button;		//!< ストア移動用
	public TextAsset _text_asset;	//!< json
	private List<ParamText> m_TextList = new List<ParamText> ();
	/// <summary>
	/// Set true while the store request runs and left true after it succeeds, so the jump button
	/// acts only once.
	/// </summary>
	private bool			m_PushFlag;

	//参照テキスト取得
	public string GetParamText(TEXT_ID id) {

		// Returns empty only when no texts loaded. A list shorter than the requested index is not
		// checked.
		if (m_TextList.Count <= 0) {
			return string.Empty;
		} else {
			return m_TextList [(int)id].text;
		}
	}

	public bool InitText() {

		if (_text_asset != null) {
			m_TextList = new List<ParamText> ();
			m_TextList = LoadReviewText (_text_asset);
			// The previous list is replaced even when loading fails.
			if (m_TextList == null || m_TextList.Count <= 0) {
				return false;
			} else {
				return true;
			}
		} else {
			return false;
		}
	}

	public bool Initialize(){

		//ダイアログ用のボタンが設定されていません
		if (_close_button.Count <= 0) {
			Debug.LogError ("リンクボタンが設定されていません");
			return false;
		}

		//作成
		m_PushFlag	= false;
		// The InitText result is ignored. SetUI and StoreJump check the list count themselves.
		InitText ();
		SetUI ();
		SetButtonAction ();

		return true;
	}
		
	private void SetUI() {
		if (m_TextList.Count > 0) {
			// Turns "<br>" in the JSON text into line breaks for the Text component.
			_message_text.text = m_TextList [(int)TEXT_ID.REVIEW_TEXT].text.Replace("<br>","\n");
		}
	}

	private void SetButtonAction() {

		_jump_button.onClick.AddListener(delegate () {
			// While the store page is requested or once it has opened, further presses are ignored.
			if(m_PushFlag){
				return;
			}
			StoreJump();
		});

		_close_button[(int)BUTTON.CLOSE].onClick.AddListener(delegate () {
			// Only a close with the toggle checked records USER_REVIEW_FLAG as "1".
			if(_toggle.isOn){
				CHash.Add(chash_key.USER_REVIEW_FLAG, "1");
			}
		});
	}

	private void StoreJump() {

		string url = string.Empty;
		if (m_TextList.Count > 0) {
			url = m_TextList [(int)TEXT_ID.STORE_GOOGLE].text;
		} else {
			Debug.Log ("レコードが見つかりませんでした");
			// The fallback is stored in the same encoded form as the list entries, because
			// Utiles.decode is applied to either one.
			url = "https%3a%2f%2fplay%2egoogle%2ecom%2fstore%2fapps%2fdetails%3fid%3dYOUR_APP_ID";
		}

		url = Utiles.decode(url);

		this.StartCoroutine (StoreJump(url));
	}

	//URL確認
	private IEnumerator StoreJump(string url) {
		
		m_PushFlag	= true;
		WWW www= new WWW(url);
		yield return www;

		Debug.Log ("エラー : " + www.error);

		if (string.IsNullOrEmpty(www.error)) {
			// Records the current app version as an integer under REVIEW_VERSION, and only after
			// the URL loaded without error.
			CHash.Add (chash_key.REVIEW_VERSION, Mathe.Mathematics.GetVersion2int (Utiles.getAppVer ()).ToString());
			Application.OpenURL(url);
			www.Dispose();
			PopupCloseAction.Invoke ();
		} else {
			Debug.Log("WWWエラー:" + www.error);
			www.Dispose();
			// After a failure the flag is cleared so the button can try again.
			m_PushFlag	= false;
		}
	}

	//レビューテキスト読み込み
	private List<ParamText> LoadReviewText(TextAsset asset) {

		// LitJson fills review_text from the JSON array, and the entries are then copied in order
		// into ParamText.
		ReviewData review = JsonMapper.ToObject<ReviewData>(asset.text);

		List<ReviewData.TextList> entries = review.review_text;
		List<ParamText> text_list = new List<ParamText>();
		entries.ForEach(delegate(ReviewData.TextList entry){
			ParamText data =new ParamText();
			data.text = entry.text;
			data.text_id = entry.text_id;
			text_list.Add(data);
		});
		return text_list;
	}
}
