/*
 * Builds a looping banner carousel from master events of certain types whose date window contains
 * the current time. Awake filters the events and destroys the object if none are left. Start sets
 * the dial sizes and hooks the auto-advance timer to horizontal changes. Update then calls
 * AddHorizontalId(0) each time the timer ends, unless there is only one event. Scroll ids, which
 * are unbounded, wrap by modulo onto both the event list and a pool of item objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyPageBanner : MonoBehaviour {

	/// <summary>
	/// Update advances it by Time.deltaTime; it is reset on expiry and on any horizontal change, so
	/// a manual swipe restarts the wait.
	/// </summary>
	Timer ChangeTimer = new Timer(3f);
	DialRect mRect;
	InfiniteScroll mInfinite;

	List<CIMstEvent> allEvents = new List<CIMstEvent>();

	/// <summary>
	/// Keyed by the wrapped pool slot; a later SetUpGO for the same slot overwrites the earlier
	/// object.
	/// </summary>
	Dictionary<int, GameObject> ContentGameObjects;

	/// <summary>
	/// Unity's overloaded null check is true once the object is destroyed; then a popup opens when
	/// env_id is nonzero and null is returned.
	/// </summary>
	DialRect dialRect {
		get {
			if (this.gameObject == null) {
				if (Utiles.env_id != 0) {
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "バナーエラー", "バナー処理でエラーが出ました。現在対応中です。本番に影響はありません");
				}
				return null;
			}
			if (mRect == null) {
				mRect = this.GetComponent<DialRect> ();
			}
			return mRect;
		}
	}

	InfiniteScroll infiniteScr {
		get {
			if (this.gameObject == null) {

				if (Utiles.env_id != 0) {
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "バナーエラー", "バナー処理でエラーが出ました。現在対応中です。本番に影響はありません");
				}
				return null;
			}
			if (mInfinite == null) {
				// Goes through dialRect, so it reads the InfiniteScroll from the dial's content
				// object rather than this one.
				mInfinite = dialRect.content.GetComponent<InfiniteScroll> ();
			}
			return mInfinite;
		}
	}

	void Awake(){
		this.ContentGameObjects = new Dictionary<int, GameObject>();

		var masterEvents = DataControllerBase.GetMasterEvent(this);

		// Keeps only events whose type is in this set; all other types never show here.
		allEvents = masterEvents.FindAll ((CIMstEvent a) => {		//ここだけのイベント
			return a.type == 4 || a.type == 5 || a.type == 6 || a.type == 7
			|| a.type == 8 || a.type == 9 || a.type == 10 || a.type == 11
			|| a.type == 12 || a.type == 13 || a.type == 14 || a.type == 15
			|| a.type == 16 || a.type == 17 || a.type == 18 || a.type == 19
			|| a.type == 20 || a.type == 24 || a.type == 25 || a.type == 28
			|| a.type == 27;
		});

		System.DateTime nowTime = DataCommon.GetNowDateTime();
		// Keeps events whose window is start-inclusive and end-exclusive: for 10:00 to 12:00, now
		// at 12:00 is dropped. Parse throws on an unparsable date.
		this.allEvents.RemoveAll ((CIMstEvent a) => {
			var datefrom = System.DateTime.Parse (a.date_from);
			var dateto = System.DateTime.Parse (a.date_to);

			if (datefrom.Ticks <= nowTime.Ticks && nowTime.Ticks < dateto.Ticks) {
				return false;
			}

			return true;
		});

		// With no events left the banner removes its own game object.
		if (allEvents.Count <= 0) {
			Object.Destroy (this.gameObject);
		}
	}

	void Start () 
	{	
		dialRect.HOEIZONTAL_SIZE = 370.0f;
		dialRect.VERTICAL_SIZE = 370.0f;

		dialRect.OnHorizontalChange += ()=>{
			ChangeTimer.Reset();
		};
	}

	void Update()
	{
		if(this.allEvents.Count == 1)
		{
			return;
		}
		else
		{

			ChangeTimer.Update(Time.deltaTime);
			if (ChangeTimer.IsEnd())
			{
				ChangeTimer.Reset();
				dialRect.AddHorizontalId(0);
			}

		}

	}

	public CIMstEvent GetEvent(int countId)
	{
		if (allEvents.Count == 0) {
			return null;
		}
		// Scroll ids grow without limit in both directions. They wrap around the list, so with
		// 3 events, id 4 maps to index 1 and id -1 to index 2.
		int index = (countId % allEvents.Count + allEvents.Count) % allEvents.Count;
		return allEvents [index];
	}

	/// <summary>
	/// Looks up the event by scroll id and plays the cursor sound unless the type is JUMP_NONE,
	/// then dispatches on type, using option as the URL or scene name; types without a case only
	/// play the sound.
	/// </summary>
	public void PushAction(int countId)
	{
		var Row = this.GetEvent (countId);

		if (Row == null) {
			return;
		}


		var type = Core.Extension.EnumExtension.IndexToEnum<event_type>(Row.type);

		if (type == event_type.MYPAGE_BANNER_JUMP_NONE) {
			return;
		}

		Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay (SEID.BUTTON_CURSOR);

		switch (type) {
		case event_type.MYPAGE_BANNER_GACHA_TOP:
			Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_gacha_top ();
			break;
		case event_type.MYPAGE_BANNER_URL:
			Application.OpenURL (Row.option);
			break;
		case event_type.MYPAGE_BANNER_NEWS:
			Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts (UIPartsList.eUIParts.UINews);
			break;
		case event_type.MYPAGE_BANNER_SCENE:
			Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene (Row.option, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
			break;
		case event_type.MYPAGE_BANNER_STORE:
			Utiles.OpenPlatformStore ();
			break;
		case event_type.MYPAGE_BANNER_SHOP_TOP:
			Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop ();
			break;

		case event_type.MYPAGE_BANNER_SHOP_STORY_TICKET:
			Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop_story_ticket ();
			break;

		default:
			//なし
			break;
		}

	}


	public void SetUpGO(int id, GameObject gameObj)
	{
		if (allEvents.Count == 0) {
			return;
		}

		// The pool size is reset from MinObjectCount on every call before wrapping: with 2 events
		// the pool is 6, so id -1 goes to slot 5.
		infiniteScr.setInstantateItemCount (this.MinObjectCount());
		// The remainder keeps the sign of id, so it is wrapped into the pool's range; ids n and -n
		// take different slots.
		var cnt = (id % infiniteScr.InstantateItemCount + infiniteScr.InstantateItemCount) % infiniteScr.InstantateItemCount;

		this.ContentGameObjects[cnt] = gameObj;
	}

	public GameObject GetContentObject(int Contentid)
	{
		// Uses the pool size last set in SetUpGO, so an id maps to the slot it was stored under.
		var cnt = (Contentid % infiniteScr.InstantateItemCount + infiniteScr.InstantateItemCount) % infiniteScr.InstantateItemCount;
		if (this.ContentGameObjects.ContainsKey (cnt)) {
			return this.ContentGameObjects[cnt];
		}

		return null;
	}

	/// <summary>
	/// Grows the pool to the smallest multiple of the event count that is at least 5, but one event
	/// gives 1: 2 events step 2, 4, 6 to give 6, 3 give 6, and 5 or more are unchanged.
	/// </summary>
	int MinObjectCount()
	{
		var Min = this.allEvents.Count;

		if (Min == 1) {
			return Min;
		}

		if (this.allEvents.Count < 5) {
			while(Min < 5)
			{
				Min += this.allEvents.Count;
			}
		}
		return Min;
	}
}
