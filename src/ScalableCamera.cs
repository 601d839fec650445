/*
 * Sets the orthographic size so a 640x1136 area at 100 pixels per unit always fits. For example, a
 * 1125x2436 screen gives height 1385.8 and size 6.93.
 */
using UnityEngine;

/// <summary>
/// 画面の縦横比が変わっても基準サイズ（640x1136）が収まるようにカメラの表示範囲を合わせる
/// </summary>
[RequireComponent(typeof(Camera))]
public class ScalableCamera : MonoBehaviour
{
	private const float BASE_WIDTH = 640f;
	private const float BASE_HEIGHT = 1136f;
	private const float PIXELS_PER_UNIT = 100f;

	void Start()
	{
		float height = Mathf.Max(BASE_HEIGHT, BASE_WIDTH * Screen.height / Screen.width);
		GetComponent<Camera>().orthographicSize = height / 2f / PIXELS_PER_UNIT;
	}
}
