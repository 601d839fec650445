/*
 * Popup body showing one sprite: the child Image is found on first use and cached, and SetImage
 * resizes it to the sprite so ContentHeight reports the sprite's native height.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像を1枚見せるポップアップの中身。画像は子 "Image" に入る
/// </summary>
public class UIPopupImage : PopupContentBase
{
	private Image m_Image;

	private Image image
	{
		get
		{
			if (m_Image == null)
			{
				m_Image = cachedTransform.FindChild("Image").GetComponent<Image>();
			}
			return m_Image;
		}
	}

	/// <summary>
	/// 画像の高さ
	/// </summary>
	public override float ContentHeight
	{
		get { return image.rectTransform.sizeDelta.y; }
	}

	/// <summary>
	/// 画像を設定し、画像の大きさに合わせる
	/// </summary>
	public void SetImage(Sprite sprite)
	{
		image.sprite = sprite;
		image.SetNativeSize();
	}
}
