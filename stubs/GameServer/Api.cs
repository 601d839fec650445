// Stand-in for the game's server: the calls of the client's C* classes, answered from each user's
// stored state (State.cs), the request and the seed's master data. Every call that names a user
// carries user_id and regist_key; each answer has result_code (0 success) and, for a user, "user":
// that user's tables as the client keeps them (u_profile, u_character, u_item, u_talk_point,
// u_album, u_present, u_clothing, u_option).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed class Api
	{
		public const int OK = 0, INVALID = 1, AUTH = 2, SHORTAGE = 3, NOT_FOUND = 4, USED = 5;
		/// <summary>Present and album object types (the client's OBJECT_TYPE).</summary>
		public const int CLOTHING = 1, FURNITURE = 2, VOICE = 3, EPISODE = 4, STILL = 5, ITEM = 6, STAR = 7,
			JEWEL_PAID = 8, JEWEL_FREE = 9, TICKET_PAID = 10, TICKET_FREE = 11, EXCHANGE_LOG = 12;
		/// <summary>m_episode types the server acts on.</summary>
		public const int EPISODE_MAIN = 1, EPISODE_HAPPY_END = 2, EPISODE_NORMAL_END = 3;
		/// <summary>Album types (u_album.type): a read episode is a STORY, an ending also an ENDING.</summary>
		public const int ALBUM_VOICE = 5, ALBUM_STORY = 6, ALBUM_STILL = 9, ALBUM_ENDING = 20, ALBUM_PROLOGUE = 21;
		/// <summary>Item effect types: favorability, talk point, story vitality (tickets).</summary>
		public const int EFFECT_FAVORABILITY = 3, EFFECT_TALK_POINT = 4, EFFECT_STORY_VITALITY = 8;
		/// <summary>m_scenario_info type whose value is a still unlocked with the episode.</summary>
		public const int INFO_STILL = 3;
		public const int TICKET_ITEM_ID = 8, MAX_VITALITY = 5, MAX_ITEM = 99, REFILL_HOUR = 5;
		const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

		readonly JsonObject seed;
		readonly string stateFile;
		readonly object gate = new object();
		readonly State state;
		readonly Random random = new Random();
		/// <summary>The server's clock; tests may move it.</summary>
		public Func<DateTime> Now = () => DateTime.Now;

		public Api(JsonObject seed, string dataDir)
		{
			this.seed = seed;
			stateFile = System.IO.Path.Combine(dataDir, "state.json");
			state = State.Load(stateFile);
		}

		/// <summary>A copy of a user's stored state, for tests.</summary>
		public User GetUser(string userId)
		{
			lock (gate) return state.Find(userId);
		}

		public JsonObject Call(string name, JsonObject req)
		{
			lock (gate)
			{
				JsonObject res = Public(name, req);
				if (res == null)
				{
					User u = state.Find(Str(req, "user_id"));
					if (u == null || u.regist_key != Str(req, "regist_key")) return Result(AUTH);
					res = ForUser(name, u, req);
					if (res == null) return Result(NOT_FOUND);
					res["new_present_count"] = u.presents.Count(p => p.status == 1);
					res["login_bonus"] = u.new_login ? 1 : 0;
					res["revision"] = LastRevision();
					res["user"] = Snapshot(u);
				}
				state.Save(stateFile);
				return res;
			}
		}

		// ---- calls without a user ----

		JsonObject Public(string name, JsonObject req)
		{
			switch (name)
			{
				case "getUserRegistKey":
					{
						string key = Guid.NewGuid().ToString("N");
						state.pending_keys[key] = Str(req, "device_id");
						return Result(OK, "regist_key", key);
					}
				case "userRegist":
					{
						string key = Str(req, "regist_key");
						if (string.IsNullOrEmpty(key) || !state.pending_keys.Remove(key)) return Result(INVALID);
						User u = NewUser(key, Str(req, "device_id"));
						JsonObject res = Result(OK, "user_id", u.user_id);
						res["regist_key"] = key;
						res["user"] = Snapshot(u);
						return res;
					}
				case "downloadMaster":
					{
						// names given: those tables only ("m_character.csv" or "m_character"); none: all
						JsonObject tables = new JsonObject();
						JsonObject all = seed["master"].AsObject();
						List<string> names = req["files"] is JsonArray files
							? files.Select(f => f.GetValue<string>().Replace(".csv", "")).ToList() : all.Select(t => t.Key).ToList();
						foreach (string table in names)
							if (all.ContainsKey(table)) tables[table] = all[table].DeepClone();
						JsonObject res = Result(OK, "tables", tables);
						res["revision"] = LastRevision();
						return res;
					}
				case "getLastResourceRevision":
					return Result(OK, "revision", LastRevision());
				case "getDiffResourceList":
					{
						int since = Int(req, "revision");
						return Result(OK, "list", new JsonArray(Rows("m_resource").Where(r => Int(r, "revision") > since).Select(r => r.DeepClone()).ToArray()));
					}
				case "getAppStoreItems":
					{
						int type = Int(req, "store_type");
						return Result(OK, "list", new JsonArray(Rows("m_store").Where(r => Int(r, "type") == type).Select(r => r.DeepClone()).ToArray()));
					}
				case "getHelp":
					{
						int category = Int(req, "category");
						return Result(OK, "list", new JsonArray(Rows("m_help").Where(r => Int(r, "category") == category).Select(r => r.DeepClone()).ToArray()));
					}
				case "registMigration":
					{
						// the code the account published; a new key is held until confirmMigration
						User u = state.Find(Str(req, "user_id"));
						string code = Str(req, "migration_code");
						if (u == null || string.IsNullOrEmpty(u.migration_code) || !string.Equals(u.migration_code, code, StringComparison.OrdinalIgnoreCase))
							return Result(INVALID);
						u.migration_key = Guid.NewGuid().ToString("N");
						JsonObject res = Result(OK, "user_id", u.user_id);
						res["regist_key"] = u.migration_key;
						res["first_name"] = u.first_name;
						res["last_name"] = u.last_name;
						return res;
					}
				case "confirmMigration":
					{
						User u = state.Find(Str(req, "user_id"));
						if (u == null || string.IsNullOrEmpty(u.migration_key) || u.migration_key != Str(req, "regist_key")) return Result(INVALID);
						// the old device's key stops working; the code is used up
						u.regist_key = u.migration_key;
						u.migration_key = null;
						u.migration_code = null;
						u.device_id = Str(req, "device_id");
						JsonObject res = Result(OK, "user_id", u.user_id);
						res["regist_key"] = u.regist_key;
						res["user"] = Snapshot(u);
						return res;
					}
			}
			return null;
		}

		User NewUser(string key, string device)
		{
			JsonNode initial = seed["user_initial"];
			User u = new User
			{
				user_id = (state.next_user_id++).ToString(),
				regist_key = key,
				device_id = device,
				free_ticket = Int(initial, "free_ticket"),
				money = Int(initial, "money"),
				story_vitality = MAX_VITALITY,
				story_vitality_update = new DateTimeOffset(Now()).ToUnixTimeSeconds(),
			};
			foreach (JsonObject chara in Rows("m_character")) u.characters.Add(new Character { id = Int(chara, "id") });
			state.users.Add(u);
			return u;
		}

		// ---- calls for a user ----

		JsonObject ForUser(string name, User u, JsonObject req)
		{
			switch (name)
			{
				case "getUserData":
					if (Bool(req, "login")) Login(u);
					return Result(OK);
				case "setUserOption":
					foreach (var field in typeof(Option).GetFields())
						if (req["option"]?[field.Name] is JsonValue v)
							field.SetValue(u.option, field.FieldType == typeof(bool) ? (object)Bool(req["option"], field.Name)
								: field.FieldType == typeof(int) ? (object)Int(req["option"], field.Name) : (object)v.GetValue<double>());
					return Result(OK);
				case "setUserName":
					{
						string first = Str(req, "first_name"), last = Str(req, "last_name");
						if (string.IsNullOrWhiteSpace(first) || string.IsNullOrWhiteSpace(last) || first.Any(char.IsWhiteSpace) || last.Any(char.IsWhiteSpace))
							return Result(INVALID);
						u.first_name = first;
						u.last_name = last;
						return Result(OK);
					}
				case "setTutorialClear":
					u.tutorial_flag = 1;
					foreach (JsonObject ep in Rows("m_episode").Where(e => Int(e, "id") == Int(seed["user_initial"], "prologue_id")))
						Unlock(u, ALBUM_PROLOGUE, Int(ep, "id"));
					return Result(OK);
				case "setPaymentBirthday":
					{
						int year = Int(req, "year"), month = Int(req, "month");
						if (month < 1 || month > 12 || new DateTime(Math.Max(1, year), month, 1) > Now()) return Result(INVALID);
						u.payment_birthday = year.ToString("0000") + month.ToString("00");
						return Result(OK);
					}
				case "setUserBirthday":
					{
						int year = Int(req, "year"), month = Int(req, "month"), day = Int(req, "day");
						if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(Math.Max(1, year), month)) return Result(INVALID);
						u.birthday = year.ToString("0000") + month.ToString("00") + day.ToString("00");
						return Result(OK);
					}
				case "publishMigrationCode":
					{
						const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
						u.migration_code = new string(Enumerable.Range(0, 8).Select(i => letters[random.Next(letters.Length)]).ToArray());
						return Result(OK, "migration_code", u.migration_code);
					}
				case "registSerialCode":
					{
						string code = Str(req, "serial_code");
						JsonNode serial = (seed["serial_codes"] as JsonArray)?.FirstOrDefault(s => Str(s, "code") == code);
						if (serial == null) return Result(NOT_FOUND);
						if (u.serial_codes.Contains(code)) return Result(USED);
						u.serial_codes.Add(code);
						foreach (JsonNode p in serial["presents"].AsArray())
							AddPresent(u, Int(p, "type"), Int(p, "id"), Int(p, "value"), Str(serial, "name"), Str(p, "contents"));
						return Result(OK, "name", Str(serial, "name"));
					}
				case "getUserLoginBonus":
					{
						JsonObject res = Result(OK, "total_login_day", u.new_login ? u.total_login_day : 0);
						res["login_day"] = u.new_login ? u.login_bonus_day : 0;
						u.new_login = false;
						return res;
					}
				case "getGuestInfo":
					{
						JsonObject res = Result(OK, "user_id", u.user_id);
						res["first_name"] = u.first_name;
						res["last_name"] = u.last_name;
						res["main_character_id"] = u.main_character_id;
						return res;
					}
				case "GetUserInitialAvatar":
					{
						int category = Int(req, "category");
						return Result(OK, "list", new JsonArray(Rows("m_user_initial").Where(r => Int(r, "category") == category).Select(r => r.DeepClone()).ToArray()));
					}
				case "selectUserInitialAvatar":
					foreach (JsonNode a in req["list"]?.AsArray() ?? new JsonArray())
					{
						if (!Rows("m_user_initial").Any(r => Int(r, "id") == Int(a, "id"))) return Result(INVALID);
						if (!u.clothing.Contains(Int(a, "id"))) u.clothing.Add(Int(a, "id"));
					}
					return Result(OK);
				case "setUserStoryResource":
					foreach (JsonNode r in req["list"]?.AsArray() ?? new JsonArray())
						if (!u.story_resources.Contains(r.GetValue<string>())) u.story_resources.Add(r.GetValue<string>());
					return Result(OK);
				case "setMainCharacter":
					{
						int id = Int(req, "character_id");
						if (!Rows("m_character").Any(c => Int(c, "id") == id)) return Result(INVALID);
						if (Chara(u, id) == null) u.characters.Add(new Character { id = id });
						u.main_character_id = id;
						return Result(OK);
					}
				case "resetCharacter":
					{
						Character c = Chara(u, Int(req, "character_id"));
						if (c == null) return Result(INVALID);
						c.story_progress = 0;
						c.story_status = 0;
						c.favorability = 0;
						c.game_total_point = 0;
						u.talk_points.RemoveAll(t => t.main_character_id == c.id);
						if (u.main_character_id == c.id) u.story_key = null;
						return Result(OK);
					}
				case "useItem":
					return UseItem(u, Int(req, "item_id"), Int(req, "effect_type"), Int(req, "value"), Int(req, "character_id"));
				case "getNextProgress":
					return NextProgress(u);
				case "saveProgress":
					return SaveProgress(u, Str(req, "story_key"), Int(req, "scenario_type"));
				case "getEndingStory":
					{
						Character c = Chara(u, u.main_character_id);
						JsonNode master = Row("m_character", u.main_character_id);
						if (c == null || master == null || c.story_progress < LastProgress(c.id)) return Result(OK, "episode_id", 0);
						int type = c.favorability >= Int(master, "happy_favorability") ? EPISODE_HAPPY_END : EPISODE_NORMAL_END;
						JsonNode ending = Rows("m_episode").FirstOrDefault(e => Int(e, "character_id") == c.id && Int(e, "type") == type);
						if (ending == null) return Result(OK, "episode_id", 0);
						c.story_status = 1;
						Unlock(u, ALBUM_STORY, Int(ending, "id"));
						Unlock(u, ALBUM_ENDING, Int(ending, "id"));
						return Result(OK, "episode_id", Int(ending, "id"));
					}
				case "OpenAlbumFromEpisode":
					{
						int id = Int(req, "episode_id");
						Album a = u.albums.Find(x => (x.type == ALBUM_STORY || x.type == ALBUM_PROLOGUE) && x.id == id);
						// replayed from the album: marked read
						if (a == null) return Result(NOT_FOUND);
						a.status = 1;
						return Result(OK);
					}
				case "getUserNewInformations":
				case "getNewPresentList":
					return Result(OK);
				case "getPresent":
					{
						// each asked unread present in order with its status (0 once received, 1 if it could not be);
						// when none could be received, an empty list (the client reads it as a full box)
						JsonArray received = new JsonArray();
						bool any = false;
						foreach (JsonNode uidNode in req["uids"]?.AsArray() ?? new JsonArray())
						{
							Present p = u.presents.Find(x => x.uid == (int)uidNode.GetValue<double>());
							if (p == null || p.status != 1) continue;
							if (Receive(u, p))
							{
								p.status = 0;
								p.update_time = Now().ToString(TimeFormat, CultureInfo.InvariantCulture);
								any = true;
							}
							received.Add(PresentRow(p));
						}
						return Result(OK, "list", any ? received : new JsonArray());
					}
				case "buyAppStoreItem":
					{
						// a store order the client has been paid for: its pack, once per order id
						JsonNode store = Row("m_store", Int(req, "store_id"));
						string order = Str(req, "order_id");
						if (store == null || string.IsNullOrEmpty(order) || Str(store, "product_id") != Str(req, "product_id")) return Result(INVALID);
						if (!u.store_orders.Contains(order))
						{
							u.store_orders.Add(order);
							u.paid_ticket += Int(store, "paid_value");
							u.free_ticket += Int(store, "free_value");
						}
						return Result(OK);
					}
				// debug tools
				case "addJewel":
					if (Int(req, "value") <= 0) return Result(INVALID);
					if (Int(req, "type") == 1) u.paid_stone += Int(req, "value"); else u.free_stone += Int(req, "value");
					return Result(OK);
				case "addTicket":
					if (Int(req, "value") <= 0) return Result(INVALID);
					if (Int(req, "type") == 1) u.paid_ticket += Int(req, "value"); else u.free_ticket += Int(req, "value");
					return Result(OK);
				case "addStar":
					if (Int(req, "value") <= 0) return Result(INVALID);
					u.money += Int(req, "value");
					return Result(OK);
				case "SendPresent":
					if (Int(req, "value") <= 0) return Result(INVALID);
					AddPresent(u, Int(req, "type"), Int(req, "id"), Int(req, "value"), Str(req, "title") ?? "運営からのプレゼント", Str(req, "contents") ?? "");
					return Result(OK);
				case "SetLoginDay":
					// the next login counts as login day value + 1
					if (Int(req, "value") < 0) return Result(INVALID);
					u.total_login_day = Int(req, "value");
					u.last_login_date = "";
					return Result(OK);
				case "SetStoryProgress":
					{
						Character c = Chara(u, u.main_character_id);
						int value = Int(req, "value");
						if (c == null || value < 0 || value > LastProgress(c.id)) return Result(INVALID);
						c.story_progress = value;
						c.story_status = 0;
						u.story_key = null;
						return Result(OK);
					}
			}
			return null;
		}

		/// <summary>The first login of a day (days start at 5:00) counts a login day and sends that day's m_login presents.</summary>
		void Login(User u)
		{
			string today = Now().AddHours(-REFILL_HOUR).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			if (u.last_login_date == today) return;
			u.last_login_date = today;
			u.total_login_day++;
			List<JsonObject> schedule = Rows("m_login").ToList();
			if (schedule.Count == 0) return;
			int cycle = schedule.Max(r => Int(r, "day"));
			u.login_bonus_day = (u.total_login_day - 1) % cycle + 1;
			foreach (JsonObject r in schedule.Where(r => Int(r, "day") == u.login_bonus_day))
				AddPresent(u, Int(r, "type"), Int(r, "object_id"), Int(r, "value"), "ログインボーナス", u.total_login_day + "日目のログインボーナスです。");
			u.new_login = true;
		}

		/// <summary>Story vitality now: refilled to the maximum at the first 5:00 after its last change.</summary>
		int Vitality(User u)
		{
			DateTime now = Now();
			DateTime refill = now.Date.AddHours(REFILL_HOUR);
			if (now < refill) refill = refill.AddDays(-1);
			DateTime update = DateTimeOffset.FromUnixTimeSeconds(u.story_vitality_update).LocalDateTime;
			return update < refill ? Math.Max(u.story_vitality, MAX_VITALITY) : u.story_vitality;
		}

		void SetVitality(User u, int value)
		{
			u.story_vitality = value;
			u.story_vitality_update = new DateTimeOffset(Now()).ToUnixTimeSeconds();
		}

		JsonObject UseItem(User u, int itemId, int effect, int count, int characterId)
		{
			if (count <= 0) return Result(INVALID);
			if (itemId == TICKET_ITEM_ID)
			{
				// story tickets (free ones first) recover story vitality up to the maximum
				int now = Vitality(u);
				if (effect != EFFECT_STORY_VITALITY || now + count > MAX_VITALITY) return Result(INVALID);
				if (u.free_ticket + u.paid_ticket < count) return Result(SHORTAGE);
				int free = Math.Min(u.free_ticket, count);
				u.free_ticket -= free;
				u.paid_ticket -= count - free;
				SetVitality(u, now + count);
				return Result(OK);
			}
			JsonNode item = Row("m_item", itemId);
			if (item == null || Int(item, "effect_type") != effect) return Result(INVALID);
			int owned;
			u.items.TryGetValue(itemId, out owned);
			if (owned < count) return Result(SHORTAGE);
			int gain = Math.Max(1, Int(item, "effect_value")) * count;
			// the item screen names no character (0): the main character
			if (characterId == 0) characterId = u.main_character_id;
			if (effect == EFFECT_FAVORABILITY)
			{
				Character c = Chara(u, characterId);
				if (c == null) return Result(INVALID);
				c.favorability += gain;
			}
			else if (effect == EFFECT_TALK_POINT)
			{
				if (Chara(u, characterId) == null) return Result(INVALID);
				TalkPoint t = u.talk_points.Find(x => x.main_character_id == u.main_character_id && x.character_id == characterId);
				if (t == null) u.talk_points.Add(t = new TalkPoint { main_character_id = u.main_character_id, character_id = characterId });
				t.talk_point += gain;
			}
			else return Result(INVALID);
			u.items[itemId] = owned - count;
			return Result(OK);
		}

		JsonObject NextProgress(User u)
		{
			Character c = Chara(u, u.main_character_id);
			if (c == null || c.story_status != 0) return Result(INVALID);
			JsonNode next = Rows("m_episode").FirstOrDefault(e => Int(e, "character_id") == c.id && Int(e, "type") == EPISODE_MAIN && Int(e, "episode_progress") == c.story_progress + 1);
			if (next == null) return Result(NOT_FOUND);
			// a story handed out and not saved is handed out again without a second ticket
			if (u.story_key == null || u.story_episode_id != Int(next, "id"))
			{
				int now = Vitality(u);
				if (now <= 0) return Result(SHORTAGE);
				SetVitality(u, now - 1);
				u.story_key = Guid.NewGuid().ToString("N");
				u.story_episode_id = Int(next, "id");
			}
			JsonObject res = Result(OK, "episode_id", u.story_episode_id);
			res["story_key"] = u.story_key;
			return res;
		}

		JsonObject SaveProgress(User u, string key, int choice)
		{
			if (string.IsNullOrEmpty(key) || key != u.story_key) return Result(INVALID);
			JsonNode episode = Row("m_episode", u.story_episode_id);
			Character c = Chara(u, Int(episode, "character_id"));
			u.story_key = null;
			c.story_progress = Int(episode, "episode_progress");
			List<JsonObject> infos = Rows("m_scenario_info").Where(i => Int(i, "episode_info_id") == Int(episode, "scenario_info_id")).ToList();
			// the choice made (scenario_info type 1 or 2) adds its value to favorability
			JsonNode chosen = infos.FirstOrDefault(i => choice != 0 && Int(i, "type") == choice);
			if (chosen != null) c.favorability += Int(chosen, "value");
			Unlock(u, ALBUM_STORY, Int(episode, "id"));
			foreach (JsonObject still in infos.Where(i => Int(i, "type") == INFO_STILL)) Unlock(u, ALBUM_STILL, Int(still, "value"));
			// the episode just cleared: its episode_progress tells the result of a chapter clear and of the first story
			JsonObject res = Result(OK, "episode_id", Int(episode, "id"));
			res["side_tutorial_flag"] = 0;
			return res;
		}

		int LastProgress(int characterId)
		{
			return Rows("m_episode").Where(e => Int(e, "character_id") == characterId && Int(e, "type") == EPISODE_MAIN).Select(e => Int(e, "episode_progress")).DefaultIfEmpty(0).Max();
		}

		void Unlock(User u, int type, int id)
		{
			if (!u.albums.Exists(a => a.type == type && a.id == id)) u.albums.Add(new Album { type = type, id = id });
		}

		void AddPresent(User u, int type, int id, int value, string title, string contents)
		{
			string now = Now().ToString(TimeFormat, CultureInfo.InvariantCulture);
			u.presents.Add(new Present { uid = u.next_present_uid++, type = type, id = id, value = value, title = title, contents = contents, create_time = now, update_time = now });
		}

		/// <summary>Gives a present's contents; false when it cannot be taken (the item would pass its maximum).</summary>
		bool Receive(User u, Present p)
		{
			switch (p.type)
			{
				case ITEM:
					{
						int owned;
						u.items.TryGetValue(p.id, out owned);
						if (Row("m_item", p.id) == null || owned + p.value > MAX_ITEM) return false;
						u.items[p.id] = owned + p.value;
						return true;
					}
				case STAR: u.money += p.value; return true;
				case JEWEL_PAID: u.paid_stone += p.value; return true;
				case JEWEL_FREE: u.free_stone += p.value; return true;
				case TICKET_PAID: u.paid_ticket += p.value; return true;
				case TICKET_FREE: u.free_ticket += p.value; return true;
				case CLOTHING: if (!u.clothing.Contains(p.id)) u.clothing.Add(p.id); return true;
				case VOICE: Unlock(u, ALBUM_VOICE, p.id); return true;
				case EPISODE: Unlock(u, ALBUM_STORY, p.id); return true;
				case STILL: Unlock(u, ALBUM_STILL, p.id); return true;
				default: return true;
			}
		}

		// ---- the user's tables as the client keeps them ----

		JsonObject Snapshot(User u)
		{
			JsonObject profile = new JsonObject
			{
				["user_id"] = u.user_id, ["first_name"] = u.first_name, ["last_name"] = u.last_name, ["money"] = u.money,
				["free_stone"] = u.free_stone, ["paid_stone"] = u.paid_stone, ["free_ticket"] = u.free_ticket, ["paid_ticket"] = u.paid_ticket,
				["payment_birthday"] = u.payment_birthday, ["birthday"] = u.birthday, ["story_vitality"] = Vitality(u),
				["story_vitality_update"] = u.story_vitality_update, ["main_character_id"] = u.main_character_id,
				["tutorial_flag"] = u.tutorial_flag, ["total_login_day"] = u.total_login_day,
			};
			JsonArray characters = new JsonArray();
			foreach (Character c in u.characters)
			{
				JsonNode m = Row("m_character", c.id);
				characters.Add(new JsonObject
				{
					["id"] = c.id, ["first_name"] = Str(m, "first_name"), ["last_name"] = Str(m, "last_name"),
					["happy_favorability"] = Int(m, "happy_favorability"), ["favorability"] = c.favorability,
					["story_progress"] = c.story_progress, ["story_status"] = c.story_status, ["game_total_point"] = c.game_total_point,
				});
			}
			JsonArray items = new JsonArray();
			foreach (KeyValuePair<int, int> it in u.items.Where(i => i.Value > 0).OrderBy(i => i.Key))
			{
				JsonNode m = Row("m_item", it.Key);
				items.Add(new JsonObject
				{
					["id"] = it.Key, ["name"] = Str(m, "name"), ["description"] = Str(m, "description"),
					["effect_type"] = Int(m, "effect_type"), ["effect_value"] = Int(m, "effect_value"), ["value"] = it.Value,
				});
			}
			JsonObject option = new JsonObject();
			foreach (var field in typeof(Option).GetFields()) option[field.Name] = JsonValue.Create(field.GetValue(u.option));
			return new JsonObject
			{
				["u_profile"] = new JsonArray(profile),
				["u_character"] = characters,
				["u_item"] = items,
				["u_talk_point"] = new JsonArray(u.talk_points.Select(t => (JsonNode)new JsonObject { ["main_character_id"] = t.main_character_id, ["character_id"] = t.character_id, ["talk_point"] = t.talk_point }).ToArray()),
				["u_album"] = new JsonArray(u.albums.Select(a => (JsonNode)new JsonObject { ["type"] = a.type, ["id"] = a.id, ["status"] = a.status, ["show_flag"] = a.show_flag }).ToArray()),
				["u_present"] = new JsonArray(u.presents.Select(PresentRow).ToArray()),
				["u_clothing"] = new JsonArray(u.clothing.Select(id => (JsonNode)new JsonObject { ["id"] = id }).ToArray()),
				["u_option"] = new JsonArray(option),
			};
		}

		/// <summary>The client shows a present by its icon type (IconResourceType; a message only as 108), not by the object type it is given as.</summary>
		static readonly Dictionary<int, int> PresentIconTypes = new Dictionary<int, int>
		{
			[CLOTHING] = 2, [FURNITURE] = 4, [VOICE] = 5, [EPISODE] = 6, [STILL] = 9, [ITEM] = 10, [STAR] = 11,
			[JEWEL_PAID] = 13, [JEWEL_FREE] = 12, [TICKET_PAID] = 15, [TICKET_FREE] = 14, [EXCHANGE_LOG] = 108,
		};

		static JsonNode PresentRow(Present p)
		{
			int icon;
			return new JsonObject
			{
				["uid"] = p.uid, ["type"] = PresentIconTypes.TryGetValue(p.type, out icon) ? icon : p.type, ["id"] = p.id, ["value"] = p.value, ["title"] = p.title, ["contents"] = p.contents,
				["status"] = p.status, ["create_time"] = p.create_time, ["update_time"] = p.update_time,
			};
		}

		// ---- helpers ----

		static Character Chara(User u, int id)
		{
			return u.characters.Find(c => c.id == id);
		}

		IEnumerable<JsonObject> Rows(string table)
		{
			return (seed["master"]?[table] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
		}

		JsonNode Row(string table, int id)
		{
			return Rows(table).FirstOrDefault(r => Int(r, "id") == id);
		}

		int LastRevision()
		{
			return Rows("m_resource").Select(r => Int(r, "revision")).DefaultIfEmpty(1).Max();
		}

		static JsonObject Result(int code, string key = null, JsonNode value = null)
		{
			JsonObject res = new JsonObject { ["result_code"] = code };
			if (key != null) res[key] = value;
			return res;
		}

		static string Str(JsonNode node, string key)
		{
			JsonNode v = node?[key];
			return v == null ? null : v is JsonValue jv && jv.TryGetValue(out string s) ? s : v.ToJsonString();
		}

		static int Int(JsonNode node, string key)
		{
			JsonNode v = node?[key];
			if (v is JsonValue jv)
			{
				if (jv.TryGetValue(out int i)) return i;
				if (jv.TryGetValue(out double d)) return (int)d;
				if (jv.TryGetValue(out bool b)) return b ? 1 : 0;
				if (jv.TryGetValue(out string s) && int.TryParse(s, out i)) return i;
			}
			return 0;
		}

		static bool Bool(JsonNode node, string key)
		{
			return node?[key] is JsonValue jv && (jv.TryGetValue(out bool b) ? b : Int(node, key) != 0);
		}
	}
}
