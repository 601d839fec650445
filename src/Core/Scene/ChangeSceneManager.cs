/*
 * Covers the screen with SceneManager's SceneBlack object during a scene change and uncovers it
 * when EndChange is called. ChangeScene fades the black in to full alpha, then sets m_Covered and
 * runs the callback. From that point Update counts elapsed time. If ResetLoadingTimer is not
 * called for 10 seconds (30 after SetLongWaitMode), Update uncovers the screen by itself. IsUse
 * stays true from ChangeScene until the uncovering fade finishes. Starting a new fade stops the
 * running one, and the stopped fade's end callback never runs.
 */
using System;
using System.Collections;
using Core.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Scene
{
	/// <summary>
	/// シーン切り替えの画面演出。SceneManager の SceneBlack で画面を覆い、EndChange で外す。
	/// 覆っている間はロード時間を数え、進みがないまま制限時間を過ぎたら覆いを外す
	/// </summary>
	public class ChangeSceneManager : CachedMonoSingleton<ChangeSceneManager>
	{
		public enum eChangeType
		{
			DEFAULT,	// 演出なし（すぐに覆う・外す）
			Fade,		// フェード
		}

		/// <summary>進みのないロードを待つ時間（秒）</summary>
		private const float LOADING_TIME = 10f;

		/// <summary>SetLongWaitMode のときに待つ時間（秒）</summary>
		private const float LONG_LOADING_TIME = 30f;

		/// <summary>演出中（覆い始めてから外し終わるまで）</summary>
		public bool IsUse { get; private set; }

		private eChangeType m_Type;
		private bool m_Covered;
		private bool m_LongWait;
		private float m_LoadingTimer;
		private Coroutine m_Fade;

		/// <summary>
		/// 画面を覆い、覆い終わったら onCovered を呼ぶ
		/// </summary>
		public void ChangeScene(eChangeType type, Action onCovered)
		{
			IsUse = true;
			m_Type = type;
			// Both the long-wait flag and the timer are reset for every change, so SetLongWaitMode
			// must be called after ChangeScene.
			m_LongWait = false;
			m_LoadingTimer = 0f;
			Play(1f, () =>
			{
				m_Covered = true;
				if (onCovered != null)
				{
					onCovered();
				}
			});
		}

		/// <summary>
		/// 覆いを外す
		/// </summary>
		public void EndChange()
		{
			// A call made while the cover is still fading in is ignored, because m_Covered is set
			// only when that fade finishes.
			if (!IsUse || !m_Covered)
			{
				return;
			}
			m_Covered = false;
			Play(0f, () => IsUse = false);
		}

		/// <summary>
		/// ロードが進んだのでロード時間を数え直す
		/// </summary>
		public void ResetLoadingTimer()
		{
			m_LoadingTimer = 0f;
		}

		/// <summary>
		/// 時間のかかるシーン: 今の切り替えでは長く待つ
		/// </summary>
		public void SetLongWaitMode()
		{
			m_LongWait = true;
		}

		void Update()
		{
			if (!m_Covered)
			{
				return;
			}
			m_LoadingTimer += Time.deltaTime;
			if (m_LoadingTimer > (m_LongWait ? LONG_LOADING_TIME : LOADING_TIME))
			{
				Debug.LogWarning("[ChangeSceneManager] ロードが進まないため画面の覆いを外します");
				EndChange();
			}
		}

		private void Play(float alpha, Action end)
		{
			if (m_Fade != null)
			{
				StopCoroutine(m_Fade);
			}
			m_Fade = StartCoroutine(Fade(alpha, end));
		}

		private IEnumerator Fade(float to, Action end)
		{
			GameObject black = MonoSingleton<SceneManager>.instance.SceneBlack;
			if (black != null)
			{
				Image image = black.GetComponent<Image>();
				// The fade starts from the current alpha if the black is already shown, and its
				// length scales with the distance to travel. For example, going from alpha 0.5 to
				// 1 takes half of _DEFAULT_STACK_TIME_. With the DEFAULT type the time is 0, so
				// the loop is skipped and the alpha jumps straight to the target.
				float from = black.activeSelf ? image.color.a : 0f;
				black.SetActive(true);
				float time = m_Type == eChangeType.Fade ? SceneBase._DEFAULT_STACK_TIME_ * Mathf.Abs(to - from) : 0f;
				for (float t = 0f; t < time; t += Time.deltaTime)
				{
					image.color = new Color(0f, 0f, 0f, Mathf.Lerp(from, to, t / time));
					yield return null;
				}
				image.color = new Color(0f, 0f, 0f, to);
				black.SetActive(to > 0f);
			}
			// If SceneBlack is null, the end callback runs in the same frame.
			m_Fade = null;
			end();
		}
	}
}
