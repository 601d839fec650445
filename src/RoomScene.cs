/*
 * Scene definition for "03_Room". It turns off automatic transition, leaves every action hook
 * empty or yielding once, and reports a game-main size of 0.01 by 0.01.
 */
using System.Collections;
using Core.Scene;
using Core.Sound;

public class RoomScene : SceneBase
{
    public override bool mAutomaticTransition { get { return false; } }
    public override string mSceneName { get { return "03_Room"; } }

    public float size;

    public override IEnumerator Wait_Action () {
		// ダミー
		yield return 0;
	}

    public override void UpdateStart_Action () {
	}

    public override void Update_Action () {
    }

    public override IEnumerator Removeing_Action () {
		// ダミー
		yield return 0;
	}

	public override IEnumerator StackIn_Action () {
        yield return 0;
	}
    
    public override float GameMainSize_W {
		get {
			return 0.01f;
		}
	}
	
	public override float GameMainSize_H {
		get {
			return 0.01f;
		}
	}
}
