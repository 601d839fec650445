/*
 * Status popup showing the main character's icon, story progress, ending icons and route panel.
 * Create starts every part, and Wait clears LOAD only after both the ending and route managers
 * report done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StatusPopup : DefaultPopupBase
{
	public override float ContentHeight { get { return 200.0f; } }

	public Image _chara_icon;
	public StatusEndingManager _ending_manager;
	public StatusRouteManager _route_manager;
	public Text _chapter_detail;
	public Sprite[] _chara_icon_spr;

	private int m_CharaterID;

	private bool m_Load = false;
	public bool LOAD
	{
		get { return m_Load; }
	}

	public void Create()
	{
		name = "StatusPopup";
		m_Load = true;
		SetCharaIcon();
		SettingChapter();
		SettingEndingUI();
		SettingRouteUI();
		StartCoroutine(Wait());
	}

	IEnumerator Wait()
	{
		while(_ending_manager.LOAD)
		{
			yield return null;
		}
		while(_route_manager.LOAD)
		{
			yield return null;
		}
		m_Load = false;
	}

	private void SetCharaIcon()
	{
		var user = new CUser();
		user.getMainCharacter(this, (res) =>
		{
			if(res != null)
			{
				m_CharaterID = res.id;
				// Icon sprites are indexed by character id minus one.
				_chara_icon.sprite = _chara_icon_spr[(m_CharaterID - 1)];
			}
			else
			{
				Debug.LogError("攻略キャラ情報が取得できませんでした");
			}
		});
	}

	// 進行度を表すテキスト
	private void SettingChapter()
	{
		var user = new CUser();
		user.getMainCharacter(this, (res) =>
		{
			if(res != null)
			{
				if(res.story_progress <= 0)
				{
					_chapter_detail.gameObject.SetActive(false);
				}
				else
				{
					// Five episodes make one chapter. Progress 7 gives chapter 6/5+1 = 2 and
					// episode 7%5 = 2, shown as "(Chapter2 2/5 )". Progress 10 gives chapter 2 and
					// episode 5.
					int chapter = 0;
					int episode = 0;

					// Chapter取得
					chapter = (res.story_progress - 1) / 5 + 1;

					// Episode取得
					episode = (res.story_progress % 5) != 0 ? res.story_progress % 5 : 5;

					_chapter_detail.text = string.Format("(Chapter{0} {1}/5 ) ", chapter, episode);
				}
			}
		});
	}

	private void SettingEndingUI()
	{
		int chara_max = AppManager.instance.GetCharacterNum();
		for(int chara_count = 0; chara_count < chara_max; chara_count++)
		{
			// Character ids are 1-based, so ids 1 through the character count are each passed on.
			_ending_manager.SettingEndingUI(chara_count + 1);
		}
	}

	private void SettingRouteUI()
	{
		_route_manager.Create();
	}
}
