/// <summary>
/// ヘッダーのサブタイトル文言（UIHeader.SetSubTitle）
/// </summary>
public static class HeaderTitleList
{
	/// <summary>
	/// HeaderMesList の添字と同じ順
	/// </summary>
	public enum eHeaderMesId
	{
		MyPage,
		Album,
		Item,
		Present,
		Shop,
		Closet,
		SwitchChara,
	}

	/// <summary>
	/// Indexed by (int)eHeaderMesId, so each new id needs its text at the same position here.
	/// </summary>
	public static string[] HeaderMesList =
	{
		"マイページ",
		"アルバム",
		"アイテム",
		"プレゼント",
		"ショップ",
		"クローゼット",
		"キャラチェンジ",
	};
}
