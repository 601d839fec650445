/*
 * A scene with no behaviour of its own: it waits one frame when created and when removed, and it
 * scales GameMain to 0.01.
 */
using System.Collections;

/// <summary>
/// サウンドテストシーン
/// </summary>
public class SoundTestScene : SceneBase
{
	/// <summary>シーン名 </summary>
	public override string mSceneName { get { return "96_SoundTest"; } }

	public override IEnumerator Wait_Action()
	{
		yield return 0;
	}

	public override void UpdateStart_Action()
	{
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
