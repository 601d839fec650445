/// <summary>
/// 画面側で使う種別定数（値は CConst・Constants と共通）
/// </summary>
public static class CommonDefine
{
	/// <summary>
	/// Each member takes its value from CConst, so casting between the two enums keeps the same
	/// meaning.
	/// </summary>
	public enum STORY_TYPE
	{
		HAPPY_END = (int)CConst.EPISODE_TYPE.HAPPY_END,
		NORMAL_END = (int)CConst.EPISODE_TYPE.NORMAL_END,
	}

	public enum ALBUM_TYPE
	{
		STORY = (int)CConst.ALBUM_TYPE.STORY,
		STILL = (int)CConst.ALBUM_TYPE.STILL,
	}

	/// <summary>
	/// アイテム効果の種別（CIUserItem.effect_type）
	/// </summary>
	public enum TypeSub
	{
		/// <summary>
		/// Two members reuse the Constants effect codes 3 and 4. The last two are literal codes
		/// with no Constants counterpart.
		/// </summary>
		AP_RECOVERY = (int)Constants.ITEM_EFECT_TYPE.UP_FAVORABILITY,	// ラブ度
		FP_RECOVERY = (int)Constants.ITEM_EFECT_TYPE.UP_TALK_POINT,		// 親密度
		JB = 5,
		REFLESHSTR = 6,
	}
}
