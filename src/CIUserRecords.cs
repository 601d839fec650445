// ユーザーデータのレコード（サーバーの応答・user.db の列名と同じ名前）

public class CIUserAlbum
{
	/// <summary>
	/// CAlbum.CheckUserAlbum requires both id and type to match.
	/// </summary>
	public int id;
	public int type;
	public int status;		// 1 なら既読
	public int show_flag;
}

public class CIUserCharacter
{
	/// <summary>
	/// CCharacter.getCharacterInfo and CUser.getMainCharacter look characters up by this id, and
	/// getMainCharacter's blank fallback has id 0.
	/// </summary>
	public int id;
	public string last_name;
	public string first_name;
	public int favorability;		// ラブ度
	public int happy_favorability;
	public int story_progress;
	public int story_status;		// Constants.eStoryStatus
	public int game_total_point;
}

public class CIUserClothing
{
	/// <summary>
	/// CUser.GetUserMission compares this with the shop id it is given.
	/// </summary>
	public int id;
}

public class CIUserFurniture
{
	public int id;
}

public class CIUserInitialAvatar
{
	public int id;
	public int category;
	public int type;
}

public class CIUserItem
{
	public int id;
	public string name;
	public string description;
	public int value;			// 所持数
	public int effect_type;		// Constants.ITEM_EFECT_TYPE
	public int effect_value;
}

public class CIUserLoginBonus
{
	public int total_login_day;
}

public class CIUserOption
{
	/// <summary>
	/// Volumes are saved locally as invariant-culture text and default to 1 when no local value
	/// exists.
	/// </summary>
	public float bgm_volume;
	public float se_volume;
	public float voice_volume;
	/// <summary>
	/// Booleans are saved locally as 1 or 0 and read back as true for any non-zero number.
	/// </summary>
	public bool vibration;
	public bool push_msg;
	public int my_page_menu;
	public int my_page_menu_type;
	public int still_id;
	public bool still_high_quality;
}

public class CIUserPresent
{
	/// <summary>
	/// Sent in the uids array of CPresent.getPresent.
	/// </summary>
	public int uid;				// 受け取りに使う ID
	public int id;
	public int type;			// IconResourceType / DataCommon.ITEM_TYPE
	public int value;
	public int status;			// 1:未受取 0:受取済
	public string title;
	public string contents;
	public string create_time;
	public string update_time;
}

public class CIUserProfile
{
	public string user_id;
	public string last_name;
	public string first_name;
	public int main_character_id;
	public int money;					// スター
	public int free_stone;
	public int paid_stone;
	public int free_ticket;
	public int paid_ticket;
	public int story_vitality;
	public int story_vitality_update;	// story_vitality を更新した時刻（UNIX 秒）
	public string payment_birthday;		// yyyyMM
}

public class CIUserResource
{
	public string file_name;
	public int load_flag;
}

public class CIUserTalkPoint
{
	public int character_id;
	public int main_character_id;
	/// <summary>
	/// Stays 0 in the entry that CTalk creates when no row exists.
	/// </summary>
	public int talk_point;
}
