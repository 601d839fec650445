/*
 * Builds the item-use confirmation popup for one list item. SetStatus must be called first to
 * supply the item, the texts, the vitality figures and DummyBase. OnclickButton or OnClick then
 * work out how many items may be used, open a UIPopupWindow around an instantiated UseTicketPopup
 * and fill its horizontal dial with numbers. They also add a use button that reads the dial
 * through GetDialNum and hands the count to the item_btn_use component on DummyBase. When the
 * limit is below one, the popup switches to its cannot-use form with only a cancel button.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Atlas;
using Core.Scene;
using System;
using UnityEngine.EventSystems;

/// <summary>
/// アイテムウィンドウのアイテム操作
/// </summary>
public class item_btn_select : MonoBehaviour ,
								IPointerUpHandler,
								IPointerDownHandler{
	/// <summary>
	/// Upper bound for the number of items one dial can offer.
	/// </summary>
	private const int UseItemCountLimit = 99;
	/// <summary>
	/// アイテム選択後のポップアップのプレハブ
	/// </summary>
	public UseTicketPopup SelectItemUIPrefab;

	/// <summary>
	/// フリック不可アイテムを入れるアイテムベース
	/// </summary>
	public GameObject DummyBase;
    /// <summary>
    /// アイテムのステータス
    /// </summary>
	private CIUserItem ItemStatus;
	string Statusword = string.Empty;
	string Doword = string.Empty;
	string Name = string.Empty;
	int Status;
	int StoryVitality;
	int GameVitality;
	int TalkVitality;
	int Have;
	ItemListManager ItemListM;

	void Start () {
		// ItemListM is looked up only in the "07_Item" scene; elsewhere it must arrive through
		// OnClick's parameter before DialPopMake uses it.
		if(SceneManager.instance.getNowScene().name == "07_Item" ){
			ItemListM = GameObject.Find ("ScrollBase").GetComponent<ItemListManager>();
		}
	}
	public void OnclickButton(){
		// OnClick runs as the callback given to ItemListM.MainAction.
		ItemListM.MainAction(delegate(){
			OnClick();
		});
	}
	/// <summary>
	/// ポップアップを出す
	/// </summary>
	public void OnClick (ItemListManager ItemList = null) {
		Name = ItemStatus.name;
		Have = ItemStatus.value;
		if (ItemList != null) {
			ItemListM = ItemList;
		}
		// Limit starts as the room left in story vitality, e.g. a maximum of 5 with 2 held gives
		// 3.
		int Limit = DataCommon.STORY_VITALITY_MAX - StoryVitality;
		DialPopMake (ItemListM,Limit);
	}
	public void DialPopMake(ItemListManager ItemList,int Limit, int Id = 0){
		int Count = 0;
		// Limit is cut to the items held, then to 99: holding 2 with room 3 gives 2, and holding
		// 150 with room 200 gives 99.
		if (Have < Limit) {
			Limit = Have;
		}
		if (Limit > UseItemCountLimit) {
			Limit = UseItemCountLimit;
		}
        // アイテム使用確認のポップアップを出す
		UseTicketPopup SelectItemUI = Instantiate(SelectItemUIPrefab);
		int i = 2;
		// TextCount is at least zero exactly when Limit is at least one, which selects the taller
		// usable layout.
		int TextCount = Limit - 1;
		if(TextCount >= 0){
			SelectItemUI.Height = 600f;
		}else{
            SelectItemUI.Height = 500f;
        }
		
		UIPopupWindow Content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "アイテム使用確認", string.Empty, SelectItemUI, null);

        Content.addButton("キャンセル", AtlasTable._Common.eui_common.common_btn_blue, 0, 0, delegate () {
			if(ItemListM.UpdateAction != null){
				ItemListM.UpdateAction();
			}
			if(ItemListM.EndAction != null){
				ItemListM.EndAction();
			}
			return true;
		});
		// The lookup name expects the window to hold a clone of SelectItemUI, whose own name
		// already ends in (Clone); after the lookup the instance made above is destroyed.
		string Preffab = "UseTicketWindow(Clone)(Clone)";

		var Dials = Content.transform.FindChild ("ContentRoot/"+Preffab).gameObject;
		UseTicketPopup ContentParts = Dials.gameObject.GetComponent<UseTicketPopup> ();
		ContentParts.SetUI (Name , Have, StoryVitality);
		Destroy (SelectItemUI.gameObject);
		// ItemListM.ActionOk is deferred until the window has opened.
		Content.OnOpenAction += () => {
			ItemListM.ActionOk();
		};
		if(TextCount >= 0){
				DialRect Dial = ContentParts._dial;
			Dial.OnHorizontalChange += delegate () {
				Core.Sound.SoundManager.instance.sePlay (SEID.touch_move);
			};
				ItemListM.GetSprite (ContentParts._item_icon, ItemStatus.id, ItemStatus.effect_type);
			// The use button delegates to the item_btn_use component on DummyBase, which receives
			// the item and list manager here.
			item_btn_use UseItemAdd = DummyBase.gameObject.GetComponent<item_btn_use>();
			UseItemAdd.SetStatus(ItemStatus,Doword,SelectItemUIPrefab,ItemListM);	
			var DialText = Content.transform.FindChild ("ContentRoot/"+Preffab+"/Content/Dial/Dial/Content/Txt_Dial").gameObject;
			var DialContent = DialText.transform.parent.gameObject;
			// The loop adds Limit − 1 copies of Txt_Dial, labelled 2 through Limit, beside the
			// original entry.
			for (int j = 0; j < TextCount; j++) {
				var NumberText = Instantiate (DialText);
				NumberText.transform.SetParent (DialContent.transform);
				NumberText.transform.GetComponent<Text> ().text = i.ToString();
				NumberText.transform.localScale = Vector2.one;
				NumberText.transform.localPosition = Vector2.zero;
				i++;
			}
           

            Content.addButton("使用する", AtlasTable._Common.eui_common.common_btn_red, 0, 0, delegate () {
				// Id defaults to 0 when DialPopMake is reached through OnClick.
				UseItemAdd.OnClick(Id , GetDialNum(Limit), Statusword ,Status);
				return true;
			});
		}else{
			ContentParts.ChangeDontUsePopup ();
			ItemListM.GetSprite (ContentParts._item_icon, ItemStatus.id, ItemStatus.effect_type);
		}
	}
	int GetDialNum(int Limit){
		string Preffab = "UseTicketWindow(Clone)(Clone)";
		// The window's copy is found by object name in the scene, not through a stored reference.
		GameObject Content = GameObject.Find(Preffab);
		var Dials = Content.transform.FindChild ("Content/Dial/Dial/Content").gameObject;
		float conPos = Dials.transform.GetComponent<RectTransform> ().anchoredPosition.x;
		// The cast applies to conPos − 30 before the integer division: x −90 gives −120 / 60 = −2,
		// so UseCount is 3; x 30 gives 0, so 1.
		int SelNum = (int)(conPos - 30) / 60;
		int UseCount = SelNum * -1 + 1;
		// Only one clamp applies per call because of the else chain: above Limit becomes Limit,
		// otherwise above the items held becomes that count, otherwise zero or less becomes 1.
		if (UseCount > Limit) {
			UseCount = Limit;
		}else if(UseCount > ItemStatus.value){
			UseCount = ItemStatus.value;
		}else if(UseCount <= 0){
			UseCount = 1;
		}
		return UseCount;
	}
	public void SetStatus(CIUserItem ItemStatus, int Status, string Statusword ,string Doword,
		int StoryVitality, int GameVitality, int TalkVitality, GameObject DummyBase){
		this.Status = Status;
		this.ItemStatus = ItemStatus;
		this.Statusword = Statusword;
		this.Doword = Doword;
		this.StoryVitality = StoryVitality;
		this.GameVitality = GameVitality;
		this.TalkVitality = TalkVitality;
		this.DummyBase = DummyBase;
	}
	public void OnPointerDown(PointerEventData eventData) {

	}
	public void OnPointerUp(PointerEventData eventData) {
		
	}
}
