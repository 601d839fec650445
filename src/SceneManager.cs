/*
 * Creates scene prefabs as children of this object and keeps them on a stack whose last entry is
 * the current scene. A public ChangeScene call is dropped while IsChange is set. Otherwise it
 * bumps m_ChangeCount and starts the Change coroutine. Change waits for ChangeSceneManager to
 * cover the screen and may show a random loading background. It then either unwinds the stack down
 * to a scene already on it, or removes or suspends the old scenes and creates the new one and runs
 * its Wait_Action. It then clears IsChange, starts the scene, and uncovers the screen unless a
 * newer change has begun or the scene keeps the cover. Parameters set with AddChangeSceneParam are
 * read and cleared by the next change.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Core.Base;
using Core.Extension;
using Core.Scene;
using UnityEngine;

/// <summary>
/// シーン管理。AppManager の UI/Scene に付き、シーン（SceneList のパスのプレハブ）をその子に作る。
/// 切り替えは ChangeSceneManager の演出で画面を覆ってから行い、覆いは SceneBlack（UI/Scene の最前面）
/// </summary>
public class SceneManager : CachedMonoSingleton<SceneManager>
{
	public enum ChangeType
	{
		ALLDestory,		// 全シーンを破棄して切り替える
		CurrentStack,	// 今のシーンを残してその上に積む（積まれているシーンならそこまで戻る）
	}

	/// <summary>切り替え中に画面を覆う黒</summary>
	public GameObject SceneBlack;

	/// <summary>切り替え中（画面を覆ってから次のシーンの Wait_Action が終わるまで）</summary>
	public bool IsChange { get; private set; }

	/// <summary>最後の切り替えで渡されたイベント ID</summary>
	public int LastEventId { get; private set; }

	private class StackScene
	{
		public SceneList.eScene id;
		public SceneBase scene;
	}

	/// <summary>積まれているシーン（最後が今のシーン）</summary>
	private readonly List<StackScene> m_Stack = new List<StackScene>();

	/// <summary>次の切り替えに渡すパラメータ</summary>
	private readonly Dictionary<string, object> m_ChangeSceneParam = new Dictionary<string, object>();

	/// <summary>切り替え中に EndScreenEffect が呼ばれた</summary>
	private bool m_EndEffectRequest;

	/// <summary>切り替えの回数（古い切り替えが新しい切り替えの演出を終えないため）</summary>
	private int m_ChangeCount;

	/// <summary>切り替え中に出したロード背景</summary>
	private LoadingBG m_LoadingBG;

	void Start()
	{
		// 起動シーン
		ChangeScene(SceneList.eScene._Logo, ChangeSceneManager.eChangeType.Fade);
	}

	/// <summary>
	/// 今のシーン
	/// </summary>
	public SceneBase getNowScene()
	{
		// An empty stack gives null, so CheckScene on any scene is false before the first scene is
		// created.
		return m_Stack.Count > 0 ? m_Stack[m_Stack.Count - 1].scene : null;
	}

	/// <summary>
	/// 次の切り替えに渡すパラメータ（"LoadingBGRandom": 切り替え中にロード背景を出す）
	/// </summary>
	public void AddChangeSceneParam(string key, object value)
	{
		m_ChangeSceneParam[key] = value;
	}

	/// <summary>
	/// 名前（"Scene/02_MyPage"、"02_MyPage" または "_MyPage"）でシーンを切り替える
	/// </summary>
	public void ChangeScene(string name, ChangeSceneManager.eChangeType type, ChangeType changeType = ChangeType.ALLDestory, bool waitSceneEffect = false, int eventId = 0)
	{
		// The first table entry that matches wins, by full path, by file name or by enum name; for
		// a path "Scene/02_MyPage", Path.GetFileName gives "02_MyPage".
		for (int i = 0; i < SceneList.ScenePathTable.Length; i++)
		{
			string path = SceneList.ScenePathTable[i];
			// The table position is taken as the enum index, so ScenePathTable and eScene must
			// list scenes in the same order.
			SceneList.eScene scene = EnumExtension.IndexToEnum<SceneList.eScene>(i);
			if (name == path || name == Path.GetFileName(path) || name == scene.ToString())
			{
				ChangeScene(scene, type, changeType, waitSceneEffect, eventId);
				return;
			}
		}
		Debug.LogError("[SceneManager] シーンがありません : " + name);
	}

	/// <summary>
	/// シーンを切り替える。waitSceneEffect が true で、次のシーンが自動で演出を終えない
	/// (mAutomaticTransition が false) なら、シーンが EndScreenEffect を呼ぶまで画面を覆ったままにする
	/// </summary>
	public void ChangeScene(SceneList.eScene scene, ChangeSceneManager.eChangeType type, ChangeType changeType = ChangeType.ALLDestory, bool waitSceneEffect = false, int eventId = 0)
	{
		// A second request during a change is dropped, not queued.
		if (IsChange)
		{
			Debug.LogWarning("[SceneManager] 切り替え中のため無視 : " + scene);
			return;
		}
		IsChange = true;
		LastEventId = eventId;
		m_EndEffectRequest = false;
		// The counter value goes to Change, which compares it with m_ChangeCount at the end to see
		// whether a newer change started meanwhile.
		m_ChangeCount++;
		StartCoroutine(Change(scene, type, changeType, waitSceneEffect, m_ChangeCount));
	}

	/// <summary>
	/// 今のシーンを読み直す
	/// </summary>
	public void ReLoadScene(ChangeSceneManager.eChangeType type, ChangeType changeType)
	{
		// With no scene on the stack there is nothing to reload and the call does nothing.
		if (m_Stack.Count > 0)
		{
			ChangeScene(m_Stack[m_Stack.Count - 1].id, type, changeType);
		}
	}

	/// <summary>
	/// 切り替え演出を終える（画面の覆いを外す）。切り替え中なら終わってから外す
	/// </summary>
	public void EndScreenEffect()
	{
		// During a change the request is only recorded; Change reads m_EndEffectRequest at its end
		// and uncovers then.
		if (IsChange)
		{
			m_EndEffectRequest = true;
			return;
		}
		if (m_LoadingBG != null)
		{
			Destroy(m_LoadingBG.gameObject);
		}
		m_LoadingBG = null;
		MonoSingleton<ChangeSceneManager>.instance.EndChange();
	}

	private IEnumerator Change(SceneList.eScene scene, ChangeSceneManager.eChangeType type, ChangeType changeType, bool waitSceneEffect, int count)
	{
		// 画面を覆う
		bool covered = false;
		// The callback only sets a flag, and the loop polls it once per frame until the cover is
		// complete.
		MonoSingleton<ChangeSceneManager>.instance.ChangeScene(type, () => covered = true);
		while (!covered)
		{
			yield return null;
		}
		// Only one loading background exists at a time, and it needs SceneBlack as its parent.
		if (m_ChangeSceneParam.ContainsKey("LoadingBGRandom") && m_LoadingBG == null && SceneBlack != null)
		{
			// Random.Range with int bounds excludes the upper bound, so any index from 0 to the
			// enum count minus one can be picked.
			LoadingBG.Type bg = EnumExtension.IndexToEnum<LoadingBG.Type>(Random.Range(0, EnumExtension.GetEnumNum<LoadingBG.Type>()));
			m_LoadingBG = CachedMonoSingleton<SceneAccessoryManager>.instance.CreateLoadingBG(bg, SceneBlack.transform);
		}
		// Parameters last for one change only, whether or not they were used.
		m_ChangeSceneParam.Clear();

		// 直前のシーン（eScene の名前: "_StoryResult" など）
		if (m_Stack.Count > 0)
		{
			// The previous scene is recorded before the stack is changed, so this is the scene
			// being left.
			CHash.Add(chash_key.PREV_SCENE, m_Stack[m_Stack.Count - 1].id.ToString());
		}

		SceneBase next = null;
		bool resume = false;
		// FindIndex gives the lowest matching position, or -1 if the scene is not stacked.
		int index = m_Stack.FindIndex((a) => a.id == scene);
		// Stack [A,B,C] with target A at index 0: RemoveScenes(1) removes C, then B, and A resumes
		// with StackOut_Action but no Wait_Action or UpdateStart_Action. With target C at index 2,
		// nothing is removed.
		if (changeType == ChangeType.CurrentStack && index >= 0)
		{
			// 積まれているシーンまで戻る
			yield return StartCoroutine(RemoveScenes(index + 1));
			next = m_Stack[index].scene;
			resume = true;
			yield return next.StartCoroutine(next.StackOut_Action());
		}
		else
		{
			if (changeType == ChangeType.ALLDestory)
			{
				yield return StartCoroutine(RemoveScenes(0));
			}
			else if (m_Stack.Count > 0)
			{
				// The Stack state stops SceneBase.Update from calling Update_Action on the covered
				// scene while the new one runs above it.
				SceneBase under = m_Stack[m_Stack.Count - 1].scene;
				under.SceneState.SetState(SceneBase.eSceneState.Stack);
				yield return under.StartCoroutine(under.StackIn_Action());
			}
			// CreateScene pushes the new scene itself; on null nothing is started, and the screen
			// is still uncovered below.
			next = CreateScene(scene);
			if (next != null)
			{
				yield return next.StartCoroutine(next.Wait_Action());
			}
		}

		// IsChange is cleared before UpdateStart_Action, so a scene may start another change from
		// there, as StoryClearScene does.
		IsChange = false;
		if (next != null)
		{
			if (!resume)
			{
				next.UpdateStart_Action();
			}
			// A scene already marked Removeing is left in that state instead of being set running
			// again.
			if (next.SceneState.NowState != SceneBase.eSceneState.Removeing)
			{
				next.SceneState.SetState(SceneBase.eSceneState.Update);
			}
		}
		// 処理開始で次の切り替えが始まっていなければ演出を終える
		if (count == m_ChangeCount && (next == null || next.mAutomaticTransition || !waitSceneEffect || m_EndEffectRequest))
		{
			// The cover stays only if a newer change has started, which will uncover it itself, or
			// if the scene exists, has mAutomaticTransition false, waitSceneEffect is true and no
			// EndScreenEffect came during the change; that scene must then call EndScreenEffect.
			EndScreenEffect();
		}
	}

	/// <summary>
	/// シーンのプレハブを UI/Scene の子に作る
	/// </summary>
	private SceneBase CreateScene(SceneList.eScene scene)
	{
		string path = SceneList.GetScenePath(scene);
		GameObject prefab = Resources.Load<GameObject>(path);
		// A missing prefab, or one without a SceneBase on its root, gives null and pushes nothing.
		SceneBase sb = prefab != null ? prefab.GetComponent<SceneBase>() : null;
		if (sb == null)
		{
			Debug.LogError("[SceneManager] シーンのプレハブがありません : " + path);
			return null;
		}
		sb = Instantiate(sb, cachedTransform);
		// The name is set to the prefab's file name, replacing the name Instantiate gives the
		// copy.
		sb.name = Path.GetFileName(path);
		m_Stack.Add(new StackScene { id = scene, scene = sb });
		if (SceneBlack != null)
		{
			// Moving SceneBlack to the last sibling keeps the cover drawn above the newly added
			// scene.
			SceneBlack.transform.SetAsLastSibling();
		}
		return sb;
	}

	/// <summary>
	/// from 番目から上のシーンを上から順に削除する
	/// </summary>
	private IEnumerator RemoveScenes(int from)
	{
		// Scenes go from the top down, and each Removeing_Action finishes before its object is
		// destroyed; from 0 empties the stack. Entries whose scene is already destroyed are still
		// removed.
		for (int i = m_Stack.Count - 1; i >= from; i--)
		{
			SceneBase sb = m_Stack[i].scene;
			if (sb != null)
			{
				sb.SceneState.SetState(SceneBase.eSceneState.Removeing);
				yield return sb.StartCoroutine(sb.Removeing_Action());
				Destroy(sb.gameObject);
			}
			m_Stack.RemoveAt(i);
		}
	}
}
