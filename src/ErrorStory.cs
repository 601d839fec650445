/*
 * Fills a popup of fixed 620 height by finding its title, logo, Chara and balloon/text children by
 * path and setting their text and sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorStory : PopupContentBase {

	public Sprite[] balloonChara;
	public override float ContentHeight
	{
		get {
			return 620f;
		}
	}
	public void Set(string title, Sprite abSprite, int charaId, string note)
	{
		transform.FindChild("title").GetComponent<Text>().text = title;
		transform.FindChild("logo").GetComponent<Image>().sprite = abSprite;
		// charaId is 1-based: charaId 1 picks balloonChara[0].
		transform.FindChild("Chara").GetComponent<Image>().sprite = balloonChara[charaId - 1];
		transform.FindChild("balloon/text").GetComponent<Text>().text = note;
	}
}
