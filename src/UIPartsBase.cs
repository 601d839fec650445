using Core.Base;

/// <summary>
/// UIPartsManager が読み込む UI パーツ（ヘッダー、フッター、プレイ情報など）の基底
/// </summary>
public class UIPartsBase : CachedMonoBehaviour
{
}
