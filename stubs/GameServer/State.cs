// Stand-in for the game's server: each user's stored state, kept in memory and in state.json under
// the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
	public sealed class State
	{
		public int next_user_id = 100000001;
		/// <summary>Registration keys handed out and not yet used, with the device that asked.</summary>
		public Dictionary<string, string> pending_keys = new Dictionary<string, string>();
		public List<User> users = new List<User>();

		/// <summary>Readable JSON: Japanese text is written as it is.</summary>
		public static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static State Load(string file)
		{
			return File.Exists(file) ? JsonSerializer.Deserialize<State>(File.ReadAllText(file), options) : new State();
		}

		public void Save(string file)
		{
			string temp = file + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(this, options));
			File.Move(temp, file, true);
		}

		public User Find(string userId)
		{
			return users.Find(u => u.user_id == userId);
		}
	}

	public sealed class User
	{
		public string user_id;
		public string regist_key;
		public string device_id;
		public string first_name = "";
		public string last_name = "";
		public int money;
		public int free_stone;
		public int paid_stone;
		public int free_ticket;
		public int paid_ticket;
		public string payment_birthday = "";
		public string birthday = "";
		public int story_vitality;
		/// <summary>When story_vitality last changed (UNIX seconds).</summary>
		public long story_vitality_update;
		public int main_character_id;
		public int tutorial_flag;
		public int total_login_day;
		public string last_login_date = "";
		/// <summary>A login bonus granted and not yet shown (getUserLoginBonus clears it).</summary>
		public bool new_login;
		public int login_bonus_day;
		public string migration_code;
		public string migration_key;
		/// <summary>The story handed out by getNextProgress and not yet saved.</summary>
		public string story_key;
		public int story_episode_id;
		public Option option = new Option();
		public List<Character> characters = new List<Character>();
		public Dictionary<int, int> items = new Dictionary<int, int>();
		public List<TalkPoint> talk_points = new List<TalkPoint>();
		public List<Album> albums = new List<Album>();
		public List<Present> presents = new List<Present>();
		public int next_present_uid = 1;
		public List<int> clothing = new List<int>();
		public List<string> serial_codes = new List<string>();
		public List<string> story_resources = new List<string>();
		/// <summary>Store orders already granted (buyAppStoreItem).</summary>
		public List<string> store_orders = new List<string>();
	}

	public sealed class Option
	{
		public double bgm_volume = 1;
		public double se_volume = 1;
		public double voice_volume = 1;
		public bool vibration = true;
		public int my_page_menu = 1;
		public bool push_msg;
		public int my_page_menu_type;
		public int still_id;
		public bool still_high_quality = true;
	}

	public sealed class Character
	{
		public int id;
		public int favorability;
		public int story_progress;
		public int story_status;
		public int game_total_point;
	}

	public sealed class TalkPoint
	{
		public int main_character_id;
		public int character_id;
		public int talk_point;
	}

	public sealed class Album
	{
		public int type;
		public int id;
		public int status;
		public int show_flag;
	}

	public sealed class Present
	{
		public int uid;
		public int type;
		public int id;
		public int value;
		public string title = "";
		public string contents = "";
		/// <summary>1 not yet received, 0 received.</summary>
		public int status = 1;
		public string create_time;
		public string update_time;
	}
}
