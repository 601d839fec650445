/*
 * Keeps a rolling buffer of at most 200 lines, filled by Unity's log event from startup and by
 * direct Add calls, and builds a device summary for debug reports.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// デバッグ用のログ記録と端末情報
/// </summary>
public static class DebugLogger
{
	/// <summary>記録するログの最大行数</summary>
	private const int MAX_LINES = 200;

	private static readonly List<string> s_Lines = new List<string>();

	/// <summary>
	/// 起動時からゲームのログを記録する
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void Initialize()
	{
		// Each message is stored as its log type in brackets plus the text; stack traces are
		// dropped.
		Application.logMessageReceived += (condition, stackTrace, type) => Add("[" + type + "] " + condition);
	}

	/// <summary>
	/// ログを 1 行記録する（古いものから捨てる）
	/// </summary>
	public static void Add(string line)
	{
		if (s_Lines.Count >= MAX_LINES)
		{
			s_Lines.RemoveAt(0);
		}
		s_Lines.Add(line);
	}

	/// <summary>
	/// 記録したログ
	/// </summary>
	public static string GetLog()
	{
		return string.Join("\n", s_Lines.ToArray());
	}

	/// <summary>
	/// ログビューのリセット
	/// </summary>
	public static void Clear()
	{
		s_Lines.Clear();
	}

	/// <summary>
	/// 端末情報
	/// </summary>
	public static string GetSpec()
	{
		return "機種 : " + SystemInfo.deviceModel
			+ "\nOS : " + SystemInfo.operatingSystem
			+ "\nメモリ : " + SystemInfo.systemMemorySize + "MB"
			+ "\n画面 : " + Screen.width + "x" + Screen.height
			+ "\nアプリ : " + Application.version;
	}
}
