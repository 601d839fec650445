/*
 * Opens the global menu popup on a click, ignoring clicks while a scene change is in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

public class mypage_btn_grobal : MonoBehaviour {

	/// <summary>
	/// 開くポップアップの本体
	/// </summary>
	public DefaultPopupBase _grobal_menu;

	void Start() {
		this.GetComponent<Button> ().onClick.AddListener (() => {

			if(CachedMonoSingleton<SceneManager>.instance.IsChange) { return; }

			CachedMonoSingleton<AppManager>.instance.OpenTemplateWindow(_grobal_menu, null, null, null);
		});
	}
}
