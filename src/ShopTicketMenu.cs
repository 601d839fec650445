/*
 * Builds the ticket shop list and runs the purchase flow. Start loads the store items and the user
 * profile side by side. MakeList waits for both, makes one button per item and sets up scrolling.
 * A button click calls BuyTicket. It asks for a birth year and month if none is registered and
 * works out the age in CheckAage. Under 20 it shows a guardian consent popup, then buys through
 * BuyJewel and shows the result popup. ActionFlg blocks overlapping flows until a popup opens or a
 * purchase succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Core.Base;
using Core.Scene;
using Core;
using Core.Atlas;
using Core.Sound;
using Core.Extension;

public class ShopTicketMenu : MonoBehaviour {
	/// <summary>
	/// With more items than this the scroll bar stays shown; at or below it the bar is hidden and
	/// scrolling is clamped.
	/// </summary>
	readonly int max_button = 5;
	/// <summary>
	/// Users younger than this must confirm guardian consent before each purchase.
	/// </summary>
	readonly int MinorsAge = 20;
	/// <summary>
	/// Values at the top of the birth dials; GetBirthday adds the dial step index to these.
	/// </summary>
	readonly int StartYear = 1900;
	readonly int StartMonth = 1;
	public shop_btn_buyticket button_obj;

	public GameObject NoItemBase;
	public GameObject _shop_list;

	private List<CIMstStore> ShopItemList;
	CIUserProfile UserProfile = new CIUserProfile();

	CShop cUserShop;
	CUser cUser;

	/// <summary>
	/// Set by the store-item and profile callbacks; MakeList waits until both are true.
	/// </summary>
	bool DataFlg = false;
	bool UserFlg = false;
    string LastScene;
    /// <summary>
    /// Holds -1 when no birthday is registered; set by SetUserAge.
    /// </summary>
    int UserAge = 0;
	/// <summary>
	/// False while a birthday save and profile reload are running; SetUserAge waits on it.
	/// </summary>
	bool SetAgeFlg = true;
	/// <summary>
	/// True while a purchase flow is open, so BuyTicket ignores further clicks; ActionOk clears it.
	/// </summary>
	public bool ActionFlg = false;
	public PopupContentBase UiDialPrefab;
	public PopupContentBase BuyResultJewel;

	/// <summary>
	/// Last item requested, reused by the result popup's continue-buying button.
	/// </summary>
	CIMstStore m_BufStore;

	void Start () {
        this.LastScene = CHash.Get<string>(chash_key.PREV_SCENE);
        if (Utiles.debug)
		{
			Init(true);
			StartCoroutine(MakeList());
        } else
        {
            if (MonoSingleton<PurchaseManager>.instance.IsReady)
            {
                Init(false);
                MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
                StartCoroutine(MakeList());
            }
            else
            {
                // When purchasing is not ready, no list is built; the screen effect ends and the
                // empty notice is shown.
                CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
                NoItemBase.SetActive(true);
            }
        }
	}

    IEnumerator MakeList ()
	{
		// Polls once per frame, so if either callback never fires, the list is never built and the
		// screen effect never ends.
		while(!DataFlg || !UserFlg)
		{
			yield return null;
		}
		var Scrollbar = transform.Find("Scrollbar").gameObject;

		string title = string.Empty;
		int price = 0;

		for (int i = 0; i < ShopItemList.Count; i++) {
			shop_btn_buyticket button = Instantiate (button_obj);
			button.transform.SetParent (_shop_list.transform);
			button.transform.localScale = new Vector3 (1, 1, 1);
			button.transform.localPosition = new Vector3 (button.transform.localPosition.x, button.transform.localPosition.y, 0);
			title = ShopItemList[i].name;
			price = ShopItemList[i].price;
			string button_text = string.Empty;
			// Only items with bonus tickets get a description showing the paid and bonus counts;
			// other items keep an empty one.
			if(ShopItemList[i].free_value > 0)
			{
				button_text = string.Format("({0}枚＋おまけ{1}枚)",ShopItemList[i].paid_value,ShopItemList[i].free_value);
			}
			button.SetUI(title,button_text, price);
			button.SetStatus(ShopItemList[i],this);
		}
		if( ShopItemList.Count > max_button)
		{
			Scrollbar.GetComponent<Scrollbar>().value = 1;
		}
		else
		{
			Scrollbar.SetActive(false);
			this.transform.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
		}

		// An empty list has already hidden the scroll bar above and now also shows the no-items
		// notice.
		if (ShopItemList.Count == 0) {
			NoItemBase.transform.FindChild ("Text").GetComponent<Text> ().text = "購入するアイテムがありません。";
			NoItemBase.SetActive (true);
		}

		CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
	}

	private void Init(bool EditerFlg)
	{
		DataFlg = false;
		UserFlg = false;
		if (EditerFlg)
		{
			cUserShop = new CShop ();
			// In debug, items come straight from the store API for the iOS and jewel types, with
			// no further filtering.
			cUserShop.getAppStoreItems (this, (int)m_STORE_APP_TYPE.STORE_APP_TYPE_ios, (int)m_STORE_TYPE.STORE_TYPE_jewel, (result) => { 
				ShopItemList = result;
				DataFlg = true;
                MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
            });
		} else
		{
			StartCoroutine(GetPurchaseData());
		}
		// The profile is requested in both modes so that UserFlg can become true.
		SetProfile ();
	}

	void SetProfile()
	{
		cUser = new CUser ();
		cUser.getUserProfile (this, (CIUserProfile result) =>
        {
            UserProfile = result;
            UserFlg = true;
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
        });
	}

	IEnumerator GetPurchaseData()
	{
		yield return null;
		MonoSingleton<PurchaseManager>.instance.GetMasterData((result) => { 
			// Keeps only jewel-type items; an empty result still sets DataFlg.
			ShopItemList = result.FindAll((item)=>{ 
				return item.type == (int)m_STORE_TYPE.STORE_TYPE_jewel; 
			});
			DataFlg = true;
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
        });
	}

	public bool BirthdayCheck()
	{
		bool ret = false;
		// A birthday counts as registered when payment_birthday is any non-empty string.
		if (!string.IsNullOrEmpty (UserProfile.payment_birthday)) {
			ret = true;
		}
		return ret;
	}

	public void SetAge(DateTime Birthday)
	{
		// Cleared before saving so SetUserAge waits for the refreshed profile; it is set again
		// whether the save succeeds or fails.
		SetAgeFlg = false;
		cUser.setPaymentBirthday(this, Birthday.Year, Birthday.Month, (result) =>
        {
            if (result)
            {
                cUser = new CUser();
                cUser.getUserProfile(this, (CIUserProfile result2) =>
                {
                    UserProfile = result2;
                    SetAgeFlg = true;
                });
            }
            else
            {
                SetAgeFlg = true;
            }
        });
	}

	public IEnumerator SetUserAge ()
	{
		while(!SetAgeFlg)
		{
			yield return null;
		}

		if (string.IsNullOrEmpty (UserProfile.payment_birthday)) {
			UserAge = -1;
			yield break;
		}

		// The year comes from the first four characters and the month from the next two, so 199804
		// gives April 1998; the day is fixed at 1.
		int UserYear = int.Parse (UserProfile.payment_birthday.Substring (0, 4));
		int UserMonth = int.Parse (UserProfile.payment_birthday.Substring (4, 2));
		DateTime UserBirthday = new DateTime (UserYear, UserMonth, 1);
		DateTime Today = DataCommon.GetNowDateTime ();
		UserAge = Today.Year - UserBirthday.Year;
		//誕生日がまだ来ていなかったら
		if (UserBirthday >= Today.AddYears (-UserAge)) {
			UserAge--;
		}
        SetAgeFlg = true;
	}

	public int GetUserAge()
	{
		return UserAge;
	}

	public int GetUserjewel()
	{
		// Uses the last loaded profile, so it keeps the pre-purchase total until SetProfile's
		// callback runs.
		return UserProfile.paid_ticket + UserProfile.free_ticket;
	}

	public void BuyJewel(CIMstStore ShopItemStatus, Action result)
	{
		Debug.Log ("BuyJewel : " + ShopItemStatus.paid_value +" : "+ShopItemStatus.free_value);
		// Debug mode grants paid tickets and then bonus tickets through the debug API; the result
		// callback runs only if both grants succeed.
		if (Utiles.debug) {
			var debug = new CDebug ();
			debug.addTicket (this, (int)m_TICKET_TYPE.TICKET_TYPE_paid, ShopItemStatus.paid_value, (bool check) => {
				if (check) {
					debug.addTicket (this, (int)m_TICKET_TYPE.TICKET_TYPE_recommendation, ShopItemStatus.free_value, (bool check1) => {
						if (check1) {
							result ();
							SetProfile ();
						} else { 
							Debug.Log ("error"); 
						}
					});
				} else { 
					Debug.Log ("error");
				}
			});
		} else {
			MonoSingleton<PurchaseManager>.instance.Purchase(ShopItemStatus,(type, str, sr) =>
			{
				// The caller's callback runs before the profile reloads, so it still sees
				// pre-purchase counts; cancel and error popups clear ActionFlg when they open.
				if (type == PurchaseManager.ePurchaseResult.Success)
				{
					result ();
					SetProfile ();
					ActionOk();
				}
				else if (type == PurchaseManager.ePurchaseResult.Cancel)
				{
					var cancelAlert = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "購入キャンセル", "購入をキャンセルしました。", null, null, null, false);
					cancelAlert.OnOpenAction += () => ActionOk();
				}
				else
				{
					var cancelAlert = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "購入エラー", "購入エラーが発生しました。", null, null, null, false);
					cancelAlert.OnOpenAction += () => ActionOk();
				}
			});
		}
	}

	public string GetLastScene()
	{
		return LastScene;
	}

	public void ActionOk()
	{
		ActionFlg = false;
	}

	public void BuyTicket(CIMstStore ShopItemStatus)
	{
		m_BufStore = ShopItemStatus;
		// Ignored while another flow is active or a scene is changing, though m_BufStore has
		// already been updated above.
		if (!ActionFlg && !CachedMonoSingleton<SceneManager>.instance.IsChange) {
			ActionFlg = true;
			var dial = UiDialPrefab.GetComponent<Dial>();
            dial.SetText("未成年者保護法のため、生年月が未登録のユーザー様に対し、「君と初めてのお泊まり」では生年月の確認させて頂いております。\n登録された情報は運営チーム以外に通知されることは有りませんので、正確な情報の登録をお願い致します。");
			if (!BirthdayCheck ()) {
				var content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "生年月登録", string.Empty, UiDialPrefab, new UICommonButton.ButtonAction(()=>{
					// Reads the chosen year and month from the dial instance found by its clone
					// name.
					DateTime date = GetBirthday(GameObject.Find("UIDial(Clone)"));
					// Only dates up to now are saved, and the age check then waits for that save
					// through SetAgeFlg.
					if(DateTime.Compare(date,DataCommon.GetNowDateTime()) <= 0)
					{
						SetAge(date);
						StartCoroutine(CheckAage(ShopItemStatus));
					}
					else
					{
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "生年月登録エラー", "未来の生年月は登録することが出来ません。\n再度ご入力をよろしくお願いいたします。", null, null, null, false);
					}
					return true;
				}));
				// ActionFlg is cleared as soon as this popup opens.
				content.OnOpenAction += () => ActionOk();
				var button = content.transform.FindChild("Button/Button").gameObject;
				button.transform.GetChild(0).FindChild("Text").GetComponent<Text>().text = "キャンセル";
				button.transform.GetChild(1).FindChild("Text").GetComponent<Text>().text = "登録";
			} else {
				StartCoroutine(CheckAage(ShopItemStatus));
			}
		}
	}

	IEnumerator CheckAage(CIMstStore ShopItemStatus)
	{
		yield return StartCoroutine(SetUserAge());
		// With no registered birthday, for example after a failed save, the flow ends with no
		// message.
		if (GetUserAge () == -1) {
			yield break;
		}
		if (GetUserAge () < MinorsAge) {
			var content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "未成年者様ご確認", string.Format("{0}を購入します。\n購入する際は、必ず保護者の方の同意を得てご購入下さい。\nこの画面は、お客様がご登録頂いた生年月で20歳をお迎えになる誕生月まで、ご購入の歳に毎回表示されます。\n保護者の同意を得て購入に進む場合は「ＯＫ」ボタンを、そうでない場合は「キャンセル」ボタンをタップして下さい。","ストーリーチケット"), null, new UICommonButton.ButtonAction(()=>{
				BuyJewel(ShopItemStatus,()=>{ ResultBuy(ShopItemStatus);});
				return true;
			}));
			content.OnOpenAction += () => ActionOk();
			var button = content.transform.FindChild("Button/Button").gameObject;
			button.transform.GetChild(0).FindChild("Text").GetComponent<Text>().text = "キャンセル";
			button.transform.GetChild(1).FindChild("Text").GetComponent<Text>().text = "OK";
		} else {
			BuyJewel (ShopItemStatus,()=>{ ResultBuy(ShopItemStatus);});
		}
	}

	void ResultBuy(CIMstStore ShopItemStatus)
	{
		// The after value adds the item's paid and free counts to the current total: 30 held plus
		// 10 and 2 shows 30 and then 42.
		BuyResultJewel.GetComponent<ShopJewelTicketUI> ().SetResult("ストーリーチケット", GetUserjewel (), GetUserjewel () + ShopItemStatus.paid_value + ShopItemStatus.free_value);
		var content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "購入完了", string.Empty, BuyResultJewel, null, null, false);
		content.OnOpenAction += () => ActionOk();
		content.addButton ("Shopに戻る", AtlasTable._Common.eui_common.common_btn_red, 180, 0, new UICommonButton.ButtonAction(()=>{ return true;}));
        content.addButton("ストーリーを読む", AtlasTable._Common.eui_common.common_btn_red, 230, 0, new UICommonButton.ButtonAction(() => {
            CachedMonoSingleton<AppManager>.instance.menu_btn_story();
            return true;
        }));
		// Starts the whole flow again with the last requested item.
		content.addButton ("続けて購入する", AtlasTable._Common.eui_common.common_btn_blue, 240, 1, new UICommonButton.ButtonAction(()=>{
			if(m_BufStore != null)
			{
				BuyTicket (m_BufStore);
			}
			return true;
		}));
    }

	private DateTime GetBirthday(GameObject Content)
	{
		Transform _dail_year = Content.transform.FindChild("Dial_Year");
		Transform year_contentTransitsion = _dail_year.FindChild("Dial/Content");
		int year = 0;
		// Dial content moves in steps of 57 and the offset is rounded to the nearest step: y 5358
		// gives 94.0, so index 94 and year 1994.
		float btn = year_contentTransitsion.GetComponent<RectTransform>().anchoredPosition.y/57;
		year = (int)(btn + 0.5f) + StartYear;

		Transform _dail_month = Content.transform.FindChild("Dial_Month");
		Transform month_contentTransitsion = _dail_month.FindChild("Dial/Content");
		int month = 0;
		btn = month_contentTransitsion.GetComponent<RectTransform>().anchoredPosition.y/57;
		month = (int)(btn + 0.5f)+ StartMonth;
		Debug.Log(year + " 年 " + month + " 月 ");
		// DateTime throws if the month index falls outside 1 to 12.
		DateTime date = new DateTime(year,month,1);
		return date;
	}
}
