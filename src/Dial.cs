using UnityEngine.UI;

/// <summary>
/// ダイヤル（"Dial_Year"、"Dial_Month" などの DialRect）で値を選ぶポップアップの中身。説明文は子 "Text" に入る
/// </summary>
public class Dial : PopupContentBase
{
	/// <summary>
	/// 説明文を設定する
	/// </summary>
	public void SetText(string message)
	{
		cachedTransform.FindChild("Text").GetComponent<Text>().text = message;
	}
}
