/*
 * Integration test component that waits for AppManager to finish system initialization, then calls
 * one CCommon download or refresh method chosen by the inspector field testType. The callback
 * result is mapped to IntegrationTest.Pass or Fail. All calls run on a fresh CCommon inside the
 * initialization callback, with this component passed as the first argument. What counts as
 * success differs per call: a true flag, a non-null list, or a non-zero revision.
 */
using UnityEngine;
using System.Collections.Generic;

using Core.Base;

public class CCommonTest : MonoBehaviour {
    /// <summary>
    /// One value per CCommon call under test; Start has a branch for each of the six values, so
    /// every setting runs exactly one call.
    /// </summary>
    public enum eTestType
    {
        DownloadResourceMaster,
        getDiffResourceList,
        getLastResourceRevision,
        DownloadAllMaster,
        DownloadAllUserData,
        RefreshUserProfile,
    }

    public eTestType testType;

    void Start()
    {
        // Everything happens inside this callback, so no CCommon request is made before
        // SystemInitialize reports completion; if the callback never comes, the test neither
        // passes nor fails.
        CachedMonoSingleton<AppManager>.instance.SystemInitialize(delegate () {
            CCommon test = new CCommon();

            // テスト１
            if (testType == eTestType.DownloadResourceMaster)
            {
                // The callback's string code is ignored; only the bool decides the outcome.
                test.DownloadResourceMaster(this, delegate (bool result, string code)
                {
                    // 結果取得
                    if (result)
                    {
                        IntegrationTest.Pass();
                    }
                    else
                    {
                        IntegrationTest.Fail();
                    }
                }
                );
            }

            // テスト２
            if (testType == eTestType.getDiffResourceList)
            {
                // Passes the fixed argument 1; any non-null list passes, even an empty one, since
                // only null is checked.
                test.getDiffResourceList(this, 1, delegate (List<CIUserResource> result)
                {
                    if (result != null)
                    {
                        IntegrationTest.Pass();
                    }
                    else
                    {
                        IntegrationTest.Fail();
                    }
                 }
                 );
            }

            // テスト3
            if (testType == eTestType.getLastResourceRevision)
            {
                test.getLastResourceRevision(this, delegate (int result)
                {
                    // A revision of 0 is treated as failure, so any other value, negative
                    // included, passes.
                    if (result != 0)
                    {
                        IntegrationTest.Pass();
                    }
                    else
                    {
                        IntegrationTest.Fail();
                    }
                 }
                 );
            }

            // テスト4
            if (testType == eTestType.DownloadAllMaster)
            {
                // マスタファイル一覧
                List<string> fileNames = new List<string>();
                // Twenty-eight master CSV names are requested in one call; adding or renaming a
                // master means editing this list by hand.
                fileNames.Add("m_character.csv");
                fileNames.Add("m_clothing.csv");
                fileNames.Add("m_episode.csv");
                fileNames.Add("m_event.csv");
                fileNames.Add("m_first_name.csv");
                fileNames.Add("m_furniture.csv");
                fileNames.Add("m_gacha.csv");
                fileNames.Add("m_gacha_bonus.csv");
                fileNames.Add("m_gacha_rarity.csv");
                fileNames.Add("m_gacha_reward.csv");
                fileNames.Add("m_game_appellation.csv");
                fileNames.Add("m_game_rank_reward.csv");
                fileNames.Add("m_help.csv");
                fileNames.Add("m_invitation.csv");
                fileNames.Add("m_item.csv");
                fileNames.Add("m_last_name.csv");
                fileNames.Add("m_login.csv");
                fileNames.Add("m_present.csv");
                fileNames.Add("m_reward.csv");
                fileNames.Add("m_scenario_info.csv");
                fileNames.Add("m_shop.csv");
                fileNames.Add("m_still.csv");
                fileNames.Add("m_store.csv");
                fileNames.Add("m_talk.csv");
                fileNames.Add("m_talk_detail.csv");
                fileNames.Add("m_voice.csv");
                fileNames.Add("m_game_score_offset.csv");
                fileNames.Add("m_user_initial.csv");

                // Only the bool result is checked; the returned data string is not inspected.
                test.DownloadAllMaster(this, fileNames, delegate (bool result, string data)
                {
                    if (result)
                    {
                        IntegrationTest.Pass();
                    }
                    else
                    {
                        IntegrationTest.Fail();
                    }
                }
                );
            }

            // テスト５
            if (testType == eTestType.DownloadAllUserData)
            {
                // Unlike the master download, no file list is passed, and again only the bool
                // decides.
                test.DownloadAllUserData(this,delegate (bool result, string data)
                {
                    if (result)
                    {
                        IntegrationTest.Pass();
                    }
                    else
                    {
                        IntegrationTest.Fail();
                    }
                }
                );
            }

            if (testType == eTestType.RefreshUserProfile)
            {
                // プロフィールを再取得し、CUserのメンバにセットする。
                test.RefreshUserProfile(this, delegate (bool result)
                {
                    // A true result passes without reading back any user fields the refresh may
                    // have set.
                    if (result)
                    {
                        IntegrationTest.Pass();
                    }
                    else
                    {
                        IntegrationTest.Fail();
                    }
                }
                );
            }
        });
    }
}
