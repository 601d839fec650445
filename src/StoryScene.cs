/*
 * Loads the scenario script while the screen is covered and plays it when the scene starts.
 * Wait_Action runs ScenarioManager.LoadScenario and keeps the script from its callback.
 * UpdateStart_Action plays that script and then notifies TutorialManager.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ストーリーシーン（04_Story）
/// ルートの ScenarioManager が、EpisodeManager が保存データに書いたエピソードの台本を読み込み、
/// 画面の覆いが外れると再生を始める
/// </summary>
[RequireComponent(typeof(ScenarioManager))]
public class StoryScene : SceneBase
{
	// 読み込んだ台本
	private string m_script;

	public override string mSceneName
	{
		get
		{
			return "04_Story";
		}
	}

	// 台本を読み終えるまで画面は覆われたまま
	public override IEnumerator Wait_Action()
	{
		// As this is Wait_Action, SceneManager keeps the screen covered until loading completes.
		yield return StartCoroutine(GetComponent<ScenarioManager>().LoadScenario((script) => m_script = script));
	}

	public override void UpdateStart_Action()
	{
		GetComponent<ScenarioManager>().Play(m_script);
		// The tutorial is told only after playback has been started.
		Core.Base.MonoSingleton<TutorialManager>.instance.OnFinishLoadScenario();
	}

	public override void Update_Action()
	{
	}

	public override IEnumerator Removeing_Action()
	{
		yield return 0;
	}

	public override float GameMainSize_W
	{
		get { return 0.01f; }
	}

	public override float GameMainSize_H
	{
		get { return 0.01f; }
	}
}
