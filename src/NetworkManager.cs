/*
 * Posts JSON requests to the API as coroutines, reports progress and errors to a NetworkTemplate,
 * and passes the parsed response to a callback. Any "user" object in a response is stored table by
 * table in user.db as CSV through SaveUserData. The read helpers answer from that copy and fetch
 * getUserData only when the stored profile does not belong to the current user. The JSON and CSV
 * helpers map JsonData to records by public instance field name through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using ConnectData;
using Core.Base;
using LitJson;
using UnityEngine;

/// <summary>
/// サーバーとの通信。C* の API クラスはここから API を呼ぶ（本文も応答も JSON）
/// 応答の "user" はそのユーザーのテーブル一式で、user.db に書いておく。取得系の API はそこから答える
/// </summary>
public class NetworkManager : MonoSingleton<NetworkManager>
{
	public static NetworkManager Instance { get { return instance; } }

	/// <summary>
	/// user.db のテーブルとそのレコード
	/// </summary>
	private static readonly Dictionary<string, Type> UserTables = new Dictionary<string, Type>
	{
		{ "u_profile", typeof(CIUserProfile) },
		{ "u_character", typeof(CIUserCharacter) },
		{ "u_item", typeof(CIUserItem) },
		{ "u_talk_point", typeof(CIUserTalkPoint) },
		{ "u_album", typeof(CIUserAlbum) },
		{ "u_present", typeof(CIUserPresent) },
		{ "u_clothing", typeof(CIUserClothing) },
		{ "u_option", typeof(CIUserOption) },
	};

	#region 通信

	/// <summary>
	/// API を呼ぶ。応答（result_code ほか）を result に渡す。届かなければ null
	/// user_id と regist_key は端末に残したもの（param にあればそちら）
	/// </summary>
	public void Request(MonoBehaviour owner, string api, JsonData param, NetworkTemplate popup, Action<JsonData> result)
	{
		(owner != null ? owner : this).StartCoroutine(Send(api, param, popup ?? new UINetworkPopup(), result));
	}

	/// <summary>
	/// Coroutine behind Request. It fills the body, posts it, reports progress each frame, then
	/// validates the reply before calling result.
	/// </summary>
	private IEnumerator Send(string api, JsonData param, NetworkTemplate popup, Action<JsonData> result)
	{
		// A caller's param object is changed in place. Existing user_id and regist_key values are
		// kept, while device_id, app_version and platform are always overwritten.
		JsonData body = param ?? new JsonData();
		// Forces object type so a fresh JsonData accepts the key checks and assignments below.
		body.SetJsonType(JsonType.Object);
		if (!body.ContainsKey("user_id"))
		{
			body["user_id"] = Utiles.getUserID() ?? string.Empty;
		}
		if (!body.ContainsKey("regist_key"))
		{
			body["regist_key"] = Utiles.getUUID() ?? string.Empty;
		}
		body["device_id"] = SystemInfo.deviceUniqueIdentifier;
		body["app_version"] = Utiles.getAppVer();
		body["platform"] = (int)Utiles.getPlatformType();

		popup.OnNetworkConnectionStart();
		Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };
		WWW www = new WWW(RestAPI.GetApiUrl(api), Encoding.UTF8.GetBytes(body.ToJson()), headers);
		// Polls once per frame so the popup receives progress until the request completes.
		while (!www.isDone)
		{
			popup.ChangeProgress(www.progress);
			yield return null;
		}
		// Progress is set to 1 before ending, since the last polled value may be lower.
		popup.ChangeProgress(1f);
		popup.OnNetworkConnectionEnd();

		JsonData res = null;
		// A transport error or unparsable text leaves res null, which is handled the same as a
		// reply without result_code.
		if (string.IsNullOrEmpty(www.error))
		{
			try
			{
				res = JsonMapper.ToObject(www.text);
			}
			catch (JsonException)
			{
				res = null;
			}
		}
		// Invalid replies call result with null, so every caller of Request must accept null.
		if (res == null || !res.IsObject || !res.ContainsKey("result_code"))
		{
			Debug.LogError("API " + api + " : " + (www.error ?? "不正な応答"));
			popup.OnNetworkError(CommonText.NETWORK_ERROR_RETRY_TEXT);
			if (result != null)
			{
				result(null);
			}
			yield break;
		}

		int code = (int)res["result_code"];
		Utiles.setAPIResponseCode((API_RESPONSE_CODE)code);
		// User tables are saved before the code is checked, so a non-success reply that carries
		// user data still updates user.db.
		if (res.ContainsKey("user"))
		{
			SaveUserData(res["user"]);
		}
		// A non-success code is shown in the popup, but result still receives the full response.
		if (code != (int)API_RESPONSE_CODE.SUCCESS)
		{
			Debug.Log("API " + api + " result_code : " + code);
			popup.OnNetworkError("エラーが発生しました。（" + code + "）");
		}
		if (result != null)
		{
			result(res);
		}
	}

	/// <summary>
	/// API を呼び、成功（result_code 0）したかだけを result に渡す
	/// </summary>
	public void Post(MonoBehaviour owner, string api, JsonData param, NetworkTemplate popup, Action<bool> result)
	{
		// A null response and any non-zero result_code both become false.
		Request(owner, api, param, popup, (res) =>
		{
			if (result != null)
			{
				result(IsSuccess(res));
			}
		});
	}

	/// <summary>
	/// 応答が成功（result_code 0）か
	/// </summary>
	public static bool IsSuccess(JsonData res)
	{
		// The null check must come first. Responses from Send are either null or objects
		// containing result_code.
		return res != null && (int)res["result_code"] == (int)API_RESPONSE_CODE.SUCCESS;
	}

	/// <summary>
	/// シナリオのテキストを取る。取れなければ空の文字列
	/// </summary>
	public void GetScenario(Action<string> result, string url)
	{
		// Runs on this manager rather than a caller. result is always called, with the text or an
		// empty string on error.
		StartCoroutine(FetchText(url, result));
	}

	private IEnumerator FetchText(string url, Action<string> result)
	{
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("GetScenario " + url + " : " + www.error);
			result(string.Empty);
			yield break;
		}
		result(www.text);
	}

	#endregion

	#region ユーザーデータ（user.db）

	/// <summary>
	/// サーバーから来たユーザーのテーブルを user.db に書く
	/// </summary>
	public static void SaveUserData(JsonData user)
	{
		// Every key of the user object is treated as a table name and saved as CSV.
		foreach (string table in user.Keys)
		{
			Type record;
			// TryGetValue leaves record null for tables not listed in UserTables. ToCsv needs the
			// type only for an empty array.
			UserTables.TryGetValue(table, out record);
			DataControllerBase.SaveUserTable(table, ToCsv(user[table], record));
		}
		// The profile is reread after saving, so the stored user name follows the newest u_profile
		// when last_name is set.
		List<CIUserProfile> profile = ReadUserTable<CIUserProfile>("u_profile");
		if (profile.Count > 0 && !string.IsNullOrEmpty(profile[0].last_name))
		{
			Utiles.setUserName(profile[0].first_name, profile[0].last_name);
		}
	}

	/// <summary>
	/// user.db のテーブルを読む（なければ空）
	/// </summary>
	public static List<T> ReadUserTable<T>(string table)
	{
		return (List<T>)DataControllerBase.Select(typeof(T), SqlDBInstance.UserDB, table, null);
	}

	/// <summary>
	/// 登録済みで、今のユーザーのデータが user.db にあるか
	/// </summary>
	public static bool HasUserData()
	{
		// Both an empty user id and a profile row belonging to another user count as no local
		// data.
		string userId = Utiles.getUserID();
		if (string.IsNullOrEmpty(userId))
		{
			return false;
		}
		List<CIUserProfile> profile = ReadUserTable<CIUserProfile>("u_profile");
		return profile.Count > 0 && profile[0].user_id == userId;
	}

	/// <summary>
	/// ユーザーのテーブルを渡す。user.db になければサーバーから取る（取れなければ null）
	/// 未登録なら空のリスト
	/// </summary>
	public void UserTable<T>(MonoBehaviour owner, string table, Action<List<T>> result)
	{
		// An unregistered user gets an empty list and local data is read directly. Otherwise
		// getUserData is requested without any popup.
		if (string.IsNullOrEmpty(Utiles.getUserID()))
		{
			result(new List<T>());
			return;
		}
		if (HasUserData())
		{
			result(ReadUserTable<T>(table));
			return;
		}
		// Send saves the reply's user object before this callback runs, so the read below sees the
		// fresh tables. Failure passes null.
		Request(owner, "getUserData", null, new NetworkTemplate.NonBasePopUp(), (res) =>
		{
			result(IsSuccess(res) ? ReadUserTable<T>(table) : null);
		});
	}

	#endregion

	#region JSON と CSV

	/// <summary>
	/// JSON の行（オブジェクト）をレコードにする。名前の同じフィールドに入れる
	/// </summary>
	public static T ToRecord<T>(JsonData row) where T : new()
	{
		// A null or non-object row yields a default-constructed record, not null.
		T record = new T();
		if (row == null || !row.IsObject)
		{
			return record;
		}
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (!row.ContainsKey(field.Name) || row[field.Name] == null)
			{
				continue;
			}
			JsonData value = row[field.Name];
			// Picks the raw value by JSON type. Arrays, objects and other types give null and
			// leave the field untouched.
			object raw = value.IsString ? (string)value : value.IsBoolean ? (bool)value : value.IsDouble ? (double)value
				: value.IsLong ? (long)value : value.IsInt ? (object)(int)value : null;
			if (raw == null)
			{
				continue;
			}
			// String fields accept any scalar, and enums go through Int64 to the member number.
			// Other fields use ChangeType, so 3 in a float field becomes 3f; a value that cannot
			// convert throws.
			if (field.FieldType == typeof(string))
			{
				field.SetValue(record, Convert.ToString(raw, CultureInfo.InvariantCulture));
			}
			else if (field.FieldType.IsEnum)
			{
				field.SetValue(record, Enum.ToObject(field.FieldType, Convert.ToInt64(raw, CultureInfo.InvariantCulture)));
			}
			else
			{
				field.SetValue(record, Convert.ChangeType(raw, field.FieldType, CultureInfo.InvariantCulture));
			}
		}
		return record;
	}

	/// <summary>
	/// レコードを JSON のオブジェクトにする（送る本文に入れる）
	/// </summary>
	public static JsonData FromRecord(object record)
	{
		JsonData row = new JsonData();
		row.SetJsonType(JsonType.Object);
		foreach (FieldInfo field in record.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object value = field.GetValue(record);
			// Bool, string, float and double map directly, and other non-null values go through
			// ToInt64, so ints and enums become numbers. Null fields are omitted, and a
			// non-convertible field throws.
			if (value is bool)
			{
				row[field.Name] = (bool)value;
			}
			else if (value is string)
			{
				row[field.Name] = (string)value;
			}
			else if (value is float || value is double)
			{
				row[field.Name] = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			else if (value != null)
			{
				row[field.Name] = Convert.ToInt64(value, CultureInfo.InvariantCulture);
			}
		}
		return row;
	}

	/// <summary>
	/// JSON の配列をレコードのリストにする
	/// </summary>
	public static List<T> ToRecords<T>(JsonData rows) where T : new()
	{
		// Null or non-array input yields an empty list.
		List<T> list = new List<T>();
		if (rows != null && rows.IsArray)
		{
			for (int i = 0; i < rows.Count; i++)
			{
				list.Add(ToRecord<T>(rows[i]));
			}
		}
		return list;
	}

	/// <summary>
	/// JSON の行の配列を CSV（1行目が列名）にする。行がなければ列名は record のフィールド名
	/// </summary>
	public static string ToCsv(JsonData rows, Type record)
	{
		// Columns are the union of keys over all rows in first-seen order. A row lacking a column
		// writes an empty field.
		List<string> columns = new List<string>();
		for (int i = 0; i < rows.Count; i++)
		{
			foreach (string key in rows[i].Keys)
			{
				if (!columns.Contains(key))
				{
					columns.Add(key);
				}
			}
		}
		// Only an empty array reaches this. The record type then supplies the header; without a
		// type, the header line is empty.
		if (columns.Count == 0 && record != null)
		{
			foreach (FieldInfo field in record.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				columns.Add(field.Name);
			}
		}
		// For [{"a":1,"b":"x,y"}], the result is a,b then a newline, then 1,"x,y" and a newline.
		StringBuilder csv = new StringBuilder(string.Join(",", columns.ToArray())).Append('\n');
		for (int i = 0; i < rows.Count; i++)
		{
			for (int c = 0; c < columns.Count; c++)
			{
				JsonData value = rows[i].ContainsKey(columns[c]) ? rows[i][columns[c]] : null;
				csv.Append(c == 0 ? string.Empty : ",").Append(CsvField(value));
			}
			csv.Append('\n');
		}
		return csv.ToString();
	}

	/// <summary>
	/// Booleans become 1 or 0, doubles use round-trip format, and other values, including nested
	/// objects and arrays, are written as their JSON text.
	/// </summary>
	private static string CsvField(JsonData value)
	{
		string text;
		if (value == null)
		{
			text = string.Empty;
		}
		else if (value.IsString)
		{
			text = (string)value;
		}
		else if (value.IsBoolean)
		{
			text = (bool)value ? "1" : "0";
		}
		else if (value.IsDouble)
		{
			text = ((double)value).ToString("R", CultureInfo.InvariantCulture);
		}
		else
		{
			text = value.ToJson();
		}
		// Fields containing a comma, quote or line break are wrapped in quotes with inner quotes
		// doubled, so a"b becomes "a""b".
		if (text.IndexOfAny(new char[] { ',', '"', '\n', '\r' }) >= 0)
		{
			text = "\"" + text.Replace("\"", "\"\"") + "\"";
		}
		return text;
	}

	#endregion
}
