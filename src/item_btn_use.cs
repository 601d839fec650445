/*
 * Carries out the item use chosen in the confirmation popup and shows its result. item_btn_select
 * calls SetStatus to hand over the item, the wording, the result prefab and the list manager.
 * OnClick closes the open confirmation window, stores the count and text, and calls
 * ItemListM.UseItem with itself and ShowResult as the completion callback. ShowResult reads the
 * fields set by SetResultStatus, so these must be filled before that callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Atlas;
using System;
using Core.Base;

/// <summary>
/// アイテム使用ボタンの動作
/// </summary>
public class item_btn_use : MonoBehaviour
{
	/// <summary>
	/// 使用結果ウィンドウのプレハブ
	/// </summary>
	public UseTicketPopup UseItemUIPrefab;
	ItemListManager ItemListM;
	CIUserItem ItemStatus;
	string Doword;
	int UseCount;
	string Statusword;

	/// <summary>
	/// アイテム使用ウィンドウを閉じる
	/// 通信してリザルト画面を表示する
	/// </summary>
	public void OnClick(int Id ,int UseCount, string Statusword,int Status  ){
		// The confirmation window is located by its instantiated object name and closed before the
		// use request is sent.
		GameObject Common = GameObject.Find("CommonWindow(Clone)");
		UIPopupWindow win = Common.GetComponent<UIPopupWindow>();
		win.Close();
		this.UseCount = UseCount;
		this.Statusword = Statusword;
		ItemListM.UseItem(ItemStatus.id , ItemStatus.effect_type ,UseCount ,Id , this ,
			delegate() { ShowResult();});
	}
	/// <summary>
	/// アイテムステータスのセット
	/// </summary>
	/// <param name="ItemStatus">使用アイテム</param>
	/// <param name="Doword">使用形式のテキスト</param>
	/// <param name="UseItemUIPrefab">使用結果ウィンドウ</param>
	/// <param name="ItemListM">アイテムリスト管理用クラス</param>
	public void SetStatus(CIUserItem ItemStatus, string Doword, UseTicketPopup UseItemUIPrefab, ItemListManager ItemListM){
		this.ItemStatus = ItemStatus;
		this.Doword = Doword;
		this.UseItemUIPrefab = UseItemUIPrefab;
		this.ItemListM = ItemListM;
	}
	int ResultStatus;
	int ResultItemCount;
	int BeforeStatus;
	public void SetResultStatus(int Status, int ItemCount, int BeforeStatus){
		ResultStatus = Status;
		ResultItemCount = ItemCount;
		this.BeforeStatus = BeforeStatus;
	}
	private void ShowResult(){
		// LastCount treats ItemStatus.value as the count before use: holding 5 and ending with 2
		// gives 3, and a UseCount of 3 then passes false to CheckResult.
		int LastCount = ItemStatus.value - ResultItemCount;
		Debug.Log (UseCount +" != " +LastCount + " = " + ItemStatus.value + " - " + ResultItemCount);
		if(UseCount != LastCount){
			UseItemUIPrefab.CheckResult (true);
		}else{
			UseItemUIPrefab.CheckResult (false);
		}
		// Outside another scene's flow the result gets its own buttons; otherwise a close-type
		// popup runs EndAction and then UpdateAction when it closes.
		if (!ItemListM.ActionOtherSceneFlg) {
			// Only story-vitality recovery items get the "continue reading" button, which calls
			// AppManager.menu_btn_story to open the scenario screen.
			if (ItemStatus.effect_type == (int)Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY) {
				UIPopupWindow Content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "アイテム使用結果", string.Empty, UseItemUIPrefab, null);

				Content.addOriginalButton("閉じる", AtlasTable.LoadAtlas (AtlasTable.eAtlasTable._Common_ui_common)[(int)AtlasTable._Common.eui_common.common_btn_blue], 0, 0, delegate () {
					Content.Close();
					return true;
				});

                Content.addButton("さっそく続きを読む", AtlasTable._Common.eui_common.common_btn_red, 320, 0, delegate () {
					//シナリオ画面へ遷移
					AppManager.instance.menu_btn_story();
					return true;
				});
			
				// UseItemUIPrefab is passed to the window directly, so the copy's name carries a
				// single (Clone).
				string Preffab = "UseTicketWindow(Clone)";

				var Dials = Content.transform.FindChild ("ContentRoot/" + Preffab).gameObject;
				UseTicketPopup ContentParts = Dials.gameObject.GetComponent<UseTicketPopup> ();
				ItemListM.GetSprite (ContentParts._item_icon, ItemStatus.id, ItemStatus.effect_type);
				// SetResult gets the item counts before and after use together with the status
				// values before and after.
				ContentParts.SetResult (ItemStatus.name, ItemStatus.value, ResultItemCount, Doword, ItemStatus.id, BeforeStatus, ResultStatus ,Statusword);

			} else {
				UIPopupWindow Content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "アイテム使用結果", string.Empty, UseItemUIPrefab, null);
				Content.addButton("OK", AtlasTable._Common.eui_common.common_btn_red, 0, 0, delegate () {
													Content.Close();
													return true;
								});

			}
		}else{
			UIPopupWindow Content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "アイテム使用結果", string.Empty, UseItemUIPrefab, null,delegate () {
				if(ItemListM.EndAction != null){
					ItemListM.EndAction();
				}
				if(ItemListM.UpdateAction != null){
					ItemListM.UpdateAction();
				}
				return true;
			},false);
		}
	
	}
}
