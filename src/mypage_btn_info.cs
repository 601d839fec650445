/*
 * After system initialization, shows only the child object for the user's main character. On a
 * click it loads the play-info UI parts unless a scene change is in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

public class mypage_btn_info : MonoBehaviour {

	public GameObject[]	CharaNames;

	// Use this for initialization
	void Start()
	{
		//システム初期化
		CachedMonoSingleton<AppManager>.instance.SystemInitialize (()=>{
			CUser cuser = new CUser ();
			cuser.getMainCharacter(this, (CIUserCharacter mainChara) => {
				for ( int i = 0; i < CharaNames.Length; i++ ) {
					CharaNames[i].SetActive(false);
				}
				// Character IDs start at 1, so id 1 enables CharaNames[0].
				CharaNames[mainChara.id - 1].SetActive(true);
			});
		});

		this.GetComponent<Button> ().onClick.AddListener (() => {

			if(CachedMonoSingleton<SceneManager>.instance.IsChange) { return; }

			CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.PlayInfo, UIPartsManager.GrobalType.Normal, null);
		});
	}

	// Update is called once per frame
	void Update () {
	
	}
}
