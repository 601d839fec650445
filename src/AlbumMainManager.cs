/*
 * Builds the album screen: one page per prefab in _page_obj is instantiated under this object and
 * filled with ending and still data for character number index + 1. Each page's icon button shows
 * that page, hides the others and shifts all pages by a row of m_localpos. Each page's still
 * button opens the still viewer once that still has been read. The main character picks the first
 * page shown, and the screen effect ends one frame after setup.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Scene;
using UnityEngine;
using UnityEngine.UI;

public class AlbumMainManager : MonoBehaviour
{
    public AlbumPage[] _page_obj;

    public AlbumStillView _still_view;

    public RectTransform _canvas_rect;

    private const float EventStillConSize = 330.0f;

    private List<AlbumPage> m_PageList;
    

    public GameObject _still_base;

    /// <summary>
    /// Row is the index of the shown page and column is a page index. The shown page sits at the
    /// origin and the others are offset 50 on x, negative when they come before it. Example: row 1
    /// puts pages 0, 1 and 2 at x -50, 0 and 50.
    /// </summary>
    private readonly Vector3[,] m_localpos = new Vector3[,]
    {
        {
            //スタート時とか、＋－
            new Vector3(0, 0, 0),//自分
            new Vector3(50, 0, 0),
            new Vector3(50, 0, 0),
        },
        {
            //2
            new Vector3(-50, 0, 0),
            new Vector3(0, 0, 0),//自分
            new Vector3(50, 0, 0),
        },
        {
            //3
            new Vector3(-50, 0, 0),
            new Vector3(-50, 0, 0),
            new Vector3(0, 0, 0),//自分
        }
    };

    private void Start()
    {
        StartCoroutine(MakePageObj());
    }

    private IEnumerator MakePageObj()
    {
        
        m_PageList = new List<AlbumPage>();
        for(int i = 0; i < _page_obj.Length; i++)
        {
            AlbumPage page = Instantiate(_page_obj[i]);
            page.transform.SetParent(this.transform);
            page.transform.localScale = Vector3.one;
            page.transform.localPosition = Vector3.zero;
            page.Create(GetEpisodeInfo(i));
            m_PageList.Add(page);
        }
        
        m_PageList.ForEach(obj =>
        {
            // Page index and character id differ by one: clicking the icon of the page with
            // character_id 2 shows index 1, moves it to sibling index 0, applies row 1 of
            // m_localpos and hides every other page.
            obj.SetIconButton(() =>
            {
                for(int i = 0; i < m_PageList.Count; i++)
                {
                    if(obj.INFO.character_id - 1 != i)
                    {
                        m_PageList[i].ChangeShowPage(false);
                    }
                    else
                    {
                        m_PageList[i].ChangeShowPage(true);
                        m_PageList[i].transform.SetSiblingIndex(0);
                        SetLocalPosition(i);
                    }
                }
            });

            obj.SetStillButton(() =>
            {
                // An unread still does nothing; only a read one is loaded and opened by
                // FullScreenMode.
                if(!obj.INFO.still_read)
                {
                    return;
                }
                FullScreenMode(obj.INFO.still);
            });
        });

        // Stays 0, the first page, unless the main-character callback supplies a character, whose
        // id is turned into an index by subtracting one.
        int select_chara_number = 0;

        var c_user = new CUser();

        c_user.getMainCharacter(this, (res) =>
        {
            if (res != null)
            {
                select_chara_number = res.id - 1;
            }
        });

        // With a single page no show/hide or repositioning is applied, so it keeps the state
        // Create left.
        if(m_PageList.Count > 1)
        {
            for (int i = 0; i < m_PageList.Count; i++)
            {
                if (select_chara_number != i)
                {
                    m_PageList[i].ChangeShowPage(false);
                }
                else
                {
                    m_PageList[i].ChangeShowPage(true);
                    m_PageList[i].transform.SetSiblingIndex(0);
                    SetLocalPosition(i);
                }
            }
        }

        yield return null;
        SceneManager.instance.EndScreenEffect();
    }

    /// <summary>
    /// Places every page from row number of m_localpos; number and the page count must both stay
    /// below 3 to fit the table.
    /// </summary>
    private void SetLocalPosition(int number)
    {
        for(int i = 0; i < m_PageList.Count; i++)
        {
            m_PageList[i].transform.localPosition = m_localpos[number, i];
        }
    }

    /// <summary>
    /// DBからエピソードやスチルの情報を取手くる
    /// </summary>
    /// <param name="page_index"></param>
    /// <returns></returns>
    private AlbumPage.EpisodeInfo GetEpisodeInfo(int page_index)
    {
        // Filters are strings built from the story type and the 1-based character number;
        // page_index 0 queries character_id 1, and only the first match is used. The still is the
        // one whose id equals the value of the happy ending's first scenario info row. Read flags
        // are written into info when CheckUserAlbum calls back. A missing ending is logged and
        // leaves its fields null or false.
        int character_number = page_index + 1;
        var info = new AlbumPage.EpisodeInfo();

        var happy_end = DataControllerBase.GetMasterEpisode("type = " + (int)CommonDefine.STORY_TYPE.HAPPY_END + " and character_id = " + character_number.ToString());
        CAlbum Album = new CAlbum();
        
        if(happy_end.Count > 0)
        {
            info.he_episode = happy_end[0];
            Album.CheckUserAlbum(this, (int)CommonDefine.ALBUM_TYPE.STORY, info.he_episode.id, (res) =>
            {
                info.he_read = res;
            });

            var scenario_info = DataControllerBase.GetMasterScenarioInfo(this, "episode_info_id = " + info.he_episode.scenario_info_id.ToString());
            if(scenario_info.Count > 0)
            {
                var still = DataControllerBase.GetMasterStill(this, "id = " + scenario_info[0].value.ToString());
                info.still = still[0];
                Album.CheckUserAlbum(this, (int)CommonDefine.ALBUM_TYPE.STILL, info.still.id, (res) =>
                {
                    info.still_read = res;
                });
            }
            else
            {
                Debug.LogError("スチルがありません");
            }
        }
        else
        {
            Debug.LogError("HappyEndがありません");
        }

        var normal_end = DataControllerBase.GetMasterEpisode("type = " + (int)CommonDefine.STORY_TYPE.NORMAL_END + " and character_id = " + character_number.ToString());
        if (normal_end.Count > 0)
        {
            info.ne_episode = normal_end[0];
            Album.CheckUserAlbum(this, (int)CommonDefine.ALBUM_TYPE.STORY, info.ne_episode.id, (res) =>
            {
                info.ne_read = res;
            });
        }
        else
        {
            Debug.LogError("NormalEndがありません");
        }

        info.character_id = character_number;
        return info;
    }

    private void SetButtonAction()
    {

    }

    private void FullScreenMode(CIMstStill Status)
    {
        // Shows the connecting indicator, then loads the still by id. In the callback a viewer is
        // created centred on _canvas_rect and the loaded object is placed under _still_base and
        // handed to the viewer's canvas. The indicator is hidden before the canvas is activated.
        int still_id = Status.id;

        Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowConnecting(-1f);

        Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadStill(still_id.ToString(), (obj) =>
        {
            var still = Instantiate(_still_view);
            still.transform.SetParent(_canvas_rect, false);
            still.transform.localScale = Vector3.one;
            still.transform.localPosition = Vector3.zero;

            still.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
            still.Create(Status);

            // The loaded object lives under _still_base, not under the viewer, so it is destroyed
            // here; AlbumStillView runs this after unloading the bundle and destroying itself.
            still.SetCloseBtn(() =>
            {
                DestroyImmediate(obj);
            });

            obj.transform.SetParent(_still_base.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            still._still_canvas.SetStill(obj);

            Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideConnecting();
            still._still_canvas.gameObject.SetActive(true);
        });
    }

}
