/*
 * Records built from API responses in CEpisode and CUser.
 */
using Constants;

// API の結果を受け取るレコード

public class CINextStoryInfo
{
	public eResultNormal result_code;
	public int episode_id;		// 0 ならこれ以上ない
	/// <summary>
	/// Handed out by getNextProgress and sent back as story_key to saveProgress.
	/// </summary>
	public string story_key;
}

public class CIRegistMigrationInfo
{
	public int result_code;		// 0 なら成功
	public string user_id;
	public string regist_key;
	public string last_name;
	public string first_name;
}

public class CIRegistSerialCode
{
	public int result_code;		// 0 なら成功
	public string name;
}

public class CISaveStoryResultInfo
{
	public int episode_id;		// 次に読むエピソード（0 ならなし）
	public int side_tutorial_flag;
}

public class CIGuestInfo
{
	public string user_id;
}
