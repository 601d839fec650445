/*
 * Scales a sprite so it covers the main camera's view with its aspect ratio kept, and offsets the
 * scale of its parents.
 */
using UnityEngine;

/// <summary>
/// SpriteRenderer の画像をカメラの表示範囲いっぱいに合わせる
/// </summary>
public class SpriteSizeToCam : MonoBehaviour
{
	/// <summary>画像 1 unit あたりのピクセル数</summary>
	private const float PIXELS_PER_UNIT = 100f;

	/// <summary>
	/// 画像の縦横比を保ったまま、カメラの表示範囲を覆う大きさにする
	/// </summary>
	public void SetImageSize()
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		Camera cam = Camera.main;
		if (sr == null || sr.sprite == null || cam == null)
		{
			return;
		}
		float height = cam.orthographicSize * 2f;
		float width = height * Screen.width / Screen.height;
		// With orthographic size 5 on a 1920x1080 screen, the view is 17.78 by 10 units. A
		// 1000x500 sprite is 10 by 5 units, which gives 1.778 and 2. The larger value, 2, is
		// taken, so both sides are covered.
		float scale = Mathf.Max(width / (sr.sprite.rect.width / PIXELS_PER_UNIT), height / (sr.sprite.rect.height / PIXELS_PER_UNIT));
		// 親の拡大率を打ち消す
		for (Transform p = transform.parent; p != null; p = p.parent)
		{
			// Only each ancestor's x scale is divided out, and the same value is used for both
			// axes.
			scale /= p.localScale.x;
		}
		transform.localScale = new Vector3(scale, scale, 1f);
	}
}
