/*
 * Runs a rotating carousel of character images and sends the chosen character to the server. Start
 * reads the tutorial state and builds one SelectCharacter per master record. WaitLoading then lets
 * Update accept input once every image has loaded. The left and right buttons step the selection
 * and animate every character one slot. Update drags the characters with the swipe checker's MOVE
 * and snaps the nearest one to the front when the drag ends. DecideAction submits the choice. Each
 * of these paths checks the shared flags m_MoveAnimation, m_Adjust and Swipe before it starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Core.Atlas;
using Core.Base;
using Core.Scene;
using UnityEngine.UI;
using Core.Sound;

public class CharacterSelectManager : MonoBehaviour
{
	const float m_anim_frame = 1f;
	/// <summary>
	/// Duration passed to each character's AdjustUpdate when snapping after a swipe.
	/// </summary>
	const float m_adjust_frame = 0.3f;

	public SwipeChecker _checker;
	public GameObject _character_obj;
	public GameObject _profile_obj;
	public FirstPlayerName _decide_popup;
	public Button _decide_button;

    public SelectCharacter _CharacterImg;
	public Image[] _CharacterProfile;

	/// <summary>
	/// Stays false until WaitLoading sees every character finish loading, and Update ignores input
	/// until then.
	/// </summary>
	bool start = false;

	/// <summary>
	/// Set while the checker reports movement. The first frame MOVE is back to zero with this still
	/// set triggers the snap in Update.
	/// </summary>
	private bool Swipe;
	public bool ADJUST
	{
		get { return m_Adjust; }
	}

	public bool MOVE_ANIM
	{
		get { return m_MoveAnimation; }
	}
	public bool SWIPE
	{
		get { return Swipe; }
	}

	private readonly Vector2[] m_character_pos = new Vector2[]
	{
		new Vector2(-50f,-600f),
		new Vector2(175f,40f),
		new Vector2(-175f,40f),
	};

	/// <summary>
	/// Per-slot tables indexed by a character's NUMBER. Slot 0 is the front, at full scale and
	/// brightness, and slots 1 and 2 sit at 0.4.
	/// </summary>
	private readonly Vector3[] m_character_scale = new Vector3[]
	{
		new Vector3(1f,1f,1f), 
		new Vector3(0.4f,0.4f, 1f), 
		new Vector3(0.4f,0.4f, 1f), 
	};

	private readonly float[] m_chara_rgb = new float[]
	{
		1,
		0.4f,
		0.4f
	};

	private readonly float[] m_start_angle = new float[] { 0, 120, 240 };		// キャラクターの開始位置

	Sprite[] m_ProfileSpr;
	bool m_MoveAnimation;

	private readonly Color m_no_decide_color = new Color (0.4f, 0.4f, 0.4f, 1f);
	/// <summary>
	/// Index of the front character. The server ID sent for it is this value plus one.
	/// </summary>
	private int m_SelectNumber;
	/// <summary>
	/// Main character ID fetched in Start. It stays 0 in the tutorial flow, or when the server
	/// returns nothing.
	/// </summary>
	private int m_NowSelectCharacterID;

	int m_State;
	int m_MaxNum;

    bool m_Adjust;

	private List<SelectCharacter> m_CharacterList;

	void Start ()
	{
		m_MoveAnimation = false;
        m_Adjust = false;
		m_SelectNumber = 0;
		// Must be set before CreateCharacter and SetUI, which size their loops and arrays from it.
		m_MaxNum = Core.Base.CachedMonoSingleton<AppManager>.instance.GetCharacterNum ();
		// CHARACTER_SELECT marks the first-run flow, where choosing also registers a name and clears the
		// tutorial instead of changing partner.
		m_State = CHash.Get<int> (chash_key.PROLOGUE_CLEAR_FLAG);

		if (m_State != (int)TutorialManager.eTutorialState.CHARACTER_SELECT) {
			CUser user = new CUser ();
			user.getMainCharacter (this, (res) =>
			{
				if(res != null)
				{
					m_NowSelectCharacterID = res.id;
				}
				else
				{
					m_NowSelectCharacterID = 0;
				}
			});
		}

		CreateCharacter ();
		SetUI ();

		StartCoroutine (WaitLoading ());
	}

	void CreateCharacter ()
	{
		m_CharacterList = new List<SelectCharacter> ();
	    SelectCharacter obj = null;

		List<CIMstCharacter> character_data = DataControllerBase.GetMasterCharacter(this);
		if(character_data.Count > 0)
		{
			for (int i = 0; i < m_MaxNum; i++)
			{
				obj = Instantiate (_CharacterImg);
				obj.transform.SetParent (_character_obj.transform);

				obj.Create (character_data[i], m_start_angle [i], m_character_scale [i], i, m_chara_rgb [i]);
	            m_CharacterList.Add(obj);
			}

			// Moves each later character to sibling index 0 in turn, which reverses the order. For
			// three characters, [0,1,2] becomes [2,1,0], so character 0 in the front slot is drawn
			// last and appears on top.
			for (int j = 1; j < m_CharacterList.Count; j++)
			{
				m_CharacterList[j].transform.SetSiblingIndex (0);
			}
		}
		else
		{
			Debug.LogError("キャラクター情報がありません");
		}
	}

	void SetUI ()
	{
		// Both profile images start on the current plate: the front one opaque and the back one
		// transparent, ready for ChangePlate's crossfade.
		m_ProfileSpr = new Sprite[m_MaxNum];
		List<Sprite> spr_list = new List<Sprite> (AtlasTable.LoadAtlas (AtlasTable.eAtlasTable._character_character_ui));

		m_ProfileSpr[0] = spr_list.Find (x => x.name == AtlasTable._character.GetAtlasTableName_character_ui(AtlasTable._character.echaracter_ui.character_ichara_info01_plate));
		m_ProfileSpr[1] = spr_list.Find (x => x.name == AtlasTable._character.GetAtlasTableName_character_ui(AtlasTable._character.echaracter_ui.character_ichara_info02_plate));
		m_ProfileSpr[2] = spr_list.Find (x => x.name == AtlasTable._character.GetAtlasTableName_character_ui(AtlasTable._character.echaracter_ui.character_ichara_info03_plate));


		_CharacterProfile[0].sprite = m_ProfileSpr [m_SelectNumber];
		_CharacterProfile[0].color = new Color (1, 1, 1, 1);

		_CharacterProfile[1].sprite = m_ProfileSpr [m_SelectNumber];
		_CharacterProfile[1].color = new Color (1, 1, 1, 0);

		CheckButtonColor ();
	}

	/// <summary>
	/// Checks the characters in list order and yields a frame before each check. It advances only
	/// once the current character has stopped loading, and then enables input and ends the screen
	/// effect.
	/// </summary>
	IEnumerator WaitLoading ()
	{
		var count = 0;
		while (m_CharacterList.Count > count)
		{
			yield return null;
			if (m_CharacterList [count].LOADING) 
				continue;
			
			count++;
		}

		start = true;
		Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
	}

	/// <summary>
	/// Ignored while a drag, slot animation or snap is in progress, or when no popup prefab is
	/// assigned.
	/// </summary>
	public void DecideAction ()
	{
		if (Mathf.Abs(_checker.MOVE) > 0f)
			return;
		if (m_MoveAnimation)
			return;
		if (m_Adjust)
			return;
        
		if (_decide_popup == null)
			return;
		MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);
		// In the tutorial flow, the profile name is confirmed and saved before the character is
		// set. Otherwise the change is confirmed first, and a partner with story progress is reset
		// before the new one is set.
		if (m_State == (int)TutorialManager.eTutorialState.CHARACTER_SELECT)
		{
			CUser user = new CUser ();
			user.getUserProfile (this, (profile) =>
			{
				var window = UIPopupWindow.OpenTemplate (UIPopupWindow.Type.NOBUTTON,  "登録情報",  string.Empty, _decide_popup, null, null, true);
				var component = window.GetContent() as FirstPlayerName; 
				component.SetName (profile.last_name, profile.first_name);
				window.addOriginalButton ("さっそく恋をする", AtlasTable.LoadAtlas (AtlasTable.eAtlasTable._Common_ui_common) [(int)AtlasTable._Common.eui_common.common_btn_red], 250f, 0, () => {
					// 名前を取得
					var names = component.GetNames ();
					if (names == null)
					{
						// 不正な文字列が含まれている場合エラーを出す
						UIPopupWindow.OpenTemplate (UIPopupWindow.Type.CLOSE, "名前登録エラー", "入力された名前は登録出来ません。入力されていない、もしくは空白が含まれている可能性がございます。\n申し訳ありませんがお名前をご確認の上、再度ご入力下さい。");
					}
					else
					{
						// 名前を登録
						var user2 = new CUser ();
						// GetNames returns the first name first; setUserName takes the last name
						// before it.
						user2.setUserName (this, names [1], names [0], (flag) => {
							// Only a successful name save goes on to SetServerData.
							if (flag) {
								SetServerData ();
							}
						});
					}
					return true;
				});
			});
		}
		else
		{
			// 選ばれた
			CUser user = new CUser ();
			user.getMainCharacter (this, (mainChara) =>
			{
				UIPopupWindow.OpenTemplate
				(
					UIPopupWindow.Type.CANCEL_OK,  "キャラクター変更", "キャラクターを変更しますか？", null,
					// OK
					() => {
						// A missing main character or a story_status of 0 means there is nothing
						// to reset, so the selection is sent directly.
						if (mainChara != null && mainChara.story_status != 0) {
							ResetCharacter (mainChara.id, () => {
								SetServerData();
							});
						} else {
							SetServerData();
						}
						return true;
					},
					// NO
					() => {
						return true;
					}
				);
			});
		}
	}

	/// <summary>
	/// Only when the server reset succeeds is the local scenario save for that ID loaded, cleared
	/// and saved back, and ResetAction run.
	/// </summary>
	public void ResetCharacter (int charaId, Action ResetAction = null)
	{
		CCharacter character = new CCharacter ();
		character.resetCharacter (this, charaId, (result) => {
			if (result) {
				ScenarioSaveData saveFile = new ScenarioSaveData ();
				saveFile.Load (charaId);
				saveFile.Clear ();
				saveFile.Save (charaId);
				if (ResetAction != null) {
					ResetAction ();
				}
			}
		});
	}

    private void SetServerData()
    {
		// The success and failure branches below hide this indicator again.
		Core.Base.CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting (-1f);
		CCharacter character = new CCharacter ();
		character.setMainCharacter (this, m_SelectNumber + 1, (result) =>
		{
			if (result) {
				// Success is followed up only when the prologue flag key exists. The tutorial flow
				// then reports tutorial clear and advances the tutorial, and the other flow
				// changes to the _MyPage scene.
				if(CHash.isExistKey(chash_key.PROLOGUE_CLEAR_FLAG))
				{
					if (m_State == (int)TutorialManager.eTutorialState.CHARACTER_SELECT)
					{
						// チュートリアルクリア情報を送らねば遷移しない
						var user = new CUser();
						user.setTutorialClear(this, (tutorialFlag) =>
						{
							Core.Base.CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
							if (!tutorialFlag) {
								// エラー
								UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "エラーが発生しました。", string.Empty, null, null, null, false);
							} else {
								MonoSingleton<TutorialManager>.instance.NextTutorial();
							}
						}, new NetworkTemplate.NonBasePopUp());
					}
					else
					{
                        Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory,true);
                        Core.Base.CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
					}
				}
			} else {
				Core.Base.CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
				UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "エラーが発生しました。", string.Empty, null, null, null, false);
			}
		}, new NetworkTemplate.NonBasePopUp());
	}

	public void SelectRight ()
	{
		// A drag in progress blocks the button unless the checker has flagged a flick.
		if (Mathf.Abs (_checker.MOVE) > 0f && !_checker.FRICK)
		{
			Debug.Log("Move");
			return;
		}
		if (m_Adjust)
		{
			Debug.Log("Adjust");
			return;
		}
		if (m_MoveAnimation)
		{
			Debug.Log ("m_MoveAnimation");
			return;
		}

		MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);
		var pre_number = m_SelectNumber;

		// ChangeSelect runs first so that ChangePlate reads the new index. ChangePlate must start
		// before MoveAnimation, because StartCoroutine runs each body up to its first yield at
		// once; started later, ChangePlate would see m_MoveAnimation already true and exit.
		ChangeSelect (-1);
		StartCoroutine (ChangePlate ());
		StartCoroutine (MoveAnimation (true, pre_number));
	}

	public void SelectLeft ()
	{
        if (Mathf.Abs(_checker.MOVE) > 0f && !_checker.FRICK)
        {
            Debug.Log("MOVE");
            return;
        }
        if (m_Adjust)
        {
            Debug.Log("m_Adjust");
            return;
        }
		if (m_MoveAnimation)
		{
			Debug.Log ("m_MoveAnimation");
			return;
		}

		MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);

		var pre_number = m_SelectNumber;

		ChangeSelect (1);
		StartCoroutine (ChangePlate ());
		StartCoroutine (MoveAnimation (false, pre_number));
	}

	/// <summary>
	/// Shifts every character one slot with wraparound and moves it toward that slot's angle, scale
	/// and brightness. With three characters, moving right takes NUMBER 2 to 0 and 0 to 1. The lock
	/// is held for m_anim_frame seconds.
	/// </summary>
	IEnumerator MoveAnimation (bool right, int prev)
	{
		m_MoveAnimation = true;
		int id = 0;

		if (right) {
			for (int i = 0; i < m_CharacterList.Count; i++) {
				id = ChangeNumber (m_CharacterList [i].NUMBER, 1);
				m_CharacterList [i].NUMBER = id;
				m_CharacterList [i].MoveTo (
					m_start_angle [id]
					, m_character_scale [id]
					, m_chara_rgb [id]
					, m_anim_frame
					, prev
				);
			}
		} else {
			for (int i = 0; i < m_CharacterList.Count; i++)
			{
				id = ChangeNumber (m_CharacterList [i].NUMBER, -1);
				m_CharacterList [i].NUMBER = id;
				m_CharacterList [i].MoveTo (
					m_start_angle [id]
					, m_character_scale [id]
					, m_chara_rgb [id]
					, m_anim_frame
					, prev
				);
			}
		}

		yield return new WaitForSeconds (m_anim_frame);
		// Clearing FRICK lets Update handle drags again after a flick-driven move.
		_checker.FRICK = false;
		m_MoveAnimation = false;
	}

    void Update()
    {
		if (!start)
			return;
		
		if (m_Adjust)
		{
			return;
		}

		if (_checker.FRICK) {
			Swipe = false;
			return;
		}

		if (Mathf.Abs(_checker.MOVE) > 0)
        {
            // スワイプ中
            Debug.Log("スワイプ中");
            Swipe = true;
        }
        else if (Swipe && !_checker.FRICK)
        {
			//フリック指示も停止指示もしていないときで、 
			//フリックが中途終了している状態
			Swipe = false;
            Debug.Log("スワイプ終了");
            //スワイプ終了時一番近い角度に調整
            float min_angle = GetNearAngle(m_CharacterList[0].ANGLE, 0);
            float one_angle = 0;
            int num = 0;
			for (int i = 1; i < m_MaxNum; i++)
			{
				one_angle = GetNearAngle (m_CharacterList [i].ANGLE, 0);
				if (Mathf.Abs (one_angle) < Mathf.Abs (min_angle)) {
					num = i;
					min_angle = one_angle;
				}
			}

            if (min_angle != 0)
            {
                m_Adjust = true;
                m_SelectNumber = num;
                Debug.Log("現在選択 : "+ m_SelectNumber);

                // Adds one num times with wraparound. With three characters this gives a start of
                // 0, 2 or 1 for num 0, 1 or 2. For num 1, character 0 gets 2, character 1 gets 0
                // and character 2 gets 1, which puts character num in slot 0.
                for (int i = num, count = 0; i > count; i--)
                {
                    num = ChangeNumber(num, 1);
                }
				for (int i = 0; i < m_MaxNum; i++)
				{
                    m_CharacterList[i].NUMBER = num;
					num = ChangeNumber (num, 1);
                }
				CheckButtonColor ();

                StartCoroutine(ChangePlate());
                AdjustAngle(min_angle);
            }
        }

		if (Mathf.Abs (_checker.MOVE) > 0 && !_checker.FRICK)
		{
			RotateUpdate (_checker.MOVE);
		}
	}

	/// <summary>
	/// 角度調整処理に入る
	/// </summary>
	/// <param name="angle"> 正なら右に、負なら左調整する </param>
	private void AdjustAngle(float angle)
	{
		for (int i = 0; i < m_MaxNum; i++)
		{
			// Each callback overwrites m_Adjust, so the flag holds whichever result arrived last.
			StartCoroutine(m_CharacterList[i].AdjustUpdate(angle , m_adjust_frame, (res) => {
				m_Adjust = res;
			}));
		}
        Debug.Log("AdjustAngle");

    }

    /// <summary>
    /// Returns the signed turn from begin to 'to', taking the wrapped route when begin is more than
    /// 180 degrees past 'to'. With 'to' = 0, begin 350 gives 10 and begin 30 gives -30.
    /// </summary>
    public static float GetNearAngle(float begin, float to)
	{
		var ret_val = 180 + to;

		if (begin > ret_val)
		{
			ret_val = 360 + to - begin;
		}
		else
		{
			ret_val = to - begin;
		}

		return ret_val;
    }

	/// <summary>
	/// Does nothing while a slot animation runs. Otherwise the back child takes the new plate and
	/// fades in over 0.5 seconds as the front fades out; both are at alpha 0.5 after 0.25 seconds.
	/// The faded image then moves to index 0, so the two images swap roles.
	/// </summary>
	IEnumerator ChangePlate ()
	{
		if (m_MoveAnimation)
			yield break;

		Image back_img = _profile_obj.transform.GetChild (0).GetComponent<Image> ();
		Image front_img = _profile_obj.transform.GetChild (1).GetComponent<Image> ();

		Debug.Log("現在選択 : " + m_SelectNumber);
		back_img.sprite = m_ProfileSpr [m_SelectNumber];

		float frame = 0f;
		float alpha = 0f;
		float anim_frame = 0.5f;

		while (frame < anim_frame)
		{
			frame += Time.deltaTime;
			if (frame > anim_frame) {
				frame = anim_frame;
			}
			alpha = Mathf.Lerp (0f, 1f, frame / anim_frame);
			back_img.color = new Color (1f, 1f, 1f, alpha);
			front_img.color = new Color (1f, 1f, 1f, 1-alpha);
			yield return null;
		}

		front_img.transform.SetSiblingIndex(0);
	}

	public void RotateUpdate(float move)
	{
		// Converts drag to degrees at 180 per unit, so a MOVE of 0.5 turns the characters 90
		// degrees.
		float angle = move * 180f;

		int num = 0;
		for (int i = 0; i < m_MaxNum; i++)
		{
			if (_checker.RIGHT)
			{
				num = ChangeNumber (m_CharacterList [i].NUMBER, 1);
				m_CharacterList [i].NUMBER = num;
			}
			if (_checker.LEFT)
			{
				num = ChangeNumber (m_CharacterList [i].NUMBER, -1);
				m_CharacterList [i].NUMBER = num;
			}
			m_CharacterList[i].SetPosition(angle, _checker.RIGHT, _checker.LEFT);
		}
	}

	/// <summary>
	/// Wraps past either end to the other: with three characters, 0 minus 1 gives 2 and 2 plus 1
	/// gives 0.
	/// </summary>
	private void ChangeSelect (int plus_num)
	{
		m_SelectNumber += plus_num;

		if (m_SelectNumber < 0)
		{
			m_SelectNumber = m_MaxNum - 1;
		}
		else if (m_SelectNumber > m_MaxNum - 1)
		{
			m_SelectNumber = 0;
		}
		CheckButtonColor ();
	}

	private void CheckButtonColor ()
	{
		// Greys out and disables the decide button when the shown character is already the main
		// one and its story_status is 0 or less. The tutorial flow leaves the button as it is.
		if (m_State != (int)TutorialManager.eTutorialState.CHARACTER_SELECT) {
			CUser user = new CUser ();
			user.getMainCharacter (this, (res) =>
			{
				if(m_NowSelectCharacterID == m_SelectNumber + 1 && res.story_status <= 0) {
					_decide_button.image.color = m_no_decide_color;
					_decide_button.enabled = false;
				} 
				else
				{
					_decide_button.image.color = Color.white;
					_decide_button.enabled = true;
				}
			});
		}
	}

	private int ChangeNumber (int num, int plus_num)
	{
		int ret_val = num + plus_num;
		if (ret_val < 0) {
			ret_val = m_MaxNum - 1 ;
		} else if (ret_val > m_MaxNum - 1) {
			ret_val = 0;
		}
		return ret_val;
	}
}
