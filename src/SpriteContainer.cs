using UnityEngine;

/// <summary>
/// スプライトの一覧を持つ（キャラの顔差分など）
/// </summary>
public class SpriteContainer : MonoBehaviour
{
	public Sprite[] Sprites;
}
