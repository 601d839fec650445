/*
 * A check scene that fetches master data while the screen is covered, then lists every master
 * episode as a button. Picking an episode writes its id as the scenario name into scenario save
 * data and switches to the Story scene, destroying all scenes. DownloadMaster and OpenCheckList
 * are static so StillTestScene reuses them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Core.Scene;
using Core.Atlas;

/// <summary>
/// シナリオ確認シーン（ScriptCheck 起動の行き先）
/// マスタのエピソードを並べ、選んだ台本をストーリーで再生する（台本はサーバーから直接読み、
/// 足りない素材は CheckScenario が落とす）。ストーリーの終わりと「戻る」でここへ戻る
/// </summary>
public class ScriptCheckScene : SceneBase
{
	/// <summary>シーン名 </summary>
	public override string mSceneName { get { return "98_ScriptCheck"; } }

	/// <summary>覆いの下でマスタを取る（確認モードはタイトルを通らない）</summary>
	public override IEnumerator Wait_Action()
	{
		return DownloadMaster(this);
	}

	/// <summary>マスタを取り終えるまで待つ</summary>
	public static IEnumerator DownloadMaster(UnityEngine.MonoBehaviour owner)
	{
		bool loaded = false;
		// The callback ignores result and message, so the wait ends once the download reports
		// back, whether or not it succeeded.
		new CCommon().DownloadResourceMaster(owner, (result, message) => loaded = true);
		while (!loaded)
		{
			yield return 0;
		}
	}

	public override void UpdateStart_Action()
	{
		List<KeyValuePair<string, System.Action>> items = new List<KeyValuePair<string, System.Action>>();
		foreach (CIMstEpisode episode in DataControllerBase.GetMasterEpisode())
		{
			// The id string is taken per loop pass, so each button's closure keeps its own
			// episode.
			string name = episode.id.ToString();
			items.Add(new KeyValuePair<string, System.Action>(name + " " + episode.name, () =>
			{
				var saveData = new ScenarioSaveData();
				// The save data is loaded first, so only ScenarioName changes and the other saved
				// fields are written back as they were.
				saveData.Load(-1);
				saveData.ScenarioName = name;
				saveData.Save(-1);
				SceneManager.instance.ChangeScene(SceneList.eScene._Story, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
			}));
		}
		OpenCheckList("スクリプトチェック", items, true);
	}

	/// <summary>
	/// 確認用の一覧（1行1ボタン）を開く。closeOnSelect なら選んだ時に閉じる
	/// </summary>
	public static void OpenCheckList(string title, List<KeyValuePair<string, System.Action>> items, bool closeOnSelect)
	{
		// The popup has no buttons of its own; the list buttons are its only controls.
		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, title, string.Empty);
		popup.SetContent(UIManager.instance.contentPrefab.ScroolContent);
		ScrollObject content = popup.GetContent() as ScrollObject;
		// The buttons stand 5 apart, which ScrollObject.ContentHeight counts through the same
		// layout group.
		content.transform.FindChild("Scroll/Content").GetComponent<VerticalLayoutGroup>().spacing = 5;
		foreach (KeyValuePair<string, System.Action> item in items)
		{
			UICommonButton uiButton = UnityEngine.Object.Instantiate(UIManager.instance.contentPrefab.UIButton);
			uiButton.SetWidth(400);
			uiButton.SetHeight(75);
			uiButton.SetButtonText(item.Key);
			uiButton.SetButtunSprite(AtlasTable._Common.eui_common.common_btn_red);
			// The action is copied to a local so each click handler calls its own item.
			System.Action select = item.Value;
			uiButton.SetOnClickLisner(() =>
			{
				// The popup closes before the action runs.
				if (closeOnSelect)
				{
					popup.Close();
				}
				select();
			});
			content.AddObject(uiButton.gameObject);
		}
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
