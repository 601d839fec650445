/*
 * Forwards button clicks to the item menu, ignoring them while a scene change is in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

public class mypage_btn_item : MonoBehaviour {

	void Start() {
		this.GetComponent<Button> ().onClick.AddListener (() => {

			if(CachedMonoSingleton<SceneManager>.instance.IsChange) { return; }

			CachedMonoSingleton<AppManager>.instance.menu_btn_item();
		});
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
