/*
 * A shop list button. SetUI fills whichever title, description and price labels exist, with the
 * price shown after a yen sign. SetStatus stores the item and the menu for Button_Click.
 */
using UnityEngine;
using UnityEngine.UI;

public class shop_btn_buyticket : MonoBehaviour {
	public Image _icon;
	public Text _title;
	public Text _discription;
	public Text _price;
	CIMstStore ShopItemStatus = new CIMstStore ();
	ShopTicketMenu ShopTicketMenu;

	public void SetUI(string title,string message, int price)
	{
		if( _title != null)
		{
			_title.text = title;
		}
		if( _discription != null)
		{
			_discription.text = message;
		}
		if( _price != null)
		{
			_price.text = string.Format ("\u00A5 {0}", price);
		}
	}

	public void SetStatus(CIMstStore ShopItemStatus, ShopTicketMenu ShopTicketMenu)
	{
		this.ShopItemStatus = ShopItemStatus;
		this.ShopTicketMenu = ShopTicketMenu;
	}

	public void Button_Click()
	{
		// SetStatus must run first, because the menu reference is unset until then.
		ShopTicketMenu.BuyTicket (ShopItemStatus);
    }
}
