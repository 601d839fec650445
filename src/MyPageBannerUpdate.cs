/*
 * Fills each banner item once through BannerItem.UpdateItem during the initial setup; after
 * post-setup it switches the parent DialRect to unrestricted movement and ignores later item
 * updates.
 */
using UnityEngine;

[RequireComponent(typeof(InfiniteScroll))]
public class MyPageBannerUpdate : UnityEngine.EventSystems.UIBehaviour, IInfiniteScrollSetup
{
	bool isSetuped = false;

	public void OnPostSetupItems()
	{
		this.GetComponentInParent<DialRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
		isSetuped = true;


	}
	

	public void OnUpdateItem(int itemCount ,UnityEngine.GameObject obj)//一回だけ動くよ
	{
		if (isSetuped) {
			return;
		}
		var Item = obj.GetComponentInChildren<BannerItem>();
		Item.UpdateItem(itemCount);
	}
}
