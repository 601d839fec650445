/*
 * Sets a loading background sprite by kind. SetType ignores a kind that has no matching entry in
 * Backgrounds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ロード中の背景
/// </summary>
public class LoadingBG : MonoBehaviour
{
	public enum Type
	{
		TOWER,
	}

	/// <summary>種類ごとの背景画像（Type の順）</summary>
	public Sprite[] Backgrounds;

	public Image Background;

	public void SetType(Type type)
	{
		if ((int)type < Backgrounds.Length)
		{
			Background.sprite = Backgrounds[(int)type];
		}
	}
}
