/*
 * Builds and refreshes the item screen's list. It fetches the user's items, adds a made-up story
 * ticket entry when the profile holds tickets, and sorts the list by id. It then fills
 * dictionaries keyed by effect type (current status value, status caption, result caption, effect
 * enum), which every list row and the use flow read. Start does this only in the "07_Item" scene.
 * UseItem sends a use request, rebuilds everything through ResetItemList and reports before and
 * after values to the calling button. The class also works out the main character's talk mission
 * target, caches icons and lets only one action run at a time through MainAction and ActionOk.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class ItemListManager : MonoBehaviour
{
	public  
	int LimitFavolity = 10000;
	public
	int LimitGamePoint = 1000000000;
	/// <summary>
	/// Set from the main character's happy_favorability each time GetUserProfile receives the
	/// character list.
	/// </summary>
	public int LimitLovePoint;
	
	public GameObject ItemListPrefab;
	public Dictionary<int, string> CharacterNameList = new Dictionary<int, string>();
	public List<CIUserTalkPoint> TalkPointList = new List<CIUserTalkPoint>();

	/// <summary>
	/// Row count that fits without scrolling; with this many rows or fewer, SetScrollBar clamps the
	/// scroll view and hides the bar.
	/// </summary>
	private int ItemMax = 4;
	/// <summary>
	/// Caption for the current value, keyed by effect type; GetUserProfile writes keys 8, 3 and 4,
	/// and this dictionary is never recreated, so those entries are overwritten in place.
	/// </summary>
	private Dictionary<int, string> StatusWordList = new Dictionary<int, string>();
	private Dictionary<int, string> DoWordList = new Dictionary<int, string>();
	private Dictionary<int, Sprite> ItemIconDic = new Dictionary<int, Sprite>();
	private Dictionary<int, Sprite> CharaIconDic = new Dictionary<int, Sprite>();
	
	public GameObject NoItemBase;
	private int CharacterIconCount;
	private const int ItemVariation = 8;
	public System.Action EndAction = null;
	public System.Action UpdateAction = null;
	public GameObject DummyBase;
	
	private CItem cUserItem;
	private CUser cUserProfile;
	private List<CIUserItem> UserItemList;
	/// <summary>
	/// Effect type to current status value; MakeItemList only makes a row for an item whose effect
	/// type has an entry here.
	/// </summary>
	private Dictionary<int, int> UserProfileDic;
	private Dictionary<int, Constants.ITEM_EFECT_TYPE> ItemEffectType;
	private Dictionary<int, string> ItemStatusName;
	
	public int MainCharacter;
	private int StoryVitality;
	private int GameVitality;
	private int TalkVitality;
	private List<EpisodeManager.SideStoryData> SideStoryList = new List<EpisodeManager.SideStoryData>();
	
	private 
	GameObject Content;
	private int SetSpriteCount;
	/// <summary>
	/// Rows actually created by the last MakeItemList run, which can be lower than
	/// UserItemList.Count.
	/// </summary>
	private int UserItemCount;
	private CTalk cTalk;
	private CCharacter cCharacter;
	private CEpisode cEpisode;
	public bool ActionOtherSceneFlg;
	private bool TalkFlg;
	private Sprite CharaImage;
	
	private int ToClearMissonPoint;
	private int TalkMissionPoint;
	
	/// <summary>
	/// Set by MainAction and cleared only by ActionOk, so while it is true every further MainAction
	/// call is dropped.
	/// </summary>
	private bool ActionFlg;

	void Start () 
	{
		EndAction = null;
		// Outside the item scene nothing is fetched here, and UserItemList stays null until
		// ResetItemList or ResetItemListCol runs GetItemStatus.
		if(Core.Base.CachedMonoSingleton <SceneManager>.instance.getNowScene().name == "07_Item")
		{
			// GetItemStatus must come first: it creates cUserProfile, which GetUserProfile calls
			// straight away.
			GetItemStatus();
			GetUserProfile();
			Content = GameObject.Find("Content");
			MakeItemList();
		}
		
		
	}
	private void MakeItemList()
	{
		UserItemCount = 0;
		// With no items at all, the fixed empty message is shown and the screen effect ends here.
		if(UserItemList.Count == 0)
		{
			NoItemBase.transform.FindChild("Text").GetComponent<Text>().text = "所持している\nアイテムはありません。";
			NoItemBase.SetActive(true);
			Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
		}
		else
		{
			UserItemList.ForEach(obj => 
			{
				int outValue;
				// Items whose effect type has no status entry get no row; for example an item of
				// effect type 5 is left out, because only 8, 3 and 4 are filled. outValue carries
				// the current status into the button.
				if(UserProfileDic.TryGetValue(obj.effect_type, out outValue))
				{
					UserItemCount++;
					var objct = Instantiate(ItemListPrefab);
					objct.transform.SetParent(Content.transform);
					objct.transform.localScale = new Vector3(1,1,1);
					objct.transform.localPosition = new Vector3(0,0,0);
					objct.transform.FindChild("Txt_ItemName").GetComponent <Text>().text = obj.name;
					objct.transform.FindChild("HaveNumBase/HaveNum").GetComponent <Text>().text = obj.value.ToString();
					objct.transform.FindChild("Txt_Content").GetComponent<Text>().text = obj.description;
					objct.transform.FindChild("Txt_Have").GetComponent<Text>().text = "所持数";
					GetSprite(objct.transform.FindChild("ItemIcon").GetComponent <Image>(), obj.id, obj.effect_type);
					// Every key written to UserProfileDic in GetUserProfile is written to
					// StatusWordList and DoWordList at the same time, so these direct lookups find
					// an entry for any row that got this far.
					objct.transform.FindChild ("Btn_Use").GetComponent<item_btn_select>().SetStatus(obj, outValue, StatusWordList[obj.effect_type], DoWordList[obj.effect_type], StoryVitality, GameVitality, TalkVitality, DummyBase);
				}
	            return;
			});
		}
		// This also happens when items exist but none of them matched a status entry, so the
		// screen effect still ends.
		if(UserItemCount == 0)
		{
			Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
		}
		SetScrollBar();
	}
	//ScrollBarの表示設定
	private void SetScrollBar()
	{
		GameObject bar = GameObject.Find("Scrollbar");
		// For example, 3 rows give a clamped view with the bar hidden, and 5 rows give an elastic
		// view.
		if(UserItemCount <= ItemMax)
		{
			if(bar != null)
			{
				transform.GetComponent <ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
				bar.SetActive(false);
			}
		}
		else
		{
			transform.GetComponent <ScrollRect>().movementType = ScrollRect.MovementType.Elastic;
		}
	}
	
	//ユーザーアイテム一覧を取得し、リストをID昇順で並び替え
	private void GetItemStatus()
	{
		cUserItem = new CItem();
		// A fresh list each call, so a rebuild never keeps entries from the previous fetch.
		UserItemList = new List<CIUserItem>();
   		cUserItem.getUserItems(this, result => 
			{
				UserItemList = result;
			}
		);
		
		//ストーリーチケットをリストに追加
		cUserProfile = new CUser();
		// The ticket entry gets id and effect_type 8, so it matches status key 8 and sorts by id
		// with the real items; for example 2 free and 3 paid tickets give one entry with value 5.
		cUserProfile.getUserProfile(this, result => 
			{
				if(result.free_ticket + result.paid_ticket > 0)
				{
					CIUserItem ticket = new CIUserItem();
					ticket.name = "ストーリーチケット";
					ticket.description = "ストーリーチケット1枚につき、\n本編ストーリー1Ep読み進めることができます。";
					ticket.value = result.free_ticket + result.paid_ticket;
					ticket.id = 8;
					ticket.effect_type = 8;
					ticket.effect_value = 1;
					UserItemList.Add(ticket);
				}
			}
		);
		
		// Ascending id order, using the difference of the two ids as the comparison result.
		UserItemList.Sort(
			delegate(CIUserItem item1, CIUserItem item2)
			{
				return item1.id - item2.id;
			}
		);
	}
	
	//ユーザー状況取得
	private void GetUserProfile()
	{
		cTalk = new CTalk();
		// These two dictionaries are recreated so that keys from an earlier fetch do not survive.
		UserProfileDic = new Dictionary<int, int>();
		ItemEffectType = new Dictionary<int, Constants.ITEM_EFECT_TYPE>();
		cUserProfile.getUserProfile(this, result => 
		{
			if(result != null)
			{
				// The current story value is derived by DataCommon from the stored vitality and
				// its update time.
				UserProfileDic[8] = DataCommon.getStoryCurrentData(result.story_vitality, result.story_vitality_update);
				StatusWordList[8] = "現在のストーリーチケット数";
				DoWordList[8] = "ストーリーチケットを回復しました";
				ItemEffectType[8] = Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY;

				// The character-list callback below looks up this id, so the profile request is
				// issued before the character list request.
				MainCharacter = result.main_character_id;

				StoryVitality = UserProfileDic[8];


			}
		}
		);
		cUserProfile.getCharacterList(this, result =>
		{
			if(result != null)
			{
				
				// The main character's entry supplies both the love-point status (key 3) and
				// LimitLovePoint.
				int MainIndex = result.FindIndex(chara => chara.id == MainCharacter);
				
				UserProfileDic[3] = result[MainIndex].favorability;
				StatusWordList[3] = "現在のラブ度";
				DoWordList[3] = "カレとのラブ度が上昇しました";
				ItemEffectType[3] = Constants.ITEM_EFECT_TYPE.UP_FAVORABILITY;
				
				
				// Talk points are held per character, so key 4 starts at 0 here and UseItem reads
				// the real value for the chosen character.
				UserProfileDic[4] = 0;
				StatusWordList[4] = "現在の親密度";
				DoWordList[4] = "との親密度が上昇しました";
				ItemEffectType[4] = Constants.ITEM_EFECT_TYPE.UP_TALK_POINT;
				
				result.ForEach(obj =>
		        {
			        // Names are stored as last_name followed directly by first_name, with no
			        // separator.
			        CharacterNameList[obj.id]= obj.last_name + obj.first_name;
				});
				LimitLovePoint = result[MainIndex].happy_favorability;
			}
		}
		);
	}
	
	/// <summary>
	/// EffectType must be one of the keys GetUserProfile filled (8, 3 or 4), because the dictionary
	/// lookups below have no fallback.
	/// </summary>
	public void UseItem(int Id, int EffectType, int value, int CharacterId = 0, item_btn_use ItemBtnUse = null, System.Action ResultMeth = null)
	{
		Debug.Log (Id + " : " + value + " : " + CharacterId + " : " + ItemEffectType[EffectType]);
		int BeforeStatus =  UserProfileDic[EffectType];
		if(ItemEffectType[EffectType] == Constants.ITEM_EFECT_TYPE.UP_TALK_POINT)
		{
			// Talk points belong to each character, so the before value also comes from that
			// character's entry.
			cTalk.GetCharacterTalkPoint(this, MainCharacter, CharacterId, points => BeforeStatus = points.Find(point => point.character_id == CharacterId).talk_point);
		}

		// On success the whole list is fetched again, then the used item is found by id; if it was
		// used up and is gone, the count left stays 0.
		cUserItem.useItem(this, Id, ItemEffectType[EffectType], value, CharacterId, result =>
		{
			if(result == true)
			{
				ResetItemList();
				CIUserItem ResetItem = UserItemList.Find(item => item.id == Id);
				int HaveItemCount = 0;
				
				if(ResetItem != null)
				{
					HaveItemCount = ResetItem.value;
				}
				
				int AfterStatus = 0;
				// For talk points the after value is fetched again into TalkPointList and then
				// read for the chosen character.
				if(ItemEffectType[EffectType] == Constants.ITEM_EFECT_TYPE.UP_TALK_POINT)
				{
					cTalk.GetCharacterTalkPoint(this, MainCharacter, CharacterId, points => TalkPointList = points);
					AfterStatus =  TalkPointList.Find(point => point.character_id == CharacterId).talk_point;
				}
				else
				{
					// For other types the after value comes from UserProfileDic as refilled by
					// ResetItemList.
					AfterStatus =  UserProfileDic[EffectType];
				}
				// ItemBtnUse and ResultMeth default to null but are called here without a check,
				// so callers that can reach a successful result pass both.
				ItemBtnUse.SetResultStatus(AfterStatus, HaveItemCount, BeforeStatus);
				ResultMeth();
			}
		}
		);
	}
	//使用アイテム更新
	public void ResetItemList()
	{
	    // Rows are destroyed first and rebuilt only in the item scene; elsewhere only the data is
	    // refreshed.
	    DestroyList();
		GetItemStatus();
		GetUserProfile();
		if(Core.Base.CachedMonoSingleton <SceneManager>.instance.getNowScene().name == "07_Item")
		{
			MakeItemList();
		}
	}
	
	/// <summary>
	/// A coroutine version of the refresh that spreads the steps over frames and does not rebuild
	/// the rows.
	/// </summary>
	public IEnumerator ResetItemListCol(int EffectType = 0)
	{
		DestroyList();
		yield return null;
		GetItemStatus();
		yield return null;
	
		//最大チケットを所持した時複数枚持っていると勘違いするのでタイプで見ています。
		CIUserItem useItem = UserItemList.Find(item => item.effect_type == EffectType);
		// The icon is loaded into the cache only once for each effect type that the user holds.
		if(useItem != null && !ItemIconDic.ContainsKey(EffectType))
		{
			bool WaitFlg = false;
			ItemIconDic[EffectType] = Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_ui_common)[(int)Core.Atlas.AtlasTable._Common.eui_common.common_ticket_icon];
			WaitFlg = true;
			
			while(!WaitFlg)
			{
				yield return null;
			}
		}
		yield return null;
		GetUserProfile();
		yield return null;
	}
	/// <summary>
  	/// Destroies the list.
  	/// </summary>
	private void DestroyList()
	{
	    if (Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene().name == "07_Item")
	    {
	        // The count is read once, and child 0 is destroyed each time, because DestroyImmediate
	        // removes it from the hierarchy at once and the indices shift down.
	        for (int count = Content.transform.childCount, j = 0; j < count; j++)
	        {
	            DestroyImmediate(Content.transform.GetChild(0).gameObject);
	        }
	    }
	}
	/// <summary>
	/// Every item gets the same ticket icon from the common UI atlas, whatever its id. The sprite
	/// is also cached under its effect type, and each call ends the screen effect.
	/// </summary>
	public void GetSprite(Image img, int Id, int EffectType, int Count  = 0)
	{
		Sprite icon;
		icon = Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_ui_common)[(int)Core.Atlas.AtlasTable._Common.eui_common.common_ticket_icon];
		
		SetSpriteCount++;
		ItemIconDic[EffectType] = icon;
		img.sprite = icon;
		Core.Base.CachedMonoSingleton <SceneManager>.instance.EndScreenEffect();
	}
	
	public void GetCharacterIcon(Image img, int Id)
	{
		// The thumbnail URL is built from the character id, and sprites are cached per id.
		string ImgUrl = Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(Id, 99, 0);
		Sprite CharaIcon;
		
		if(!CharaIconDic.TryGetValue(Id, out CharaIcon))
		{
			// On a cache miss the sprite is applied, cached and counted inside the LoadSprite
			// callback; cache hits are not counted.
			Core.Base.CachedMonoSingleton <LoadAssetBundle>.instance.LoadSprite(ImgUrl, icon =>
			{
				img.sprite = icon;
				CharacterIconCount++;
				CharaIconDic[Id] = icon;
			}
			);
		}
		else
		{
			img.sprite = CharaIcon;
		}
	}
	
	public int GetIconCount()
	{
		return CharacterIconCount;
	}
	

	public class EpData
	{
	    public int CharaId { get; set; }
	    public EpisodeManager.eMissionType MissionType { get; set; }
	}

	/// <summary>
	/// If the current scenario's mission type is Talk, this sets TalkFlg, loads the main
	/// character's popup image once, and computes the talk mission target.
	/// </summary>
	public void GetEpisodeData(int CharaId)
	{
		Core.Base.MonoSingleton<EpisodeManager>.instance.GetScenarioData( (nowEpisode, scenarioInfos) =>
		{
	        if (Core.Base.MonoSingleton<EpisodeManager>.instance.ChkMissionType(scenarioInfos) == EpisodeManager.eMissionType.Talk)
	        {
				TalkFlg = true;
				if(CharaImage == null)
				{
					// For example, MainCharacter 3 gives the sprite name "popup_chara_030101".
					Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(string.Format("popup_chara_0{0}0101", MainCharacter), spr =>
					{
						CharaImage = spr;
					});
				}
			    SetTalkMissonPoint();
	        } 
        },false);
	}
	
	
	
	public bool CheckTalkMission()
	{
		return TalkFlg;
	}
	
	public Sprite GetCharaImage()
	{
		return CharaImage;
	}
	
	
	//メインキャラのストーリー進捗から親密度の目標値を取得
	private void SetTalkMissonPoint()
	{
		cCharacter = new CCharacter();
		cEpisode = new CEpisode();
		int TalkPoint = 0;
		int ClearPoint = 0;
		cTalk.GetCharacterTalkPoint(this, MainCharacter, MainCharacter, result => 
		{
			if(result != null)
			{
				// Both character ids are MainCharacter, so the first entry is taken as the main
				// character's points.
				TalkPoint = result[ 0 ].talk_point;
				CIUserCharacter chara = cCharacter.getCharacterInfo(MainCharacter);
				cEpisode.getEpisode(this, MainCharacter, chara.story_progress, 1, result2 =>
				{
					if(result2 != null)
					{
						cEpisode.getScenarioInfo(this, result2.scenario_info_id, result3 => 
						{
							if(result3 != null)
							{
								result3.ForEach(obj =>
								{
									//ミッションタイプが親密度なら取得
		        					if(obj.type == 7) //7が親密度
		        					{
			        					ClearPoint = obj.value; 
		        					}
						   		});
							}
						}
						);
					}
				}
				);
			}
		}
		);
		// For example, a target of 500 and a current value of 320 give 180 still to go; with no
		// type 7 entry, ClearPoint stays 0.
		ToClearMissonPoint = ClearPoint - TalkPoint;
		TalkMissionPoint = ClearPoint;
	}
	
	//次の目標までの親密度
	public int GetPointToClear()
	{
		return ToClearMissonPoint;
	}

	
	public int GetRestSideStoryPoint(int chara_id)
	{
		int point = 0;
		// Returns 0 when no side story data exists for the character.
		EpisodeManager.SideStoryData have_Data = SideStoryList.Find(Data => Data.CharacterId == chara_id);
		if(have_Data != null)
		{
			point =	have_Data.TalkDetail.side_episode_point;
		}
		return point;
	}
	
	public item_btn_select SetStatusToBuy(item_btn_select Trans, int id, GameObject DummyBase)
	{
		// The id must be present in UserItemList; Find returns null otherwise.
		CIUserItem item =UserItemList.Find(item1 => item1.id == id);
		int AfterStatus = 0;
		string StatusWord = string.Empty;
		string DoWord = string.Empty;
		// If the effect type has no entry, the status shown stays 0 and its words stay empty.
		UserProfileDic.TryGetValue(item.effect_type, out AfterStatus);
		if(StatusWordList.ContainsKey(item.effect_type)) StatusWord = StatusWordList[item.effect_type];
		if(DoWordList.ContainsKey(item.effect_type)) DoWord = DoWordList[item.effect_type];
		// Fills the given button with the current vitality values and returns the same button, so
		// the call can be chained.
		Trans.SetStatus(item, AfterStatus, StatusWord, DoWord, StoryVitality, GameVitality, TalkVitality, DummyBase);
		return Trans;
	}
    public void MainAction(System.Action act)
    {
        // An action is also refused while a scene change is in progress; after a run, the caller
        // must call ActionOk, or every later call is ignored.
        if (!ActionFlg && !Core.Base.CachedMonoSingleton <SceneManager>.instance.IsChange)
        {
            ActionFlg = true;
            act();
        }
    }
	
    public void ActionOk()
    {
        ActionFlg = false;
    }
	
  	public void Button_Click()
 	{
		// Returns to My Page with a fade, using the ALLDestory change type.
		Core.Base.CachedMonoSingleton <SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage,Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
 	}
}
