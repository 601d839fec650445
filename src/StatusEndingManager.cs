/*
 * Sets the happy- and normal-ending icons for one character on the status screen. SettingUI runs
 * one frame later and looks up the character's ending episodes in master data. It asks CAlbum
 * whether the user owns each one and picks the on or off sprite. ed_info is indexed by character
 * id minus one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class StatusEndingManager : MonoBehaviour {

	[SerializeField]
	public CharacterInfo[] ed_info;

	private bool m_Load = false;
	public bool LOAD
	{
		get { return m_Load; }
	}

	public void SettingEndingUI(int chara_id)
	{
		m_Load = true;
		StartCoroutine(SettingUI(chara_id));
	}

	IEnumerator SettingUI(int chara_id)
	{
		// m_Load turns false as soon as both album checks are requested; the icons themselves
		// change in their callbacks.
		yield return null;
		int array_number = chara_id - 1; // id - 1 が要素数の数

		#region HE
		var he_episode_list = DataControllerBase.GetMasterEpisode("type = " + (int)EPISODE_TYPE.HAPPY_END + " and character_id = " + chara_id);

		var album = new CAlbum();
		// Only the first matching episode is checked.
		if(he_episode_list.Count > 0)
		{
			album.CheckUserAlbum(this, (int)ALBUM_TYPE.ENDING, he_episode_list[0].id, (res) =>
			{
				if(res)
				{
					ed_info[array_number]._he_icon.sprite = ed_info[array_number]._he_on;
				}
				else
				{
					ed_info[array_number]._he_icon.sprite = ed_info[array_number]._he_off;
				}
			});
		}
		else
		{
			Debug.LogError("HappyEndがありません");
		}
		#endregion HE

		#region NE
		var ne_episode_list = DataControllerBase.GetMasterEpisode("type = " + (int)EPISODE_TYPE.NORMAL_END + " and character_id = " + chara_id);
		if(ne_episode_list.Count > 0)
		{
			album.CheckUserAlbum(this, (int)ALBUM_TYPE.ENDING, ne_episode_list[0].id, (res) =>
			{
				if(res)
				{
					ed_info[array_number]._ne_icon.sprite = ed_info[array_number]._ne_on;
				}
				else
				{
					ed_info[array_number]._ne_icon.sprite = ed_info[array_number]._ne_off;
				}
			});
		}
		else
		{
			Debug.LogError("NormalEndがありません");
		}
		#endregion NE
		m_Load = false;
	}

	[System.Serializable]
	public class CharacterInfo
	{
		public Sprite _he_on;
		public Sprite _he_off;
		public Sprite _ne_on;
		public Sprite _ne_off;
		public Image _he_icon;
		public Image _ne_icon;
	}
}
