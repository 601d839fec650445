/*
 * A check scene that fetches master data while the screen is covered, then lists every master
 * still as a button in a list that stays open. Each pick loads that still through
 * AssetBundleManager and replaces the one shown before. New stills follow StillManager's pause
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Base;
using Core.Utils;

/// <summary>
/// スチル確認シーン（StillCheck 起動の行き先）
/// マスタのスチルを並べ、選んだスチルを読み込んで出す（名前やレイヤーの誤りは AssetBundleManager がエラーを出す）
/// </summary>
public class StillTestScene : SceneBase
{
	/// <summary>シーン名 </summary>
	public override string mSceneName { get { return "97_StillTest"; } }

	// 出しているスチル
	private UnityEngine.GameObject m_still;

	/// <summary>覆いの下でマスタを取る（確認モードはタイトルを通らない）</summary>
	public override IEnumerator Wait_Action()
	{
		return ScriptCheckScene.DownloadMaster(this);
	}

	public override void UpdateStart_Action()
	{
		List<KeyValuePair<string, System.Action>> items = new List<KeyValuePair<string, System.Action>>();
		foreach (CIMstStill still in DataControllerBase.GetMasterStill())
		{
			string name = still.id.ToString();
			items.Add(new KeyValuePair<string, System.Action>(name + " " + still.name, () =>
			{
				CachedMonoSingleton<AssetBundleManager>.instance.LoadStill(name, (obj) =>
				{
					// The old still is destroyed unless the loader returned the same object again.
					if (m_still != null && m_still != obj)
					{
						Destroy(m_still);
					}
					m_still = obj;
					// 選んだスチルもボタンが示す状態（一時停止中なら止める）に合わせる
					foreach (UnityEngine.Animator anim in obj.GetComponentsInChildren<UnityEngine.Animator>())
					{
						// Animators of a newly shown still get speed 0 while StillManager is
						// paused, and 1 otherwise.
						anim.speed = MonoSingleton<StillManager>.instance.IsPause ? 0f : 1f;
					}
				});
			}));
		}
		// The list stays open, so several stills can be picked one after another.
		ScriptCheckScene.OpenCheckList("スチルチェック", items, false);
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
