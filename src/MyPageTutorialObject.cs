/*
 * One tutorial step, made of a character with a chosen face and a dialogue box. Create resets the
 * flags and starts Loading, which fetches the character from an asset bundle when a still id is
 * set. AnimStart with the step's text runs Set, which places the character, fills in name and
 * message, and moves the UI onto the given canvas. After that, Tap clears ACT so the owner can
 * advance, and Finalzie destroys the character and UI.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MyPageTutorialObject : MonoBehaviour
{
	public GameObject _ui_object;
	public string _character_still_id;
	public string _character_face_id;
	public Text _name;
	public Text _message;
	public Image _bg;

	private Character m_Character;
	private Transform m_CharaObj;
	private bool m_Loading;
	private bool m_Act;
	/// <summary>
	/// Set once the dialogue is showing, or at once when the step has none; subclasses wait on it.
	/// </summary>
	protected bool m_Action;

	public bool ACT
	{
		get { return m_Act; }
	}

	public bool LOADING
	{
		get { return m_Loading; }
	}

	/// <summary>
	/// Local character positions, picked by the 1-based digit taken from the still id.
	/// </summary>
	private readonly Vector3[] chara_pos = new Vector3[]
	{
		new Vector3(-0.2f, -6.5f, 0),
		new Vector3( 0.2f, -6.6f, 0),
		new Vector3(-0.32f, -7.1f, 0),
	};

	public void Create(Transform obj)
	{
		m_CharaObj = obj;
		m_Act = true;
		m_Action = false;
		m_Loading = true;
		// With a still id, the dialogue parts stay hidden until Set shows them. Without one they
		// are destroyed, and AnimStart skips Set as it does for an empty message.
		if(_character_still_id != string.Empty)
		{
			if(_name != null)
			{
				_name.enabled = false;
			}
			if(_message != null)
			{
				_message.enabled = false;
			}
			if(_bg != null)
			{
				_bg.enabled = false;
			}
		}
		else
		{
			if(_name != null)
			{
				DestroyImmediate(_name.gameObject);
			}
			if(_message != null)
			{
				DestroyImmediate(_message.gameObject);
			}
			if(_bg != null)
			{
				DestroyImmediate(_bg.gameObject);
			}
		}
		StartCoroutine(Loading());
	}

	protected IEnumerator Loading()
	{
		bool is_bundle = false;
		if(_character_still_id != string.Empty)
		{
			AssetBundleManager.instance.LoadCharacter(_character_still_id, (obj) =>
			{
				m_Character = obj;
				m_Character.ChangeFace(_character_face_id);
				// Kept hidden until Set places it.
				m_Character.gameObject.SetActive(false);
				is_bundle = true;
			},true);
		}
		else
		{
			is_bundle = true;
		}

		while(!is_bundle)
		{
			yield return null;
		}
		m_Loading = false;
	}

	public void AnimStart(string message, Transform canvas_transform)
	{
		if(message == string.Empty || _character_still_id == string.Empty)
		{
			m_Action = true;
			return;
		}
		StartCoroutine(Set(message, canvas_transform));
	}

	private IEnumerator Set(string message, Transform canvas_transform)
	{
		// Waits for any scene change to finish and for the character to load before anything is
		// shown.
		while(Core.Scene.ChangeSceneManager.instance.IsUse)
		{
			yield return null;
		}
		while(m_Loading)
		{
			yield return null;
		}
		// The third character of the still id is read as a digit; for example, a third character
		// of 2 gives index 1 into chara_pos and the character list.
		int character_id = int.Parse(_character_still_id.Substring(2, 1));

		m_Character.transform.SetParent(m_CharaObj);
		m_Character.transform.localPosition = chara_pos[character_id - 1];
		m_Character.transform.localScale = Vector3.one;
		m_Character.gameObject.SetActive(true);
		CommonUtils.SetLayerRecursively(m_Character.gameObject, 9);

		var chara_list = DataControllerBase.GetMasterCharacter(this, null);
		if(chara_list.Count > 0)
		{
			// A full-width space joins last and first name.
			_name.text = chara_list[character_id - 1].last_name + "　" + chara_list[character_id - 1].first_name;
			_message.text = message;
		}
		else
		{
			Debug.LogError("ID : " + character_id + "は存在しません");
		}

		_name.enabled = true;
		_message.enabled = true;
		_bg.enabled = true;

		_ui_object.transform.SetParent(canvas_transform);
		_ui_object.transform.localPosition = Vector3.zero;
		_ui_object.transform.localScale = Vector3.one;

		m_Action = true;
	}

	public void Tap()
	{
		if(m_Loading)
		{
			return;
		}
		if(!m_Action)
		{
			return;
		}
		// Taps are ignored while loading and before the dialogue is shown, so the owner cannot
		// advance early.
		m_Act = false;
	}

	public void Finalzie()
	{
		if(m_Character != null)
		{
			DestroyImmediate(m_Character.gameObject);
		}
		if(_ui_object != null)
		{
			DestroyImmediate(_ui_object);
		}
	}
}
