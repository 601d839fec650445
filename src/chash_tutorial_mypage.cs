/// <summary>
/// CHash の MYPAGE_TUTORIAL_1 / MYPAGE_TUTORIAL_2 に入れる値（0 以下ならまだ見ていない）
/// </summary>
public enum chash_tutorial_mypage
{
	none = 0,
	tutorial_1 = 1,	// 見た
}
