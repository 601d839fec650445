/*
 * Creates one AppliBannerButton for each banner event of the current platform whose date range
 * passes CheckDate. It waits until every sprite load has reported back, removes banners whose load
 * failed, then sets LOAD_END. BannerShowStart waits for LOAD_END and fades in the last banner in
 * the list. With more than one banner it starts IconUpdate, which every _show_frame cross-fades
 * from the current banner to the one at the next lower index, wrapping from 0 to the last.
 * BannerDestroy sets m_Destroy, which ends the load and rotation coroutines, fades every banner
 * out and removes each one once it reports disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AppliBannerManager : MonoBehaviour
{
    public AppliBannerButton _banner_obj;

    /// <summary>
    /// _show_frame is passed to the Timer that paces rotation; _fade_frame is the duration of every
    /// fade in and out.
    /// </summary>
    public float _show_frame = 1f;
    public float _fade_frame = 0.5f;

    private Timer m_Timer;

    /// <summary>
    /// Index in m_BannerList of the banner currently visible; rotation moves it downward.
    /// </summary>
    private int m_ShowNumber = 0;

    private bool m_LoadEnd = false;
    public bool LOAD_END
    {
        get { return m_LoadEnd; }
    }

    private bool m_Destroy = false;

    private List<AppliBannerButton> m_BannerList;

    public void Start()
    {
        m_LoadEnd = false;
        m_Destroy = false;
        m_Timer = new Timer(_show_frame);

        m_BannerList = new List<AppliBannerButton>();
        List<CIMstEvent> event_list = null;
        switch (Utiles.getPlatformType())
        {
            case platform.APPLE:
                event_list = DataControllerBase.GetMasterEvent(this, "type = " + (int)CIMstEvent.EVENT_TYPE.APPLE_BANNER);
                event_list.RemoveAll(a => !Mathe.Mathematics.CheckDate(a.date_from, a.date_to));
                break;

            case platform.GOOGLE:
                event_list = DataControllerBase.GetMasterEvent(this, "type = " + (int)CIMstEvent.EVENT_TYPE.GOOGLE_BANNER);
                event_list.RemoveAll(a => !Mathe.Mathematics.CheckDate(a.date_from, a.date_to));
                break;

            default://エディタ用
                event_list = DataControllerBase.GetMasterEvent(this, "type = " + (int)CIMstEvent.EVENT_TYPE.GOOGLE_BANNER);
                event_list.RemoveAll(a => !Mathe.Mathematics.CheckDate(a.date_from, a.date_to));
                break;
        }
        Debug.Log("表示バナー数 : " + event_list.Count);
        // With no banners, LOAD_END is set at once and no load check runs.
        if (event_list.Count <= 0)
        {
            Debug.Log("現在表示するバナーはありません");
            m_LoadEnd = true;
        }
        else
        {
            // Events are created in reverse, so three events e0, e1, e2 give the list [e2, e1,
            // e0]. e0 is created last, so it is the topmost child and the first one Show fades in.
            for (int i = event_list.Count -1; i >= 0; i--)
            {
                AppliBannerButton obj = Instantiate(_banner_obj);
                obj.Initialize(event_list[i], i);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                m_BannerList.Add(obj);
            }
            StartCoroutine(CheckLoad());
        }
    }

    IEnumerator CheckLoad()
    {
        /*
         * サーバーのバナーリストの数まで画像が読み込まれるのを待つ
         */
        int check_count = 0;
        // Checks one banner per frame and advances only after that banner reports LOAD. Later
        // banners are not looked at until earlier ones load, so a banner whose callback never runs
        // holds the loop.
        while (check_count < m_BannerList.Count)
        {
            yield return null;
            if (m_Destroy)
            {
                yield break;
            }
            if (m_BannerList[check_count].LOAD)
            {
                check_count++;
            }

        }
        /*
         * 画像が正しく読み込めなかった場合、リストから削除する
         */
        check_count = 0;
        // After a removal the index stays put, because the next banner shifts into the same slot.
        while (check_count < m_BannerList.Count)
        {
            yield return null;
            if (m_Destroy)
            {
                yield break;
            }
            if (!m_BannerList[check_count].ENABLE)
            {
                GameObject obj = m_BannerList[check_count].gameObject;
                m_BannerList.Remove(m_BannerList[check_count]);
                Destroy(obj);
            }
            else
            {
                check_count++;
            }
        }
        m_LoadEnd = true;
    }

    public void BannerShowStart()
    {
        if (m_BannerList.Count > 0)
        {
            StartCoroutine(Show());
        }
    }

    IEnumerator Show()
    {
        while (!m_LoadEnd)
        {
            yield return null;
        }

        /*
         * 先頭のバナー以外は非表示
         */
        if (m_BannerList.Count > 1)
        {
            for (int i = m_BannerList.Count - 2; i >= 0; i--)
            {
                m_BannerList[i].SetValue(0f);
            }

            m_BannerList[m_BannerList.Count -1].Fade(true, _fade_frame);
            m_ShowNumber = m_BannerList.Count - 1;
            StartCoroutine(IconUpdate());
        }
        else if (m_BannerList.Count > 0)
        {
            m_BannerList[0].Fade(true, _fade_frame);
        }
    }

    IEnumerator IconUpdate()
    {
        while (true)
        {
            if (m_Destroy)
            {
                yield break;
            }

            yield return null;
            if (m_Destroy)
            {
                yield break;
            }
            m_Timer.Update(Time.deltaTime);
            if (m_Timer.IsEnd())
            {
                m_Timer.Reset();
                /*
                 * バナーの表示順を調べて、次のバナー番号セット
                 */
                int next = m_ShowNumber - 1;
                if (next >= m_BannerList.Count)
                {
                    next = 0;
                }
                else if (next < 0)
                {
                    next = m_BannerList.Count - 1;
                }

                /*
                 * 表示のバナーのフェードアウトと次のバナーのフェードイン開始
                 */
                m_BannerList[m_ShowNumber].Fade(false, _fade_frame);
                m_BannerList[next].Fade(true, _fade_frame);

                // Waits for the outgoing fade; the incoming one uses the same _fade_frame, so both
                // end together.
                while (m_BannerList[m_ShowNumber].ANIMATION)
                {
                    yield return null;
                    if (m_Destroy)
                    {
                        yield break;
                    }
                }
                
                /*
                 * バナー表示が終わったら一番後ろに設定する
                 */
                m_BannerList[m_ShowNumber].transform.SetSiblingIndex(0);
                /*
                 * 表示番号を次のバナー番号に切り替える
                 */
                m_ShowNumber--;
                if (m_ShowNumber >= m_BannerList.Count)
                {
                    m_ShowNumber = 0;
                }
                else if (m_ShowNumber < 0)
                {
                    m_ShowNumber = m_BannerList.Count - 1;
                }
            }
     }

    }

    public void BannerDestroy()
    {
        // With an empty list nothing happens and m_Destroy stays false.
        if (m_BannerList.Count > 0)
        {
            m_Destroy = true;
            foreach (var banner in m_BannerList)
            {
                banner.BannerDestroy();
            }
            StartCoroutine(DestroyBanner());
        }
    }
    IEnumerator DestroyBanner()
    {
        // Always checks the head of the list. Banners are removed in list order, so one that is
        // disabled early still waits until every banner before it is gone.
        while (m_BannerList.Count > 0)
        {
            yield return null;
            if (!m_BannerList[0].ENABLE)
            {
                GameObject obj = m_BannerList[0].gameObject;
                m_BannerList.Remove(m_BannerList[0]);
                Destroy(obj);
            }
        }

    }

}
