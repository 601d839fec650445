using UnityEngine;

/// <summary>
/// iTween の共通呼び出し
/// </summary>
public static class iTweenCommon
{
	/// <summary>
	/// RectTransform を pos へ time 秒で動かす（isLocal なら親から見た位置、でなければワールド位置）
	/// </summary>
	public static void MoveTo(this RectTransform rect, Vector2 pos, float time, iTween.EaseType easeType, bool isLocal = false)
	{
		iTween.MoveTo(rect.gameObject, iTween.Hash("x", pos.x, "y", pos.y, "time", time, "easetype", easeType, "islocal", isLocal));
	}
}
