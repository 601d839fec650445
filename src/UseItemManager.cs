/*
 * A singleton that loads the UseItemSimple prefab once in Awake and uses it to build the
 * confirmation popup for using an item. Only story vitality recovery is handled; any other type
 * returns null. It works out how many items can be used, fills a dial with that many choices, and
 * passes the chosen count to actionDecide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

public class UseItemManager : MonoSingleton<UseItemManager>
{
	private UseItemUI mPrefabUseItemUI;
	

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Awake()
	{
		GameObject obj  = Resources.Load("UIParts/UseItemSimple") as GameObject;
		mPrefabUseItemUI = obj.GetComponent<UseItemUI>();
	}

	/// <summary>
	/// アイテム使用決定ポップアップの表示
	/// </summary>
	public UIPopupWindow OpenItemUsePopupSimple(string title, string message, Constants.ITEM_EFECT_TYPE itemType, int itemNum, int currentVital, Func<int, bool> actionDecide, UICommonButton.ButtonAction actionCancel = null)
	{
		// Negative inputs are clamped to 0 before the limit is worked out.
		if (itemNum < 0) itemNum = 0;
		if (currentVital < 0) currentVital = 0;
		int itemUseLimitNum = 0;
		string strLabelStatus = string.Empty;

		switch (itemType)
		{
		case Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY:
			// Room left before the maximum; for example, a current value of 2 leaves
			// STORY_VITALITY_MAX minus 2.
			itemUseLimitNum = DataCommon.STORY_VITALITY_MAX - currentVital;
			strLabelStatus = "現在のストーリーチケット数";
			break;

		default:
			return null;
		}
		// The limit is also capped by the items held; for example, room for 10 with 3 held gives
		// 3.
		if (itemUseLimitNum > itemNum) itemUseLimitNum = itemNum;
		// Only the displayed count is capped at 999, after the limit has already used the real
		// count.
		if (itemNum > 999) itemNum = 999;

		// With no usable amount, a cancel-only popup with the cannot-use message is returned
		// instead.
		if (itemUseLimitNum <= 0)
		{
			return UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL, title, "このアイテムを使用することはできません",
			                                  null, null, actionCancel);
		}

		UIPopupWindow obj = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, title, string.Empty,
		                                               mPrefabUseItemUI);

		obj.addOriginalButton("キャンセル", Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_ui_common)[(int)Core.Atlas.AtlasTable._Common.eui_common.common_btn_blue], 0f, 0, actionCancel);

		UseItemUI popup = obj.GetContent().GetComponent<UseItemUI>();
		popup.SetUseItem(string.Empty, itemNum, currentVital,(int)itemType, strLabelStatus, string.Empty);
		popup.AddObject();
		popup.SetText("Txt_Message", message);

		// Starts at 1, matching the first dial entry, so deciding without scrolling uses one item.
		int selectNum = 1;

		//ダイヤル生成
		Transform dialTrans = popup.transform.FindChild("Dial/Dial");
		DialRect dial  = dialTrans.GetComponent<DialRect>();
		dial.OnHorizontalChange += () =>
		{
			Core.Base.MonoSingleton <Core.Sound.SoundManager>.instance.sePlay(SEID.touch_move, false, 0, 1f);
            // HorizontalId is zero-based; positions past the limit are ignored and the last valid
            // choice is kept.
            int num = dial.HorizontalId + 1;
            if (num>=1 && num <= itemUseLimitNum)
			{
				selectNum = num;
			}
		};
		GameObject obj_BaseDial = dialTrans.FindChild("Content/Txt_Dial").gameObject;

		//表示上限に合わせて生成
		for(int i = 2; i <= itemUseLimitNum; i++)
		{
			GameObject Dial = Instantiate(obj_BaseDial);
			Dial.GetComponent<Text>().text = i.ToString();
			Dial.transform.SetParent(obj_BaseDial.transform.parent);
			Dial.transform.localScale = Vector2.one;
			Dial.transform.localPosition = Vector2.zero;
		}

		//決定ボタン
		obj.addButton("使用する", Core.Atlas.AtlasTable._Common.eui_common.common_btn_red, 0f, 0, () =>
		                                                                                              {
			return actionDecide(selectNum);
		} );

		return obj;

	}
}
