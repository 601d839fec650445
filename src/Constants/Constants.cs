namespace Constants
{
	/// <summary>
	/// アイテムの効果種別（CIUserItem.effect_type）
	/// </summary>
	public enum ITEM_EFECT_TYPE
	{
		UP_FAVORABILITY = 3,			// ラブ度上昇
		UP_TALK_POINT = 4,				// 親密度上昇
		RECOVER_STORY_VITALITY = 8,		// ストーリーチケット回復
	}

	/// <summary>
	/// アルバム・クローゼットのカテゴリ種別
	/// </summary>
	public enum eCategoryType
	{
		e_CategoryAvatar = (int)IconResourceType.COSTUME,
		e_CategoryStory = (int)CConst.ALBUM_TYPE.STORY,
	}

	/// <summary>
	/// API の結果コード
	/// </summary>
	public enum eResultNormal
	{
		e_RESULT_OK = 0,
		e_RESULT_NG = 1,
	}

	/// <summary>
	/// キャラクターのストーリー状態（CIUserCharacter.story_status）
	/// </summary>
	public static class eStoryStatus
	{
		public const int e_READY = 0;	// 通常進行
	}
}
