/*
 * Binds a slider to the saved graphic quality level once system initialization calls back. The
 * slider's maximum is the count from GetEnumNum for the quality enum minus one. It starts at the
 * stored value, or at High when nothing is saved. Every change is written back to the store.
 */
using Core.Base;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// グラフィック設定の調整
/// </summary>
public class OptionGraphicQuality : CachedMonoBehaviour {

	/// <summary>
	/// グラフィック設定の高さリスト
	/// </summary>
	public static float[] GraphicQualityData = { 512, 1024, 2048 , 4096 };

	public Slider slider;

	public enum eGraphicQuality
	{
		// 	低設定
		Low,
		// 	中設定
		Medium,
		// 	高設定
		High,
		// 	最高設定
		VeryHigh,
	}

    // 開始時処理
    void Start () {
        AppManager.instance.SystemInitialize(() =>
        {
            int graphicQuality = (int)eGraphicQuality.High;
            // 	設定が保存してあれば設定値を取得
            if (CHash.isExistKey("OPTION_GRAPHICQUALITY"))
            {
                graphicQuality = CHash.Get<int>("OPTION_GRAPHICQUALITY");
            }

            //　グラフィックサイズのスライダーの設定
            slider.maxValue = Core.Extension.EnumExtension.GetEnumNum<eGraphicQuality>() - 1;
            slider.value = graphicQuality;

            slider.onValueChanged.AddListener(
                (value) => {
                    // The float slider value is cast to int before it is saved under the same key
                    // that is read above.
                    CHash.Add("OPTION_GRAPHICQUALITY", (int)value);
                });
        });

	}
}
