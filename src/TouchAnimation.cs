/*
 * Blinks a CanvasGroup's alpha while IsLoop is set, and holds it fully visible otherwise.
 */
using UnityEngine;

/// <summary>
/// 「タッチしてね」の点滅。IsLoop を false にすると点滅をやめて表示したままにする
/// </summary>
public class TouchAnimation : MonoBehaviour
{
	/// <summary>
	/// 消えてから点くまでの秒数
	/// </summary>
	private const float BLINK_SEC = 1f;

	public bool IsLoop = true;

	private float m_Time;

	private void Update()
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		if (!IsLoop)
		{
			group.alpha = 1f;
			return;
		}
		m_Time += Time.deltaTime;
		// PingPong over 1 second gives alpha 1 at 0 s, 0.5 at 0.5 s, 0 at 1 s and 1 again at 2 s.
		group.alpha = 1f - Mathf.PingPong(m_Time, BLINK_SEC) / BLINK_SEC;
	}
}
