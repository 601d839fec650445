/*
 * Scene class for "16_userregister". It does not override mAutomaticTransition or StackIn_Action,
 * so the SceneBase behaviour applies there.
 */
using UnityEngine;
using System.Collections;

public class UserRegisterScene : SceneBase
{
	public override string mSceneName
    {
        get
        {
            return "16_userregister";
        }
    }
    public override IEnumerator Wait_Action()
    {
        yield return 0;
    }
    public override void UpdateStart_Action() { }

    public override void Update_Action() { }

    public override IEnumerator Removeing_Action()
    {
        yield return 0;
    }

    public override float GameMainSize_W
    {
        // 依存関係を考えないシーンは0.01を返す
        get { return 0.01f; }
    }

    public override float GameMainSize_H
    {
        // 依存関係を考えないシーンは0.01を返す
        get { return 0.01f; }
    }
}
