/*
 * Holds prefab references set in the inspector, split into popup parts and content templates;
 * other code reads them through the singleton, as ScriptCheckScene does with ScroolContent and
 * UIButton.
 */
using System;
using UnityEngine;
using Core.Base;

/// <summary>
/// UI のプレハブ置き場。ポップアップの窓・マスク・ボタン（prefab）と、ポップアップの中身のひな形（contentPrefab）
/// </summary>
public class UIManager : CachedMonoSingleton<UIManager>
{
	[Serializable]
	public class UIPrefab
	{
		public UIPopupWindow PopupWindow;
		public GameObject UIMask;
		public UICommonButton UITextButton;
	}

	[Serializable]
	public class UIContentPrefab
	{
		public ScrollObject ScroolContent;
		public ScrollText ContentScrollText;
		public UICommonButton UIButton;
		public GameObject UIText;
		public GameObject UIImage;
		public GameObject UIBoxText;
	}

	public UIPrefab prefab;
	public UIContentPrefab contentPrefab;
}
