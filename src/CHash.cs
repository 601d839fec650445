/*
 * Keeps string values under string keys in the chash table of the system database, with typed
 * reads layered on top. Each access runs under the lock on SqlDBInstance.sync and builds its
 * command through Command, which creates the table the first time a given connection is seen.
 * Values are written as invariant-culture text and parsed back the same way, so a float stored as
 * 0.5 reads back as 0.5 in any locale.
 */
using System;
using System.Globalization;
using Microsoft.Data.Sqlite;

/// <summary>
/// 端末に残すキーと値（system.db の chash テーブル）
/// chash_key のキーはその名前を文字列キーとして使う
/// </summary>
public static class CHash
{
	/// <summary>
	/// The connection for which the table has already been created. A different SystemDB connection
	/// triggers the create again.
	/// </summary>
	private static SqliteConnection prepared;

	private static SqliteCommand Command(string sql, string key)
	{
		SqliteConnection db = SqlDBInstance.SystemDB;
		if (prepared != db)
		{
			using (SqliteCommand create = db.CreateCommand())
			{
				create.CommandText = "CREATE TABLE IF NOT EXISTS chash (key TEXT PRIMARY KEY, value TEXT)";
				create.ExecuteNonQuery();
			}
			prepared = db;
		}
		SqliteCommand cmd = db.CreateCommand();
		cmd.CommandText = sql;
		cmd.Parameters.AddWithValue("$key", key);
		return cmd;
	}

	private static string Read(string key)
	{
		lock (SqlDBInstance.sync)
		{
			using (SqliteCommand cmd = Command("SELECT value FROM chash WHERE key = $key", key))
			{
				object value = cmd.ExecuteScalar();
				// ExecuteScalar gives null when no row matches and DBNull when the row holds NULL,
				// and both read as absent.
				return (value == null || value is DBNull) ? null : (string)value;
			}
		}
	}

	public static void Add(string key, object value)
	{
		lock (SqlDBInstance.sync)
		{
			using (SqliteCommand cmd = Command("INSERT OR REPLACE INTO chash (key, value) VALUES ($key, $value)", key))
			{
				cmd.Parameters.AddWithValue("$value", value == null ? (object)DBNull.Value : Convert.ToString(value, CultureInfo.InvariantCulture));
				cmd.ExecuteNonQuery();
			}
		}
	}

	public static void Add(chash_key key, object value)
	{
		Add(key.ToString(), value);
	}

	/// <summary>
	/// 値を T にして返す。キーがないか T にできない値なら default(T)
	/// </summary>
	public static T Get<T>(string key)
	{
		string value = Read(key);
		if (value == null)
		{
			return default(T);
		}
		Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
		try
		{
			if (type.IsEnum)
			{
				return (T)Enum.Parse(type, value);
			}
			// A value that does not convert, such as "1.5" read as int, throws FormatException and
			// falls back to default(T) below.
			return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
		catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
		{
			return default(T);
		}
	}

	public static T Get<T>(chash_key key)
	{
		return Get<T>(key.ToString());
	}

	/// <summary>
	/// 数値として読む（小数は切り捨て、数値でなければ 0）
	/// </summary>
	public static int GetAsInt(string key)
	{
		double number;
		string value = Read(key);
		if (value != null && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			// The cast truncates toward zero: "2.9" gives 2 and "-2.9" gives -2.
			return (int)number;
		}
		return 0;
	}

	public static int GetAsInt(chash_key key)
	{
		return GetAsInt(key.ToString());
	}

	public static void Del(string key)
	{
		lock (SqlDBInstance.sync)
		{
			using (SqliteCommand cmd = Command("DELETE FROM chash WHERE key = $key", key))
			{
				cmd.ExecuteNonQuery();
			}
		}
	}

	public static void Del(chash_key key)
	{
		Del(key.ToString());
	}

	public static bool isExistKey(string key)
	{
		lock (SqlDBInstance.sync)
		{
			using (SqliteCommand cmd = Command("SELECT count(*) FROM chash WHERE key = $key", key))
			{
				return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
			}
		}
	}

	public static bool isExistKey(chash_key key)
	{
		return isExistKey(key.ToString());
	}
}
