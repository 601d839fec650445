/*
 * For a given index, fetches that event from the parent banner, lets the banner set up this
 * object, then loads the event's sprite by its resource name without the .unity3d suffix.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Core;

public class BannerItem : UIBehaviour
{
	[SerializeField]
	private Image uiImage;
	private MyPageBanner banner;
	
	private int nowCount;

	protected override void Awake ()
	{
		banner = GetComponentInParent<MyPageBanner>();
	}

	public void UpdateItem (int count)
	{
		nowCount = count;
		CIMstEvent em = banner.GetEvent (nowCount);
		banner.SetUpGO (nowCount, gameObject);

		LoadAssetBundle.instance.LoadSprite (
			em.resource_name.Replace (".unity3d",string.Empty),
			spr =>
			{
				// The sprite arrives in a callback, so the image reference is checked before it is
				// used.
				if (uiImage != null)
				{
					uiImage.sprite = spr;      	
				}
			});					
	}	
}
