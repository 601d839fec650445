using System.Collections;

/// <summary>
/// シナリオ確認シーン（ScriptCheck 起動の行き先）
/// </summary>
public class ScriptCheckScene : SceneBase
{
	/// <summary>シーン名 </summary>
	public override string mSceneName { get { return "98_ScriptCheck"; } }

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
