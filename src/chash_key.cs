/// このゲームで使うすべてのスタック用キー
/// 同類のキーはなるべくまとめるため、enum値はわざわざソートして割り当てないこと
public enum chash_key
{
	// 無効
	NONE			= 0,

	// タイトルスキップ用フラグ
	DL_TDB_FLAG     = 1,
	/// <summary>
	/// Each key carries an explicit integer, so a member's number does not change when members are
	/// added elsewhere; the values run without gaps from 0 to 33.
	/// </summary>
	DL_MDB_FLAG		= 2,
	PROLOGUE_CLEAR_FLAG = 3,

	USER_REGIST_FLAG = 4,

	// 直前のシーン
	PREV_SCENE	    = 5,

	// 最終ログイン時刻
	LASTLOGIN		= 6,

	// 新着フラグ
	NEW_INFO_FLAG		= 7,
	NEW_RESOURCES_FLAG	= 8,
	NEW_LOGIN_FLAG		= 9,
	
    // オプション設定フラグ
	OPTION_BGM_VOLUME       = 10,
	/// <summary>
	/// Volumes for BGM, sound effects and voice use three separate keys, 10 to 12, so each can be
	/// read or stored on its own.
	/// </summary>
	OPTION_SE_VOLUME        = 11,
	OPTION_VOICE_VOLUME     = 12,
	OPTION_VIBRATION        = 13,
	OPTION_MY_PAGE_MENU     = 14,
	OPTION_PUSH_MSG         = 15,
	OPTION_MY_PAGE_TYPE     = 16,	// マイページの画面表示を切り替えます

    OPTION_STILL_ID         = 17,
	
	// マイページで使うキー
	MY_PAGE_CHARA_RATE = 18,
	
	// 課金情報
    PURCHASE_DATA = 19,
    
	// ムービーを再生したかフラグ
    MOVIE_PLAY_FLAG = 20,

	// チュートリアール関連キー
	TUTORIAL_POPUP_FLAG = 21,
	AVATER_MISSION_ID = 22,

	// クローゼット関連キー
	CLOSET_HASH_KEY_SET_AVATAR = 23,
	CLOSET_START_MALE_AVATAR = 24,

	// レビュー（アプリ評価）関連キー
	USER_REVIEW_INTERVAL = 25,	// 初回起動日時(レビュー提案するかを決めるインターバル計算用)
	USER_REVIEW_FLAG = 26,	// 評価後のLocalデータ保存ようフラグ

	// タイトルVコンのBGMキー
	TITLE_VOCAL_BGM = 27,
	TITLE_MOVIE_EVENTID = 28,

	TITLE_POPUP = 29,		// （一度きり）のタイトルポップアップフラグ格納用

	//マイページチュートリアル
	MYPAGE_TUTORIAL_1 = 30,
	/// <summary>
	/// Tutorial keys number 30 and 31; the one-time story key for tutorial 1 follows at 32 rather
	/// than beside 30.
	/// </summary>
	MYPAGE_TUTORIAL_2 = 31,
	//マイページチュートリアル用1回だけ流すストーリーストーリーフラグ
	MYPAGE_TUTORIAL_1_STORY = 32,

	// レビュー用バージョン確認キー
	REVIEW_VERSION = 33

}
