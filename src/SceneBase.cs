using System.Collections;
using Core.Base;
using UnityEngine;

/// <summary>
/// シーンの基底クラス。SceneList のパスのプレハブの一番上に付き、SceneManager が次の順に呼ぶ:
/// Wait_Action（処理待ち: 終わるまで画面は覆われたまま）→ UpdateStart_Action（処理開始）→
/// Update_Action（毎フレーム）→ Removeing_Action（削除の前）。
/// CurrentStack で上に別のシーンが積まれると StackIn_Action、上のシーンが外れて戻ると StackOut_Action。
/// </summary>
public abstract class SceneBase : CachedMonoBehaviour
{
	public enum eSceneState
	{
		Wait,		// 処理待ち
		Update,		// 処理中
		Stack,		// 上に別のシーンが積まれている
		Removeing,	// 削除中
	}

	/// <summary>
	/// シーン切り替え演出の標準時間（秒）
	/// </summary>
	public const float _DEFAULT_STACK_TIME_ = 0.5f;

	protected State<eSceneState> m_SceneState = new State<eSceneState>();

	/// <summary>ゲーム画面（スプライト）の親</summary>
	protected Transform GameMain;

	/// <summary>UI の Canvas</summary>
	protected Transform UICanvas;

	/// <summary>シーン名（プレハブ名）</summary>
	public abstract string mSceneName { get; }

	/// <summary>
	/// true なら処理開始と同時に切り替え演出を終える。false なら ChangeScene で演出待ちを指定されたとき、
	/// シーンが SceneManager.EndScreenEffect を呼ぶまで画面を覆ったままにする
	/// </summary>
	public virtual bool mAutomaticTransition { get { return true; } }

	/// <summary>大きさ調整用 (GameMain の拡大率)</summary>
	public abstract float GameMainSize_W { get; }
	public abstract float GameMainSize_H { get; }

	public abstract IEnumerator Wait_Action();
	public abstract void UpdateStart_Action();
	public abstract void Update_Action();
	public abstract IEnumerator Removeing_Action();

	public virtual IEnumerator StackIn_Action()
	{
		yield break;
	}

	public virtual IEnumerator StackOut_Action()
	{
		yield break;
	}

	internal State<eSceneState> SceneState
	{
		get { return m_SceneState; }
	}

	void Awake()
	{
		m_SceneState.SetState(eSceneState.Wait);
		GameMain = cachedTransform.Find("GameMain");
		UICanvas = cachedTransform.Find("UI/Canvas");
		if (GameMain != null)
		{
			GameMain.localScale = new Vector3(GameMainSize_W, GameMainSize_H, 1f);
		}
	}

	void Update()
	{
		if (m_SceneState.NowState == eSceneState.Update)
		{
			Update_Action();
		}
	}

	/// <summary>
	/// このシーンがまだ今のシーンとして動いているか（破棄・削除中・切り替え後なら false）
	/// </summary>
	public bool CheckScene()
	{
		return this != null && m_SceneState.NowState != eSceneState.Removeing && SceneManager.instance.getNowScene() == this;
	}
}
