/*
 * Integration test component that waits for AppManager's system initialization, then runs one
 * CUser API call picked by the inspector field testType and reports IntegrationTest.Pass or Fail
 * from its callback. Start's switch maps each of the eleven enum values to a private method of the
 * same name. Each method builds its own CUser, passes this component as the first argument, and
 * most send fixed sample values. Two tests chain calls: registration first fetches a key, and
 * avatar selection first fetches initial avatar data, feeding the first result into the second
 * request.
 */
using UnityEngine;
using System.Collections.Generic;

using Core.Base;

public class CUserTest : MonoBehaviour
{
    /// <summary>
    /// Each value has a matching case in Start, so a new value needs its own case and method, or no
    /// call is made and the test neither passes nor fails.
    /// </summary>
    public enum eTestType
    {
        UserRegist,
        setTutorialClear,
        selectUserInitialAvatar,
        getGuestInfo,
        setUserStoryResource,
        publishMigrationCode,
        getUserLoginBonus,
        getUserNewInformations,
        setUserName,
        setUserBirthday,
        setPaymentBirthday,
    }

    public eTestType testType;

    void Start()
    {
        // The switch runs inside the initialization callback, so no CUser request starts before
        // initialization completes.
        CachedMonoSingleton<AppManager>.instance.SystemInitialize(delegate () {
            switch (testType)
            {
                case eTestType.UserRegist:
                    UserRegist();
                    break;

                case eTestType.setTutorialClear:
                    setTutorialClear();
                    break;

                case eTestType.selectUserInitialAvatar:
                    selectUserInitialAvatar();
                    break;

                case eTestType.getGuestInfo:
                    getGuestInfo();
                    break;

                case eTestType.setUserStoryResource:
                    setUserStoryResource();
                    break;

                case eTestType.publishMigrationCode:
                    publishMigrationCode();
                    break;

                case eTestType.getUserLoginBonus:
                    getUserLoginBonus();
                    break;

                case eTestType.getUserNewInformations:
                    getUserNewInformations();
                    break;

                case eTestType.setUserName:
                    setUserName();
                    break;

                case eTestType.setUserBirthday:
                    setUserBirthday();
                    break;

                case eTestType.setPaymentBirthday:
                    setPaymentBirthday();
                    break;
            }
        });
    }

    /// <summary>
    /// Two-step test: the key from getUserRegistKey is the input to userRegist.
    /// </summary>
    void UserRegist()
    {
        CUser user = new CUser();

        // テスト１
        user.getUserRegistKey(this, delegate (string key)
        {
            // A null or empty key fails at once and skips the registration request.
            if (string.IsNullOrEmpty(key))
            {
                IntegrationTest.Fail();
                return;
            }

            user.userRegist(this, key, delegate (bool result)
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
            );
    }

    void setTutorialClear()
    {
        CUser user = new CUser();

        // テスト１
        user.setTutorialClear(this, delegate (bool result) {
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

    void selectUserInitialAvatar()
    {
        CUser user = new CUser();
        // Created outside the callback and captured by it, then filled with one entry before
        // selectUserInitialAvatar is sent.
        List<CIUserInitialAvatar> dataList = new List<CIUserInitialAvatar>();
        // テスト１
        user.GetUserInitialAvatar(this, 3, delegate (List<MstUserInitial> InitialData) {

            CIUserInitialAvatar val = new CIUserInitialAvatar();
            // Only the first returned entry is used, so the list must hold at least one element;
            // its category, type and id are copied into the request item.
            val.category = InitialData[0].category;
            val.type = InitialData[0].type;
            val.id = InitialData[0].id;
            dataList.Add(val);

            // Sends the one-item list built above; the outcome depends only on this second call's
            // bool.
            user.selectUserInitialAvatar(this, dataList, delegate (bool result) {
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

        });
    }

    /// <summary>
    /// Passes on any non-null guest info, without checking its contents.
    /// </summary>
    void getGuestInfo()
    {
        CUser user = new CUser();

        // テスト１
        user.getGuestInfo(this, delegate (CIGuestInfo result) {
            // 結果取得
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

    void setUserStoryResource()
    {
        CUser user = new CUser();

        // A single fixed file name is sent as the whole list.
        List<string> coverList = new List<string>();
        coverList.Add("110000011.unity3d");

        // テスト１
        user.setUserStoryResource(this, coverList, delegate (bool result) {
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

    /// <summary>
    /// Passes only when the returned code string is neither null nor empty.
    /// </summary>
    void publishMigrationCode()
    {
        CUser user = new CUser();

        // テスト１
        user.publishMigrationCode(this, delegate (string result) {
            // 結果取得
            if (!string.IsNullOrEmpty(result))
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

    /// <summary>
    /// Any non-null login bonus object passes; its fields are not checked.
    /// </summary>
    void getUserLoginBonus()
    {
        CUser user = new CUser();

        // テスト１
        user.getUserLoginBonus(this, delegate (CIUserLoginBonus result) {
            // 結果取得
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

    /// <summary>
    /// The bool result alone decides the outcome.
    /// </summary>
    void getUserNewInformations()
    {
        CUser user = new CUser();

        // テスト１
        user.getUserNewInformations(this, delegate (bool result) {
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

    /// <summary>
    /// Sends the two fixed strings "API" and "テスト"; only the bool result is checked.
    /// </summary>
    void setUserName()
    {
        CUser user = new CUser();

        // テスト１
        user.setUserName(this, "API", "テスト", delegate (bool result) {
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

    /// <summary>
    /// Sends the fixed numbers 1990, 1 and 1 and passes on a true result.
    /// </summary>
    void setUserBirthday()
    {
        CUser user = new CUser();

        // テスト１
        user.setUserBirthday(this,1990, 1, 1, delegate (bool result) {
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

    /// <summary>
    /// Sends 1990 and 1, one number fewer than setUserBirthday, and passes on a true result.
    /// </summary>
    void setPaymentBirthday()
    {
        CUser user = new CUser();

        // テスト１
        user.setPaymentBirthday(this, 1990, 1, delegate (bool result) {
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

}
