using UnityEngine;

/// <summary>
/// ゲーム共通の値と処理
/// </summary>
public static class CommonUtils
{
	/// <summary>
	/// 本編の最終進行度（1 章 5 話 × 6 章）
	/// </summary>
	public const int LastStoryProgress = 30;

	/// <summary>
	/// 子孫すべてのレイヤーを変える
	/// </summary>
	public static void SetLayerRecursively(GameObject obj, int layer)
	{
		obj.layer = layer;
		foreach (Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	/// <summary>
	/// アプリがそのカスタム URL スキームから起動されたか（開いた相手のアプリへ戻らないため）
	/// </summary>
	public static bool CheckLaunchFromCustomUrlScheme(string scheme)
	{
		return !string.IsNullOrEmpty(scheme) && !string.IsNullOrEmpty(Application.absoluteURL) && Application.absoluteURL.StartsWith(scheme);
	}
}
