/*
 * Connects the story button to the story menu and keeps a label showing a story count. After
 * system initialization it registers the click handler and fetches the user profile once, caching
 * two story values that Update reads each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

public class ButtonStory : MonoBehaviour {

	[SerializeField]
	public Text				_count;

	int						StoryVitalityUpdate;
	int						StoryVitality;
	
	void Start () {

		//システム初期化
		CachedMonoSingleton<AppManager>.instance.SystemInitialize (()=>{
			SetStoryButton ();
		});
	}

	void SetStoryButton() {

		this.GetComponentInChildren<Button>().onClick.AddListener( () =>
		{
			// Clicks are ignored while a scene change is already in progress.
			if( !CachedMonoSingleton<SceneManager>.instance.IsChange ){
				CachedMonoSingleton<AppManager>.instance.menu_btn_story();
			}
		});

		CUser userData = new CUser ();

		userData.getUserProfile (this, (CIUserProfile profile) => {

			StoryVitality = profile.story_vitality;
			StoryVitalityUpdate = profile.story_vitality_update;
		});
	}

	void Update() {

		if( _count != null && CachedMonoSingleton<DataStorage>.instance.IsInit )
		{
			// Until the profile callback arrives both cached fields are still zero, so the count
			// is computed from zeros.
			SetHeart (DataCommon.getStoryCurrentData(StoryVitality,StoryVitalityUpdate));
		}
		
	}
	void SetHeart(int num){
		_count.text = num.ToString ();
	}
}
