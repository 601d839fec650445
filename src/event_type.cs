/// <summary>
/// マイページバナーのイベント種別（m_event の type）。タップ時の飛び先を表す
/// </summary>
public enum event_type
{
	/// <summary>
	/// Values are compared with m_event type numbers, so renumbering a member changes which banners
	/// it matches.
	/// </summary>
	MYPAGE_BANNER_JUMP_NONE = 4,
	MYPAGE_BANNER_GACHA_TOP = 5,
	MYPAGE_BANNER_URL = 6,
	MYPAGE_BANNER_NEWS = 7,
	MYPAGE_BANNER_SCENE = 8,
	MYPAGE_BANNER_STORE = 9,
	MYPAGE_BANNER_SHOP_TOP = 10,
	MYPAGE_BANNER_SHOP_STORY_TICKET = 11,
}
