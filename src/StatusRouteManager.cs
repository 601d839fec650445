/*
 * Fills the route panel for the user's main character: a background for that character, one route
 * icon for each chapter reached, and happy- and normal-ending icons showing whether each ending is
 * in the user's album. All work happens in the getMainCharacter callback, which also clears LOAD
 * on both branches.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Core.Atlas;

public class StatusRouteManager : MonoBehaviour
{
	/// <summary>
	/// Takes the character id and chapter number; for example, id 2 and chapter 3 give
	/// status_route_icon02_3.
	/// </summary>
	private const string m_route_texture_name = "status_route_icon0{0}_{1}";
	public Image[] _route_icon;
	public Sprite[] _he_ed_spr;
	public Sprite[] _ne_ed_spr;
	public Image[] _ed_icon;

	public Sprite[] _route_spr;
	public Image _route_bg;

	private bool m_Load = false;
	public bool LOAD
	{
		get { return m_Load; }
	}

	/// <summary>
	/// データを読んで表示開始
	/// </summary>
	public void Create()
	{
		m_Load = true;

		var user = new CUser();

		user.getMainCharacter(this, (res) =>
		{
			if(res != null)
			{
				// ルートの背景の切替を行う
				_route_bg.sprite = _route_spr[res.id - 1];

				List<Sprite> atlas = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Other_status_icon));

				// 進行度
				int chapter = 0;
				if(res.story_progress > 0)
				{
					// chapterを求める
					chapter = (res.story_progress - 1) / 5 + 1;

					// Progress 1–5 is chapter 1 and 6–10 is chapter 2; icons 0 to chapter-1 get
					// sprites.
					for(int chapter_count = 0; chapter_count < chapter; chapter_count++)
					{
						// Find runs at once inside the loop, so each icon gets its own chapter's
						// sprite. An absent name sets null.
						_route_icon[chapter_count].sprite = atlas.Find((a) => { return a.name == string.Format(m_route_texture_name, res.id, chapter_count + 1); });
					}
				}

				// endingの所有率を求める
				var he_episode_list = DataControllerBase.GetMasterEpisode("type = " + (int)EPISODE_TYPE.HAPPY_END + " and character_id = " + res.id);
				var album = new CAlbum();
				if(he_episode_list.Count > 0)
				{
					album.CheckUserAlbum(this, (int)ALBUM_TYPE.ENDING, he_episode_list[0].id, (album_res) =>
					{
						if(album_res)
						{
							// In each sprite pair, index 0 is owned and index 1 is not owned.
							_ed_icon[0].sprite = _he_ed_spr[0];
						}
						else
						{

							_ed_icon[0].sprite = _he_ed_spr[1];
						}
					});
				}
				else
				{
					Debug.LogError("HappyEndがありません");
				}

				// ne_endingの所有率を求める
				var ne_episode_list = DataControllerBase.GetMasterEpisode("type = " + (int)EPISODE_TYPE.NORMAL_END + " and character_id = " + res.id);
				if(ne_episode_list.Count > 0)
				{
					album.CheckUserAlbum(this, (int)ALBUM_TYPE.ENDING, ne_episode_list[0].id, (album_res) =>
					{
						if(album_res)
						{
							_ed_icon[1].sprite = _ne_ed_spr[0];
						}
						else
						{

							_ed_icon[1].sprite = _ne_ed_spr[1];
						}
					});
				}
				else
				{
					Debug.LogError("NormalEndがありません");
				}
				// Cleared once the album checks are requested, not after their callbacks.
				m_Load = false;
			}
			else
			{
				m_Load = false;
				Debug.LogError("キャラクター情報がありません");
			}
		});
	}
}
