/// <summary>
/// ショップ画面の画面遷移
/// </summary>
using UnityEngine;
using System.Collections;
using Core.Atlas;
using Core.Scene;
using System;
using Core.Base;

/// <summary>
/// Start loads the user profile into UserProfile through an asynchronous callback. BirthdayCheck
/// and GetUserAge read that field, so they depend on the callback having already filled it in.
/// </summary>
public class ShopMain :  MonoBehaviour
 {
	/// <summary>
	/// Dial step 0 maps to this year, so GetBirthday adds it to the rounded dial index.
	/// </summary>
	const int StartYear = 1900;
	const int StartMonth = 1;
	const int MinorsAge = 20;
	/// <summary>
	/// ポップアップのプレハブ
	/// </summary>
	public PopupContentBase UiDialPrefab;
	public PopupContentBase BuyResultJewel;
	CIUserProfile UserProfile;
	// Use this for initialization
	void Start () {
		// SetProfile is only started here and finishes later, while the coroutine ends the screen
		// effect one frame later.
		StartCoroutine(WaitSprite() );
		SetProfile ();
	}
	IEnumerator WaitSprite(){
		// Waiting one frame lets the scene draw once before the transition effect is ended.
		yield return null;
		SceneManager.instance.EndScreenEffect ();

	}
	/// <summary>
	/// ジェム購入ボタンの処理
	/// </summary>
    public void Click_Ticket () {
        SceneManager.instance.ChangeScene(SceneList.eScene._ShopStoryTicket ,Core.Scene.ChangeSceneManager.eChangeType.Fade , SceneManager.ChangeType.ALLDestory, true);
	}
	/// <summary>
	/// マイページボタンの処理
	/// </summary>
    public void ClickMypage () {
        SceneManager.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
	}
	/// <summary>
	/// ユーザープロフィールのセット。
	/// </summary>
	void SetProfile(){
		// Each call builds a fresh CUser and overwrites UserProfile when its callback arrives; the
		// callback also resets the scene-change loading timer.
		CUser CUser = new CUser ();
		CUser.getUserProfile(this,delegate (CIUserProfile result) {	
			UserProfile = result;
            ChangeSceneManager.instance.ResetLoadingTimer();
        });
	}
	/// <summary>
	/// 誕生日情報のgetter。
	/// </summary>
	/// <returns>誕生日</returns>
	DateTime GetBirthday(GameObject Content){
		var YearD = Content.transform.FindChild ("Dial_Year");
		var Year = YearD.FindChild ("Dial/Content");
		int YearInt = 0;
		// The dial content moves 57 units per entry; adding 0.5 before the int cast rounds to the
		// nearest entry for positive offsets, e.g. y 5700 gives index 100 and year 2000.
		float PosY = Year.GetComponent<RectTransform> ().anchoredPosition.y / 57f;
		YearInt = (int)(PosY + 0.5f) + StartYear;

		var MonthD = Content.transform.FindChild("Dial_Month");
		var Month = MonthD.FindChild ("Dial/Content");
		int MonthInt = 0;
		PosY = Month.GetComponent<RectTransform> ().anchoredPosition.y / 57f;
		// Same mapping from StartMonth, e.g. y 285 gives index 5 and month 6; the DateTime
		// constructor below throws if the month leaves 1 to 12.
		MonthInt = (int)(PosY + 0.5f) + StartMonth;

		Debug.Log(YearInt+" 年 "+ MonthInt+" 月 ");
		DateTime Birthday = new DateTime(YearInt, MonthInt, 1);
		// A birthday later than the current time is replaced with 0001-01-01, the earliest
		// DateTime, instead of being returned.
		if (Birthday.CompareTo (DateTime.Now) >= 1) {
			Birthday = new DateTime(1, 1, 1);
		}
		return Birthday;
	}
	/// <summary>
	/// ユーザー情報に誕生日データが登録されているかの判定
	/// </summary>
	/// <returns><c>true</c>誕生日情報が空でない ,
	/// <c>false</c>誕生日情報が空</returns>
	public bool BirthdayCheck(){
		bool BirthCheck = false;
		// Any non-empty payment_birthday string counts as registered; its format is not checked
		// here.
		if (!string.IsNullOrEmpty (UserProfile.payment_birthday)) {
			BirthCheck = true;
		}
		return BirthCheck;
	}
	/// <summary>
	/// 誕生日情報のセット。
	/// </summary>
	/// <param name="Birthday">誕生日</param>
	public void SetAge(DateTime Birthday, System.Action EndAction){
		var CUser = new CUser();
		// EndAction runs only after the birthday is saved and the profile is fetched again; when
		// result is false, nothing further happens and EndAction is never called.
		CUser.setPaymentBirthday (this, Birthday.Year, Birthday.Month, delegate(bool result) {
			if (result) {
				CUser = new CUser();
				CUser.getUserProfile(this,delegate (CIUserProfile result2) {
					UserProfile = result2;
                        EndAction();
                	});
			}
		});
	}
	/// <summary>
	/// ユーザーの年齢を取得する
	/// </summary>
	/// <returns>ユーザーの年齢</returns>
	int GetUserAge(){
		int UserAge = 0;
		// payment_birthday is read as yyyyMM from its first six characters, so "199805" gives 1998
		// and 5; a shorter or non-numeric value makes Substring or int.Parse throw.
		int Year = int.Parse(UserProfile.payment_birthday.Substring (0, 4));
		int Month = int.Parse(UserProfile.payment_birthday.Substring (4, 2));
		DateTime Birthday = new DateTime (Year, Month, 1);
		DateTime ToDay = DataCommon.GetNowDateTime ();
		UserAge = ToDay.Year - Birthday.Year;
		// Born in June of year Y and checked in March of Y+24: the first guess is 24, and today
		// minus 24 years falls in March of Y, before June 1, so the age is 23. On the birth
		// month's 1st the >= also subtracts one.
		if (Birthday >= ToDay.AddYears (-UserAge)) {
			UserAge--;
		}
		return UserAge;
	}
	/// <summary>
	/// ストア定義からの購入処理
	/// </summary>
	/// <param name="ShopItemStatus">購入アイテムのステータス</param>
	/// <param name="result">購入後の処理</param>
	public void BuyStoreItem(CIMstStore ShopItemStatus, System.Action result){
        // In debug mode the store is skipped: the completion callback runs at once and the profile
        // is reloaded as after a real purchase.
        if (Utiles.debug)
        {
            result();
            SetProfile();
        }
		else
		MonoSingleton<PurchaseManager>.instance.Purchase(ShopItemStatus, delegate (PurchaseManager.ePurchaseResult type, string str,CIMstStore result2) {
			// Only Success runs result and reloads the profile; Cancel and every other result just
			// show a close-only popup, and result is never called.
			if (type == PurchaseManager.ePurchaseResult.Success) {
				result();
				SetProfile ();
			} else if (type == PurchaseManager.ePurchaseResult.Cancel){
				UIPopupWindow Content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "購入キャンセル", "購入をキャンセルしました。", null, null);
				Content.OnOpenAction += () => {
				};
			}else{
				UIPopupWindow Content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "購入エラー", "購入エラーが発生しました。", null, null);
				Content.OnOpenAction += () => {
				};
			}
		});
	}
}
