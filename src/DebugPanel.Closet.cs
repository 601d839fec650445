/*
 * Builds debug popups that list every clothing or furniture master entry, 10 per page, and grant
 * items on OK. Each create coroutine waits for CreateCloset or CreateFurniture to hand back the
 * item objects through a callback before opening the popup. The same buyIds list given to the
 * builder is the one later passed to SendItems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// デバッグメニュー：衣装・家具の付与ポップアップ
/// </summary>
public partial class DebugPanel
{
	/// <summary>
	/// 1ページに並べる数
	/// </summary>
	const int PRESENT_PAGE_COUNT = 10;

	IEnumerator createClosetPopup()
	{
		List<CIMstClothing> clothings = DataControllerBase.GetMasterClothing(this);
		List<int> buyIds = new List<int>();
		List<GameObject> objects = null;
		// Empty shop, owned-item and sprite collections mean the list comes from master data
		// alone; yielding on the coroutine ensures objects is assigned before the popup uses it.
		yield return StartCoroutine(CreateCloset(PRESENT_PAGE_COUNT, 0, clothings, new List<CIMstShop>(), new List<CIUserClothing>(), new Dictionary<int, Sprite>(), buyIds, (a) => objects = a));
		OpenPresentPopup("衣装付与", OBJECT_TYPE.CLOTHING, objects, buyIds);
	}

	IEnumerator createFurniturePopup()
	{
		List<CIMstFurniture> furnitures = DataControllerBase.GetMasterFurniture(this);
		List<int> buyIds = new List<int>();
		List<GameObject> objects = null;
		yield return StartCoroutine(CreateFurniture(PRESENT_PAGE_COUNT, 0, furnitures, new List<CIMstShop>(), new List<CIUserFurniture>(), new Dictionary<int, Sprite>(), buyIds, (a) => objects = a));
		OpenPresentPopup("家具付与", OBJECT_TYPE.FURNITURE, objects, buyIds);
	}

	/// <summary>
	/// 並べた項目を表示し、OK で選ばれた id をまとめて付与する
	/// </summary>
	void OpenPresentPopup(string title, OBJECT_TYPE type, List<GameObject> objects, List<int> buyIds)
	{
		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, title, string.Empty);
		popup.SetContent(popup.UIContentParts.UIScrollObject);
		ScrollObject scrollObject = popup.GetContent() as ScrollObject;
		foreach (GameObject obj in objects)
		{
			scrollObject.AddObject(obj);
		}
		popup.addCancelButton();
		popup.addOKButton(null, 0, 0, () =>
		{
			// SendItems reads buyIds when OK is pressed, so ids added after the popup opened are
			// included.
			StartCoroutine(SendItems(type, buyIds));
			return true;
		});
	}
}
