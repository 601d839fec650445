/*
 * Singleton that unzips resources when it initializes and waits for the app system to finish
 * initializing. It then fetches the user profile and stores it for User, which stays null until
 * that callback runs.
 */
using UnityEngine;
using Core.Base;

public class MyPageManager : MonoSingleton<MyPageManager>
{
    public CIUserProfile User
    {
        get { return userProfile; }
    }

    CUser m_MyPageCtrl;
    CIUserProfile userProfile = null;
    protected override void OnInitialize()
    {
        MonoSingleton<ResourceManager>.instance.unZip();
        CachedMonoSingleton<AppManager>.instance.SystemInitialize(()=>{
            m_MyPageCtrl = new CUser();
            m_MyPageCtrl.getUserProfile(this, (result) =>{
                userProfile = result;
            });
        });

        base.OnInitialize();
    }
	void Update () {
	
	}
}
