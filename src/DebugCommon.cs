/*
 * Static debug helpers: ASSERT logs an error without stopping, and SendDebugLog opens a mail draft
 * holding the device summary and the lines DebugLogger has kept, which include failed asserts.
 */
using UnityEngine;

/// <summary>
/// デバッグ用の共通処理
/// </summary>
public static class DebugCommon
{
	/// <summary>
	/// 条件が偽ならエラーを記録する（処理は止めない）
	/// </summary>
	public static void ASSERT(bool condition, string message = "")
	{
		if (condition)
		{
			return;
		}
		string text = "[ASSERT] " + message;
		Debug.LogError(text);
	}

	/// <summary>
	/// 端末情報と記録したログをメールで共有する
	/// </summary>
	public static void SendDebugLog()
	{
		string body = DebugLogger.GetSpec() + "\n\n" + DebugLogger.GetLog();
		Application.OpenURL("mailto:?subject=" + System.Uri.EscapeDataString("DebugLog") + "&body=" + System.Uri.EscapeDataString(body));
	}
}
