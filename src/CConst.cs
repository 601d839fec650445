global using EPISODE_TYPE = CConst.EPISODE_TYPE;
global using ALBUM_TYPE = CConst.ALBUM_TYPE;

/// <summary>
/// マスタ・サーバーと共有する定数
/// </summary>
public static class CConst
{
	/// <summary>
	/// m_episode の type 列
	/// </summary>
	public enum EPISODE_TYPE
	{
		HAPPY_END = 2,		// ハッピーエンド
		NORMAL_END = 3,		// ノーマルエンド
		PROLOGUE = 10,		// プロローグ
	}

	/// <summary>
	/// アルバムの種別（CAlbum.CheckUserAlbum の type）
	/// </summary>
	public enum ALBUM_TYPE
	{
		STORY = (int)IconResourceType.STORY,
		STILL = (int)IconResourceType.STILL,
		ENDING = 20,
		PROLOGUE = 21,
	}
}
