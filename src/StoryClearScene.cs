/*
 * Waits one frame while the screen is covered, and as soon as it starts it switches to MyPage,
 * destroying all scenes.
 */
using System.Collections;

/// <summary>
/// ストーリークリアシーン（エンディングストーリーの後に戻る先）
/// </summary>
public class StoryClearScene : SceneBase
{
	/// <summary>シーン名 </summary>
	public override string mSceneName { get { return "04_StoryClear"; } }

	public override IEnumerator Wait_Action()
	{
		yield return 0;
	}

	// ルートを読み終えたのでマイページ（エンディングのページ）へ
	public override void UpdateStart_Action()
	{
		// IsChange is already false here, so this request is accepted and raises the change
		// counter; the change that brought this scene in therefore leaves the cover for this one
		// to handle.
		SceneManager.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
	}

	public override void Update_Action()
	{
	}

	public override IEnumerator Removeing_Action()
	{
		yield return 0;
	}

	public override float GameMainSize_W { get { return 0.01f; } }
	public override float GameMainSize_H { get { return 0.01f; } }
}
