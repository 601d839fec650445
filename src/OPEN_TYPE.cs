/// <summary>
/// テキストメッセージのボタンが押された時の動作（action_type の文字列から変換する）
/// </summary>
public enum OPEN_TYPE
{
	/// <summary>
	/// No explicit values are given, so NONE is 0 and each later member counts up by one in order.
	/// </summary>
	NONE,
	OPEN_NEWS,
	OPEN_URL,
	OPEN_SCENE,
	OPEN_STORE,
	OPEN_SHOP_TOP,
	OPEN_SHOP_STORY_TICKET,
	OPEN_GACHA_TOP,
	OPEN_SUPPORT_TOP,
}
