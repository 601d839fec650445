/*
 * Result popup content: Set fills the chapter-clear, choice, love and ticket sections under the
 * "VerticalLayoutGroup" child, whose height is reported as ContentHeight.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ストーリ結果ポップ
/// </summary>
public class StoryResultPopup : PopupContentBase {

	public enum eChoiceType{
		None	= 0,		// 分岐なし（選択無し）
		Normal	= 1,		// ノーマル分岐
		Good	= 2,		// Good分岐
	};

	private RectTransform m_Content;

	public override float ContentHeight {
		get {
			return Content.sizeDelta.y;
		}
	}
	public RectTransform Content { 
		get { 
			// Looked up once by child name and cached; later calls reuse the cached transform.
			if (m_Content == null) {
				m_Content = cachedTransform.FindChild("VerticalLayoutGroup").GetComponent<RectTransform>();
			}
			return m_Content;
		} 
	}
	public void Set(bool ChapterClear,bool SELECT, eChoiceType choice, Sprite charaSprite,int oldLove, int aftLove, int maxLove,
	                     int oldFab, int aftFab, int oldTick, int aftTick, int CharacterId , string firstMessage = "", 
	                string lastMessage = "", string sideStoryText = "", string sideStoryValue = "") {
		// チャプタークリア、選択肢の結果、ラブ度とストーリーチケットの前後
		Content.FindChild("ChapterClear").gameObject.SetActive(ChapterClear);
		Content.FindChild("Choice").gameObject.SetActive(SELECT);
		// Any choice other than Good, None included, shows "Normal"; with SELECT false the whole
		// Choice section is hidden.
		SetText("Choice/Text", choice == eChoiceType.Good ? "Good" : "Normal");
		SetText("Love/Text", string.Format(CommonText.STORY_RESULT_POP_BEF_AFT, oldLove, aftLove));
		// Love shows old and new values through a format string, with maxLove as the maximum;
		// tickets use the same before/after format.
		SetText("Love/Max", maxLove.ToString());
		SetText("Ticket/Text", string.Format(CommonText.STORY_RESULT_POP_STORY_TICKET_BEF_AFT, oldTick, aftTick));
	}

	private void SetText(string childName, string text) {
		Content.FindChild(childName).GetComponent<Text>().text = text;
	}
	
	public void EventSet(bool ChapterFlg = false){
		Content.GetComponent<VerticalLayoutGroup>().padding.bottom = 20;
	}
	public override object OnClose ()
	{
		return null;
	}
}
