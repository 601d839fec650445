/*
 * Adds an animated highlight to a UI button that has an Image. Create loads a prefab chosen by
 * Type, makes it the button's first child, and calls Init. Init picks the per-frame update
 * delegate and the peak alpha, and for GLOSS it sizes and tilts the strip. Update runs that
 * delegate every frame. OnDisable resets the timer and clears the flash colour, so a re-enabled
 * button starts its cycle over. KIRA sets no delegate, so code never animates it.
 */
using UnityEngine;
using UnityEngine.UI;


public class FlashButton : MonoBehaviour {

	public const float TOTAL_TIME   = 3.5f;
	public const float FADE_TIME    = 0.2f;
	public const float GLOSS_TIME   = 0.4f;


	System.Action mUpdateAction;

	public enum Type {

		SHINE,	// キラキラ
		KIRA,	// 星型キラキラ

		GLOSS,  // ガラスみたいなの通る

		DEFAULT = GLOSS,
	}

	[SerializeField] Image mFlashImage;

	float mFlashMax;
	float mFlashTimer = 0;
	float mFlashMoveW;	// flash画像の横幅

	public static FlashButton Create(Transform button, Type type = Type.GLOSS, float flashMax = -1) {

		Image img = button.GetComponent<Image>();
		// Returns null without loading anything, so callers must check the result.
		if (img == null)	return null;

		string path;
		switch (type) {
		  default:
			case Type.GLOSS:	path = "Prefab/CommonUI/FlashButtonGloss";	break;
			case Type.SHINE:	path = "Prefab/CommonUI/FlashButton";       break;
			case Type.KIRA:     path = "Prefab/CommonUI/FlashButtonKira";   break;
		}

		GameObject root = Instantiate(Resources.Load(path)) as GameObject;
		root.transform.SetParent(button.transform, false);
		root.transform.SetSiblingIndex(0);

		// スプライト設定
		FlashButton fb = root.GetComponent<FlashButton>();
		fb.Init(type, img, flashMax);

		return fb;
	}



	// ------------------------------------------------------------
	// 横幅流星群が流れる
	void Init(Type type, Image buttonImage, float flashMax = -1) {
	
		switch (type) {
			case Type.SHINE: {
				mUpdateAction = this.UpdateSHINE;
				// SHINE uses the mFlashImage assigned in the prefab, because only GLOSS looks it
				// up with Find.
				mFlashMax = 0.9f;
			}break;
			case Type.GLOSS: {
				mUpdateAction = this.UpdateGLOSS;

				Image rootImage = this.GetComponent<Image>();
				rootImage.sprite = buttonImage.sprite;
				rootImage.type = buttonImage.type;

				var rect = buttonImage.rectTransform.rect;

				mFlashImage = this.transform.Find("gloss").GetComponent<Image>();
				mFlashImage.transform.localRotation = Quaternion.Euler(0f, 0f, -15f);
				mFlashImage.color = Color.clear;


				// flash画像を完全に横切らせる
				mFlashMoveW = rect.width + (rect.height * Mathf.Tan(15 * Mathf.Deg2Rad));	// ちょっと丁寧に計算


				mFlashMax = 0.9f;


				// 立体的な重なりを表現するため、少し大きめにする
				var size = mFlashImage.rectTransform.sizeDelta;
				size.x = 200 + rect.height;
				size.y = rect.height * 30;
				mFlashImage.rectTransform.sizeDelta = size;
			}break;
		}

		// 個別に設定してあるなら、inspectorの値を更新
		if (flashMax >= 0)	mFlashMax = flashMax;
	}





	// ------------------------------------------------------------
	public void SetActive(bool active) {
		this.gameObject.SetActive(active);	// とりあえず
	}



	void OnDisable() {
		mFlashTimer = 0;
		if (mFlashImage) {
			mFlashImage.color = Color.clear;
		}
	}





	
	
	
	
	// ------------------------------------------------------------	
	void Update() {
		// KIRA has no update of its own.
		if (mUpdateAction != null)	mUpdateAction();
	}
	// ------------------------------------------------------------
	// こっちの方が最初は微かなので、少しは目立つかも (^-^)
	void UpdateSHINE() {

		mFlashTimer += Time.deltaTime / 2.6f;
		if (mFlashTimer >= 1) {
			mFlashTimer = 0;
		}

		// The timer covers 0 to 1 over 2.6 s. The sine is positive only in the first half, so the
		// flash glows for 1.3 s and then stays dark for 1.3 s.
		float a = Mathf.Sin(mFlashTimer * 360 * Mathf.Deg2Rad);
		if (a < 0)	a = 0;

		mFlashImage.color = new Color(0.7f, 1, 1, a * mFlashMax);
	}
	
	
	// ------------------------------------------------------------
	void UpdateGLOSS() {

		mFlashTimer += Time.deltaTime;
		if (mFlashTimer > TOTAL_TIME)	mFlashTimer = 0;

		// Of each 3.5 s cycle, only the first 0.8 s shows the strip. From 0 to 0.2 s it fades in
		// at x=0. From 0.2 to 0.6 s it moves with cosine easing, and at 0.6 s gt=1, so x reaches
		// mFlashMoveW. From 0.6 to 0.8 s it fades out at that end.
		if (mFlashTimer < GLOSS_TIME * 2) {
			mFlashImage.gameObject.SetActive(true);

			float a = 1;
			var pos = (Vector3)(mFlashImage.rectTransform.anchoredPosition);
			if (mFlashTimer < FADE_TIME) {

				var ft = mFlashTimer / FADE_TIME;

				a = ft;
				pos.x = 0;

			}else if (mFlashTimer < GLOSS_TIME * 2 - FADE_TIME) {

				var gt = (mFlashTimer - FADE_TIME) / GLOSS_TIME;

				a = 1;
				pos.x = (Mathf.Cos(gt * Mathf.PI) * -0.5f + 0.5f) * mFlashMoveW;

			}else{

				var ft = (mFlashTimer - (GLOSS_TIME * 2 - FADE_TIME))/FADE_TIME;

				a = 1 - ft;
				pos.x = mFlashMoveW;

			}
			mFlashImage.rectTransform.anchoredPosition = pos;


			mFlashImage.color = new Color(1, 1, 1, a * mFlashMax);

		}else{
			// The strip is hidden for the remaining 2.7 s.
			mFlashImage.gameObject.SetActive(false);
		}
	}

}
