/*
 * User-level requests and the shared flag handling. Registration and migration store the returned
 * user id and key through Utiles. Options live in the local chash store and are mirrored to the
 * server once a user id exists, and profile and character reads go through the user tables.
 * SetNewFlags is static and is also called from CCommon and CPresent: it copies the new-present
 * count and login bonus into Utiles flags, and it raises the new-resources state when the server
 * reports a newer revision, which a full master download in CCommon later clears.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// ユーザーの API（登録・プロフィール・オプション・引き継ぎなど）
/// 取得系は user.db のユーザーデータから答え（なければサーバーから取る）、更新系はサーバーに送る
/// </summary>
public class CUser
{
	/// <summary>
	/// 端末のオプション設定のキー（chash_key にないもの）
	/// </summary>
	private const string OPTION_STILL_HIGH_QUALITY = "OPTION_STILL_HIGH_QUALITY";

	#region 登録

	/// <summary>
	/// 登録キーをもらう（失敗なら null）
	/// </summary>
	public void getUserRegistKey(MonoBehaviour owner, Action<string> result, NetworkTemplate popup = null)
	{
		NetworkManager.Instance.Request(owner, "getUserRegistKey", null, popup, (res) =>
		{
			result(NetworkManager.IsSuccess(res) ? (string)res["regist_key"] : null);
		});
	}

	/// <summary>
	/// 登録キーでユーザー登録する。ユーザーIDと登録キー（UUID）を端末に残す
	/// </summary>
	public void userRegist(MonoBehaviour owner, string registKey, Action<bool> result, NetworkTemplate popup = null)
	{
		JsonData param = new JsonData();
		param["regist_key"] = registKey;
		NetworkManager.Instance.Request(owner, "userRegist", param, popup, (res) =>
		{
			bool success = NetworkManager.IsSuccess(res);
			if (success)
			{
				// Both values come from the response, not from the arguments, and are stored only
				// on success.
				Utiles.setUserID((string)res["user_id"]);
				Utiles.setUUID((string)res["regist_key"]);
			}
			result(success);
		});
	}

	#endregion

	#region オプション

	/// <summary>
	/// オプション設定。端末に残したもの、なければサーバーに残したもの、どちらもなければ初期値
	/// </summary>
	public void GetUserOption(MonoBehaviour owner, Action<CIUserOption> result)
	{
		// The BGM volume key marks that options were saved on this device. With that key, or with
		// no user id yet, the server is not asked.
		if (CHash.isExistKey(chash_key.OPTION_BGM_VOLUME) || string.IsNullOrEmpty(Utiles.getUserID()))
		{
			result(LoadOption());
			return;
		}
		NetworkManager.Instance.UserTable<CIUserOption>(owner, "u_option", (rows) =>
		{
			if (rows == null || rows.Count == 0)
			{
				result(LoadOption());
				return;
			}
			// The first row is saved locally, so the next call finds the marker key and skips the
			// server.
			SaveOption(rows[0]);
			result(rows[0]);
		});
	}

	/// <summary>
	/// オプション設定を端末に残し、登録済みならサーバーにも送る
	/// </summary>
	public void SetUserOption(MonoBehaviour owner, CIUserOption option, Action<bool> result, NetworkTemplate popup = null)
	{
		// Saved before anything else, so the local copy is updated even when the post fails or no
		// user id exists.
		SaveOption(option);
		if (string.IsNullOrEmpty(Utiles.getUserID()))
		{
			// Unregistered users get success at once because there is nothing to send.
			if (result != null)
			{
				result(true);
			}
			return;
		}
		JsonData param = new JsonData();
		// FromRecord turns the whole option object into JSON under the key option.
		param["option"] = NetworkManager.FromRecord(option);
		NetworkManager.Instance.Post(owner, "setUserOption", param, popup, result);
	}

	/// <summary>
	/// Builds the options from the local keys one by one, and each missing key takes its default:
	/// volumes 1, vibration on, my_page_menu 1, push off, menu type 0, still 0, high quality on.
	/// </summary>
	private static CIUserOption LoadOption()
	{
		CIUserOption option = new CIUserOption();
		option.bgm_volume = CHash.isExistKey(chash_key.OPTION_BGM_VOLUME) ? CHash.Get<float>(chash_key.OPTION_BGM_VOLUME) : 1f;
		option.se_volume = CHash.isExistKey(chash_key.OPTION_SE_VOLUME) ? CHash.Get<float>(chash_key.OPTION_SE_VOLUME) : 1f;
		option.voice_volume = CHash.isExistKey(chash_key.OPTION_VOICE_VOLUME) ? CHash.Get<float>(chash_key.OPTION_VOICE_VOLUME) : 1f;
		// A stored 0 turns vibration off and a missing key leaves it on, while push_msg below is
		// off when its key is missing.
		option.vibration = !CHash.isExistKey(chash_key.OPTION_VIBRATION) || CHash.GetAsInt(chash_key.OPTION_VIBRATION) != 0;
		option.my_page_menu = CHash.isExistKey(chash_key.OPTION_MY_PAGE_MENU) ? CHash.GetAsInt(chash_key.OPTION_MY_PAGE_MENU) : 1;
		option.push_msg = CHash.isExistKey(chash_key.OPTION_PUSH_MSG) && CHash.GetAsInt(chash_key.OPTION_PUSH_MSG) != 0;
		option.my_page_menu_type = CHash.isExistKey(chash_key.OPTION_MY_PAGE_TYPE) ? CHash.GetAsInt(chash_key.OPTION_MY_PAGE_TYPE) : 0;
		option.still_id = CHash.isExistKey(chash_key.OPTION_STILL_ID) ? CHash.GetAsInt(chash_key.OPTION_STILL_ID) : 0;
		option.still_high_quality = !CHash.isExistKey(OPTION_STILL_HIGH_QUALITY) || CHash.GetAsInt(OPTION_STILL_HIGH_QUALITY) != 0;
		return option;
	}

	/// <summary>
	/// Writes every field, with booleans as 1 or 0, so LoadOption can read them back with GetAsInt.
	/// </summary>
	private static void SaveOption(CIUserOption option)
	{
		CHash.Add(chash_key.OPTION_BGM_VOLUME, option.bgm_volume);
		CHash.Add(chash_key.OPTION_SE_VOLUME, option.se_volume);
		CHash.Add(chash_key.OPTION_VOICE_VOLUME, option.voice_volume);
		CHash.Add(chash_key.OPTION_VIBRATION, option.vibration ? 1 : 0);
		CHash.Add(chash_key.OPTION_MY_PAGE_MENU, option.my_page_menu);
		CHash.Add(chash_key.OPTION_PUSH_MSG, option.push_msg ? 1 : 0);
		CHash.Add(chash_key.OPTION_MY_PAGE_TYPE, option.my_page_menu_type);
		CHash.Add(chash_key.OPTION_STILL_ID, option.still_id);
		CHash.Add(OPTION_STILL_HIGH_QUALITY, option.still_high_quality ? 1 : 0);
	}

	#endregion

	#region プロフィール・キャラクター

	/// <summary>
	/// プロフィール（未登録・取れなければ null）
	/// </summary>
	public void getUserProfile(MonoBehaviour owner, Action<CIUserProfile> result)
	{
		NetworkManager.Instance.UserTable<CIUserProfile>(owner, "u_profile", (rows) =>
		{
			// Only the first row is used, and a null or empty table gives null.
			result(rows != null && rows.Count > 0 ? rows[0] : null);
		});
	}

	/// <summary>
	/// 選んでいるキャラクター。まだ選んでいなければ id 0 のもの
	/// </summary>
	public void getMainCharacter(MonoBehaviour owner, Action<CIUserCharacter> result)
	{
		getUserProfile(owner, (profile) =>
		{
			CIUserCharacter main = null;
			if (profile != null)
			{
				// Read synchronously from the u_character table once the profile is known.
				main = NetworkManager.ReadUserTable<CIUserCharacter>("u_character").Find(a => a.id == profile.main_character_id);
			}
			// No profile or no matching row gives a blank record, so the callback never receives
			// null.
			result(main ?? new CIUserCharacter());
		});
	}

	/// <summary>
	/// キャラクターごとの進行状況
	/// </summary>
	public void getCharacterList(MonoBehaviour owner, Action<List<CIUserCharacter>> result)
	{
		NetworkManager.Instance.UserTable<CIUserCharacter>(owner, "u_character", result);
	}

	/// <summary>
	/// ヒロイン名の登録（姓・名の順）
	/// </summary>
	public void setUserName(MonoBehaviour owner, string lastName, string firstName, Action<bool> result)
	{
		JsonData param = new JsonData();
		param["last_name"] = lastName;
		param["first_name"] = firstName;
		NetworkManager.Instance.Post(owner, "setUserName", param, null, result);
	}

	/// <summary>
	/// チュートリアル終了を送る
	/// </summary>
	public void setTutorialClear(MonoBehaviour owner, Action<bool> result, NetworkTemplate popup = null)
	{
		NetworkManager.Instance.Post(owner, "setTutorialClear", null, popup, result);
	}

	/// <summary>
	/// 課金のための生年月を送る
	/// </summary>
	public void setPaymentBirthday(MonoBehaviour owner, int year, int month, Action<bool> result)
	{
		JsonData param = new JsonData();
		param["year"] = year;
		param["month"] = month;
		NetworkManager.Instance.Post(owner, "setPaymentBirthday", param, null, result);
	}

	/// <summary>
	/// 誕生日を送る
	/// </summary>
	public void setUserBirthday(MonoBehaviour owner, int year, int month, int day, Action<bool> result)
	{
		JsonData param = new JsonData();
		param["year"] = year;
		param["month"] = month;
		param["day"] = day;
		NetworkManager.Instance.Post(owner, "setUserBirthday", param, null, result);
	}

	/// <summary>
	/// 初期アバターの候補
	/// </summary>
	public void GetUserInitialAvatar(MonoBehaviour owner, int category, Action<List<MstUserInitial>> result)
	{
		JsonData param = new JsonData();
		param["category"] = category;
		NetworkManager.Instance.Request(owner, "GetUserInitialAvatar", param, null, (res) =>
		{
			result(NetworkManager.IsSuccess(res) ? NetworkManager.ToRecords<MstUserInitial>(res["list"]) : null);
		});
	}

	/// <summary>
	/// 初期アバターを選ぶ
	/// </summary>
	public void selectUserInitialAvatar(MonoBehaviour owner, List<CIUserInitialAvatar> avatars, Action<bool> result)
	{
		JsonData param = new JsonData();
		param["list"] = new JsonData();
		param["list"].SetJsonType(JsonType.Array);
		// Each avatar record is serialized with FromRecord into the list array.
		foreach (CIUserInitialAvatar avatar in avatars)
		{
			param["list"].Add(NetworkManager.FromRecord(avatar));
		}
		NetworkManager.Instance.Post(owner, "selectUserInitialAvatar", param, null, result);
	}

	/// <summary>
	/// ダウンロードしたストーリーのリソースを送る
	/// </summary>
	public void setUserStoryResource(MonoBehaviour owner, List<string> resources, Action<bool> result, NetworkTemplate popup = null)
	{
		JsonData param = new JsonData();
		param["list"] = new JsonData();
		param["list"].SetJsonType(JsonType.Array);
		// Resource names are sent as plain strings in one array, and an empty list sends an empty
		// array.
		foreach (string resource in resources)
		{
			param["list"].Add(resource);
		}
		NetworkManager.Instance.Post(owner, "setUserStoryResource", param, popup, result);
	}

	/// <summary>
	/// アバターミッションの品（ショップの品を持っていればその服、なければ null）
	/// </summary>
	public void GetUserMission(MonoBehaviour owner, int shopId, int characterId, Action<CIUserClothing> result)
	{
		NetworkManager.Instance.UserTable<CIUserClothing>(owner, "u_clothing", (rows) =>
		{
			// The clothing row must have an id equal to shopId.
			result(rows == null ? null : rows.Find(a => a.id == shopId));
		});
	}

	/// <summary>
	/// 文中のヒロイン名（{last_name}・{first_name}）を登録した名前にする
	/// </summary>
	public string TextReplace(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		// A name that is not set becomes empty, so "{last_name} san" with no last name gives "
		// san". Both placeholders are replaced wherever they appear.
		return text.Replace("{last_name}", Utiles.getUserLastName() ?? string.Empty).Replace("{first_name}", Utiles.getUserFirstName() ?? string.Empty);
	}

	#endregion

	#region 引き継ぎ・シリアル・お知らせ

	/// <summary>
	/// 引き継ぎコードを発行する（失敗なら null）
	/// </summary>
	public void publishMigrationCode(MonoBehaviour owner, Action<string> result)
	{
		NetworkManager.Instance.Request(owner, "publishMigrationCode", null, null, (res) =>
		{
			result(NetworkManager.IsSuccess(res) ? (string)res["migration_code"] : null);
		});
	}

	/// <summary>
	/// 引き継ぎ元のユーザーIDとコードを確かめる。result_code 0 なら regist_key で confirmMigration できる
	/// </summary>
	public void registMigration(MonoBehaviour owner, string userId, string code, Action<CIRegistMigrationInfo> result, NetworkTemplate popup)
	{
		JsonData param = new JsonData();
		param["user_id"] = userId;
		// regist_key is sent empty at this stage, and the key returned in the record is what
		// confirmMigration needs.
		param["regist_key"] = string.Empty;
		param["migration_code"] = code;
		NetworkManager.Instance.Request(owner, "registMigration", param, popup, (res) =>
		{
			// Any non-null response becomes a record, so result_code decides success rather than
			// this callback.
			result(res == null ? null : NetworkManager.ToRecord<CIRegistMigrationInfo>(res));
		});
	}

	/// <summary>
	/// 引き継ぎを確定する。この端末はそのユーザーになる
	/// </summary>
	public void confirmMigration(MonoBehaviour owner, string userId, string registKey, Action<bool> result, NetworkTemplate popup)
	{
		JsonData param = new JsonData();
		param["user_id"] = userId;
		param["regist_key"] = registKey;
		NetworkManager.Instance.Request(owner, "confirmMigration", param, popup, (res) =>
		{
			bool success = NetworkManager.IsSuccess(res);
			if (success)
			{
				// On success the user id and key from the response are stored through Utiles, as
				// in userRegist.
				Utiles.setUserID((string)res["user_id"]);
				Utiles.setUUID((string)res["regist_key"]);
			}
			result(success);
		});
	}

	/// <summary>
	/// シリアルコードを登録する（通信できなければ null）
	/// </summary>
	public void registSerialCode(MonoBehaviour owner, string serialCode, Action<CIRegistSerialCode> result)
	{
		JsonData param = new JsonData();
		param["serial_code"] = serialCode;
		NetworkManager.Instance.Request(owner, "registSerialCode", param, null, (res) =>
		{
			// As in registMigration, only a null response gives null, and result_code reports
			// whether the code was accepted.
			result(res == null ? null : NetworkManager.ToRecord<CIRegistSerialCode>(res));
		});
	}

	/// <summary>
	/// 受け取ったログインボーナス（total_login_day 0 ならなし）。表示したのでフラグを下ろす
	/// </summary>
	public void getUserLoginBonus(MonoBehaviour owner, Action<CIUserLoginBonus> result, NetworkTemplate popup = null)
	{
		NetworkManager.Instance.Request(owner, "getUserLoginBonus", null, popup, (res) =>
		{
			if (!NetworkManager.IsSuccess(res))
			{
				result(null);
				return;
			}
			// The flag is lowered only on success, before the callback runs.
			Utiles.setLoginBonusFlag(0);
			result(NetworkManager.ToRecord<CIUserLoginBonus>(res));
		});
	}

	/// <summary>
	/// 新着（プレゼント・ログインボーナス）を取ってフラグに残す
	/// </summary>
	public void getUserNewInformations(MonoBehaviour owner, Action<bool> result)
	{
		NetworkManager.Instance.Request(owner, "getUserNewInformations", null, null, (res) =>
		{
			bool success = NetworkManager.IsSuccess(res);
			if (success)
			{
				SetNewFlags(res);
			}
			result(success);
		});
	}

	/// <summary>
	/// 応答の新着の数（と新しいリソース）をフラグに残す
	/// </summary>
	public static void SetNewFlags(JsonData res)
	{
		// For example, new_present_count 3 stores 3 and sets the present flag to 1, while 0 stores
		// 0 and clears it.
		int presents = (int)res["new_present_count"];
		Utiles.setNewPresentCount(presents);
		Utiles.setNewPresentFlag(presents > 0 ? 1 : 0);
		// The login bonus flag is only raised here; getUserLoginBonus lowers it.
		if ((int)res["login_bonus"] == 1)
		{
			Utiles.setLoginBonusFlag(1);
		}
		// サーバーのリソースが新しければ、マスタを取り直すまで新着リソースあり
		if (res.ContainsKey("revision") && (int)res["revision"] > int.Parse(Utiles.getResourceRevisionNo()))
		{
			// For example, a stored revision of 12 and a response revision of 13 set this flag and
			// DL_MDB_FLAG 0, while an equal or missing revision changes nothing.
			Utiles.setNewResourcesFlag(1);
			CHash.Add(chash_key.DL_MDB_FLAG, 0);
		}
	}

	/// <summary>
	/// ゲスト（招待）情報
	/// </summary>
	public void getGuestInfo(MonoBehaviour owner, Action<CIGuestInfo> result)
	{
		NetworkManager.Instance.Request(owner, "getGuestInfo", null, null, (res) =>
		{
			// A failed request gives null.
			result(NetworkManager.IsSuccess(res) ? NetworkManager.ToRecord<CIGuestInfo>(res) : null);
		});
	}

	#endregion
}
