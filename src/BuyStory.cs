/*
 * Fills a fixed-height purchase popup with a title, an image, the required price, the user's
 * current balance and a note. Set must be called before the popup is shown. It finds each child by
 * a fixed path, so renaming a child in the prefab breaks it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyStory : PopupContentBase {
	public override float ContentHeight {
		get {
			return 570f;
		}
	}

	public void Set(string title, Sprite abSprite, CIMstShop mstShop, CIUserProfile profile, string note)
	{
		transform.FindChild("title").GetComponent<Text>().text = title;
		transform.FindChild("logo").GetComponent<Image>().sprite = abSprite;

		// money_type 2 labels both amounts as jewels and shows the balance as paid plus free
		// stones, so 10 paid and 5 free gives "15個". Any other type labels them as stars and shows
		// profile.money.
		if(mstShop.money_type == 2)
		{
			transform.FindChild("NeedJewelBase/Txt_HaveJewel").GetComponent<Text> ().text = "必要ジュエル";
			transform.FindChild("HaveJewelBase/Txt_HaveJewel").GetComponent<Text> ().text = "所持ジュエル";
			transform.FindChild("HaveJewelBase/HaveJewelNum").GetComponent<Text>().text = string.Format("{0}個", profile.paid_stone + profile.free_stone);
		}
		else {
			transform.FindChild("NeedJewelBase/Txt_HaveJewel").GetComponent<Text> ().text = "必要スター";
			transform.FindChild("HaveJewelBase/Txt_HaveJewel").GetComponent<Text> ().text = "所持スター";
			transform.FindChild("HaveJewelBase/HaveJewelNum").GetComponent<Text>().text = string.Format("{0}個", profile.money);
		}
		// The required amount comes from mstShop.money under either currency label.
		transform.FindChild("NeedJewelBase/HaveJewelNum").GetComponent<Text>().text = string.Format("{0}個", mstShop.money);

		transform.FindChild("note").GetComponent<Text>().text = note;
	}
}
