/*
 * Plain record classes, one per master table, with public fields only and no behaviour. CIMstHelp,
 * CIMstStore and MstUserInitial are also built straight from server response lists in CHelp, CShop
 * and CUser.
 */
using System.Collections.Generic;

// master.db のテーブル1行ずつを表すレコード
// フィールド名がそのままテーブルの列名（DataControllerBase が名前で読み込む）

/// <summary>m_character</summary>
public class CIMstCharacter
{
	/// <summary>
	/// The name and happy_favorability fields mirror the same columns on CIUserCharacter.
	/// </summary>
	public int id;
	public string last_name;
	public string first_name;
	public int happy_favorability;	// ハッピーエンドになるラブ度
}

/// <summary>m_clothing</summary>
public class CIMstClothing
{
	public int id;
	public string name;
}

/// <summary>m_config</summary>
public class CIMstConfig
{
	public string key;		// CONFIG の名前
	public string value;
}

/// <summary>m_episode</summary>
public class CIMstEpisode
{
	public int id;
	public string name;
	/// <summary>
	/// Held as an int, for example 2 for a happy ending; CEpisode.getEpisode compares it with its
	/// type argument.
	/// </summary>
	public int type;				// CConst.EPISODE_TYPE
	public int character_id;
	/// <summary>
	/// CEpisode.getEpisode matches this against its progress argument, together with character_id
	/// and type.
	/// </summary>
	public int episode_progress;	// 何話目か
	public int scenario_info_id;	// m_scenario_info の episode_info_id
	public int event_id;			// イベントのエピソードなら 0 以外
	public int show_catalog;
}

/// <summary>m_event</summary>
public class CIMstEvent
{
	public enum EVENT_TYPE
	{
		APPLE_BANNER = 1,
		GOOGLE_BANNER = 2,
		BANNER_START_DEV = 3,
	}

	public int id;
	public string name;
	public int type;
	public string option;			// URL やシーン名
	public string resource_name;	// バナー画像のアセットバンドル名
	public string date_from;
	public string date_to;
}

/// <summary>m_first_name</summary>
public class CIMstFirstName
{
	public int id;
	public string name;
}

/// <summary>m_last_name</summary>
public class CIMstLastName
{
	public int id;
	public string name;
}

/// <summary>m_furniture</summary>
public class CIMstFurniture
{
	public int id;
	public string name;
}

/// <summary>m_help</summary>
public class CIMstHelp
{
	public int id;
	/// <summary>
	/// CHelp.getHelp returns headings and their items in one list, and this field tells them apart.
	/// </summary>
	public int parent_id;	// 0 なら見出し
	public string title;
	public string description;
}

/// <summary>m_item</summary>
public class CIMstItem
{
	public int id;
	public string name;
}

/// <summary>m_pop_messages（起動時のお知らせ）</summary>
public class CIMstPopMessages
{
	public int id;
	public string message;
	public int platform;	// platform
	public int priority;	// このアプリバージョン（数値）以上で表示
	public string date_from;
	public string date_to;
}

/// <summary>m_resource</summary>
public class CIMstResource
{
	public int id;
	public string file_name;
	public int type;
	public int load_flag;	// 0:読まない 1:起動時 2:後からダウンロード
}

/// <summary>m_scenario_info</summary>
public class CIMstScenarioInfo
{
	public int id;
	/// <summary>
	/// CEpisode.getScenarioInfo returns every row sharing this value, so one episode can have
	/// several rows.
	/// </summary>
	public int episode_info_id;	// CIMstEpisode.scenario_info_id
	public int type;
	public int value;
}

/// <summary>m_shop</summary>
public class CIMstShop
{
	public int id;
	public int shop_id;
	public int money;
	public int money_type;	// 2 ならジュエル、それ以外はスター
}

/// <summary>m_still</summary>
public class CIMstStill
{
	public int id;
	public string name;
	public int show_catalog;
}

/// <summary>m_store（課金商品）</summary>
public class CIMstStore
{
	public int id;
	public string name;
	public string product_id;
	public int platform;
	public int type;
	public int price;
	public int paid_value;
	public int free_value;
}

/// <summary>m_talk</summary>
public class CIMstTalk
{
	public int id;
	public int talk_id;
	public int character_id;
	/// <summary>
	/// Together with episode_to this forms an inclusive range: from 3 and to 5 match progress 3, 4
	/// and 5 in CTalk.GetTalkIdFromEpisode.
	/// </summary>
	public int episode_from;
	public int episode_to;
}

/// <summary>m_talk_detail</summary>
public class CIMstTalkDetail
{
	public int id;
	public int talk_id;
	public int character_id;
	public int side_episode_id;
	public int side_episode_point;	// サイドストーリー解放に要る親密度
}

/// <summary>m_voice</summary>
public class CIMstVoice
{
	public int id;
	public string name;
	public int character_id;
	public int show_catalog;
}

/// <summary>m_user_initial（初期アバター）</summary>
public class MstUserInitial
{
	/// <summary>
	/// Returned as candidates by CUser.GetUserInitialAvatar from the server's list.
	/// </summary>
	public int id;
	public int category;
	public int type;
}
