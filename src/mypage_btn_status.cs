/*
 * Opens the status popup on a click, ignoring clicks while the scene is changing.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

public class mypage_btn_status : MonoBehaviour {

	void Start () {
		this.GetComponent<Button> ().onClick.AddListener (() => {

			if(CachedMonoSingleton<SceneManager>.instance.IsChange) { return; }

			CachedMonoSingleton<AppManager>.instance.OpenStatusPopup();
		});
	}

}
