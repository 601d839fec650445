/*
 * Shows and hides the overlays that accompany a scene: a connecting indicator, a long-loading
 * progress bar, and loading backgrounds built from a prefab. ShowConnecting delays the indicator
 * with a coroutine, so requests that finish quickly never show it. HideConnecting, or another call
 * to ShowConnecting, cancels any delay still pending, so at most one delay waits at a time. The
 * serialized references must be assigned, because OnInitialize hides them as soon as the object is
 * created.
 */
using System.Collections;
using Core.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Scene
{
	/// <summary>
	/// シーンに付随する表示: 通信中表示、長いロードのバー、ロード背景
	/// </summary>
	public class SceneAccessoryManager : CachedMonoSingleton<SceneAccessoryManager>
	{
		/// <summary>通信中表示を出すまでの標準の待ち時間（すぐに終わる通信では出さない）</summary>
		private const float CONNECTING_WAIT = 0.5f;

		/// <summary>通信中表示</summary>
		[SerializeField]
		private GameObject Connecting;

		/// <summary>長いロードのバー</summary>
		[SerializeField]
		private Slider LongLoadingBar;

		/// <summary>ロード背景のプレハブ</summary>
		[SerializeField]
		private LoadingBG LoadingBGPrefab;

		private Coroutine m_ConnectingWait;

		protected override void OnInitialize()
		{
			Connecting.SetActive(false);
			LongLoadingBar.gameObject.SetActive(false);
		}

		/// <summary>
		/// 通信中表示を wait 秒後に出す（0 以下ならすぐ）
		/// </summary>
		public void ShowConnecting(float wait = CONNECTING_WAIT)
		{
			StopConnectingWait();
			if (wait <= 0f)
			{
				Connecting.SetActive(true);
				return;
			}
			// The callback clears its handle before showing the indicator, so a later
			// StopConnectingWait does not try to stop a coroutine that has already finished.
			m_ConnectingWait = StartCoroutine(YieldFunction.WaitYieldFunction(wait, () =>
			{
				m_ConnectingWait = null;
				Connecting.SetActive(true);
			}));
		}

		public void HideConnecting()
		{
			StopConnectingWait();
			Connecting.SetActive(false);
		}

		private void StopConnectingWait()
		{
			if (m_ConnectingWait != null)
			{
				StopCoroutine(m_ConnectingWait);
				m_ConnectingWait = null;
			}
		}

		public void ShowLongLoadingBar()
		{
			// The bar is reset to 0 so that a new load does not briefly show the previous load's
			// progress.
			LongLoadingBar.value = 0f;
			LongLoadingBar.gameObject.SetActive(true);
		}

		/// <summary>
		/// 進み具合（0〜1）
		/// </summary>
		public void SetLongLoadingBarPar(float par)
		{
			LongLoadingBar.value = par;
		}

		public void HideLongLoadingBar()
		{
			LongLoadingBar.gameObject.SetActive(false);
		}

		/// <summary>
		/// ロード背景を parent の子に作る
		/// </summary>
		public LoadingBG CreateLoadingBG(LoadingBG.Type type, Transform parent)
		{
			// Each call creates a new instance under parent. Nothing in this class keeps or
			// destroys it.
			LoadingBG bg = Instantiate(LoadingBGPrefab, parent);
			bg.SetType(type);
			return bg;
		}
	}
}
