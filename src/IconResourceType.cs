/// <summary>
/// アイコン・サムネイル・プレゼントのリソース種別
/// アルバム種別（CConst.ALBUM_TYPE）やプレゼントの type と同じ番号を使う
/// </summary>
public enum IconResourceType
{
	CLOSET = 1,			// クローゼット
	COSTUME = 2,		// 着せ替えアイテム
	MYROOM_CLOSET = 3,	// マイルーム用クローゼット
	TEXTURE = 4,		// インテリア
	VOICE = 5,			// ボイス
	STORY = 6,			// ストーリー
	MYROOM_BG = 7,		// マイルーム用初期背景
	MYROOM_SOUND = 8,	// マイルーム用初期BGM
	STILL = 9,			// スチル
	ITEM = 10,			// 育成素材
	STARJEWEL = 11,		// スター
	JEWEL = 12,			// ジュエル
	JEWEL_M = 13,
	STORYTICKET = 14,	// ストーリーチケット
	STORYTICKET_M = 15,
	EPISODE_OP = 16,
	HEROINEICON = 17,
}
