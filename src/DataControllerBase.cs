/*
 * Reads SQLite tables into lists of plain objects and rewrites whole tables from CSV text. Select
 * builds "SELECT * FROM table", plus a WHERE clause if one is given, on the connection it
 * receives. It matches each result column to a public instance field of the same name and converts
 * each value with ToField. The per-table GetMaster readers reuse rows already held by DataStorage
 * when no condition is given. SaveTable splits the CSV with ParseCsv and infers each column's SQL
 * type with ColumnType. Then, in one transaction, it drops the table, recreates it and inserts
 * every row. All database work here holds the SqlDBInstance.sync lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// master.db のテーブルを読むクラス。行は列名と同じ名前のフィールドに入る
/// where は SQL の条件式（"type = 2" など）、null なら全行
/// </summary>
public class DataControllerBase
{
	/// <summary>
	/// マスタテーブルとそのレコード（DataStorage.Init はこの順に読み込む）
	/// </summary>
	public static readonly KeyValuePair<string, Type>[] MasterTables =
	{
		new KeyValuePair<string, Type>("m_character", typeof(CIMstCharacter)),
		new KeyValuePair<string, Type>("m_clothing", typeof(CIMstClothing)),
		new KeyValuePair<string, Type>("m_config", typeof(CIMstConfig)),
		new KeyValuePair<string, Type>("m_episode", typeof(CIMstEpisode)),
		new KeyValuePair<string, Type>("m_event", typeof(CIMstEvent)),
		new KeyValuePair<string, Type>("m_first_name", typeof(CIMstFirstName)),
		new KeyValuePair<string, Type>("m_furniture", typeof(CIMstFurniture)),
		new KeyValuePair<string, Type>("m_help", typeof(CIMstHelp)),
		new KeyValuePair<string, Type>("m_item", typeof(CIMstItem)),
		new KeyValuePair<string, Type>("m_last_name", typeof(CIMstLastName)),
		new KeyValuePair<string, Type>("m_pop_messages", typeof(CIMstPopMessages)),
		new KeyValuePair<string, Type>("m_resource", typeof(CIMstResource)),
		new KeyValuePair<string, Type>("m_scenario_info", typeof(CIMstScenarioInfo)),
		new KeyValuePair<string, Type>("m_shop", typeof(CIMstShop)),
		new KeyValuePair<string, Type>("m_still", typeof(CIMstStill)),
		new KeyValuePair<string, Type>("m_store", typeof(CIMstStore)),
		new KeyValuePair<string, Type>("m_talk", typeof(CIMstTalk)),
		new KeyValuePair<string, Type>("m_talk_detail", typeof(CIMstTalkDetail)),
		new KeyValuePair<string, Type>("m_voice", typeof(CIMstVoice)),
		new KeyValuePair<string, Type>("m_user_initial", typeof(MstUserInitial)),
	};

	#region マスタの読み込み

	/// <summary>
	/// Each table name here matches an entry in MasterTables. The where text is pasted into the SQL
	/// as written.
	/// </summary>
	public static List<CIMstCharacter> GetMasterCharacter(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstCharacter>("m_character", where); }
	public static List<CIMstClothing> GetMasterClothing(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstClothing>("m_clothing", where); }
	public static List<CIMstConfig> GetMasterConfig(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstConfig>("m_config", where); }
	public static List<CIMstEpisode> GetMasterEpisode(string where = null) { return GetMaster<CIMstEpisode>("m_episode", where); }
	public static List<CIMstEvent> GetMasterEvent(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstEvent>("m_event", where); }
	public static List<CIMstFirstName> GetMasterFirstName(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstFirstName>("m_first_name", where); }
	public static List<CIMstFurniture> GetMasterFurniture(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstFurniture>("m_furniture", where); }
	public static List<CIMstItem> GetMasterItem(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstItem>("m_item", where); }
	public static List<CIMstLastName> GetMasterLastName(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstLastName>("m_last_name", where); }
	public static List<CIMstPopMessages> GetMasterPopMessages(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstPopMessages>("m_pop_messages", where); }
	public static List<CIMstResource> GetMasterResource(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstResource>("m_resource", where); }
	public static List<CIMstScenarioInfo> GetMasterScenarioInfo(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstScenarioInfo>("m_scenario_info", where); }
	public static List<CIMstStill> GetMasterStill(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstStill>("m_still", where); }
	public static List<CIMstStore> GetMasterStore(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstStore>("m_store", where); }
	public static List<CIMstTalk> GetMasterTalk(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstTalk>("m_talk", where); }
	public static List<CIMstTalkDetail> GetMasterTalkDetail(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstTalkDetail>("m_talk_detail", where); }
	public static List<CIMstVoice> GetMasterVoice(MonoBehaviour owner = null, string where = null) { return GetMaster<CIMstVoice>("m_voice", where); }

	/// <summary>
	/// 条件なしなら DataStorage に読み込み済みの行を、なければ master.db を読む
	/// 返すリストは呼び出し側で変えてよい
	/// </summary>
	private static List<T> GetMaster<T>(string table, string where)
	{
		// A where condition always queries the database; the DataStorage cache is consulted only
		// for full-table reads.
		if (where == null)
		{
			// The as-cast gives null both when nothing is cached and when the cached object is not
			// a List<T>. Both cases fall through to a database query.
			List<T> loaded = DataStorage.Loaded(table) as List<T>;
			if (loaded != null)
			{
				// The list itself is copied. When T is a class, the rows in the copy are the same
				// objects as the cached rows.
				return new List<T>(loaded);
			}
		}
		return (List<T>)Select(typeof(T), SqlDBInstance.MasterDB, table, where);
	}

	#endregion

	#region テーブルの読み書き

	/// <summary>
	/// テーブルを読んで type のリスト（List&lt;type&gt;）にする。テーブルがなければ空のリスト
	/// where の中の $名前 は args で渡す
	/// </summary>
	public static IList Select(Type type, SqliteConnection db, string table, string where, params SqliteParameter[] args)
	{
		// List<type> is built by reflection because type is only known at run time. GetMaster
		// casts the result back to List<T>.
		IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
		lock (SqlDBInstance.sync)
		{
			// A missing table reads as having no rows instead of raising an error.
			if (!TableExists(db, table))
			{
				return list;
			}
			using (SqliteCommand cmd = db.CreateCommand())
			{
				// The table name goes through Quote. Values in the condition should be passed
				// through args: for example, where "id = $id" with a SqliteParameter named "$id".
				cmd.CommandText = "SELECT * FROM " + Quote(table) + (string.IsNullOrEmpty(where) ? string.Empty : " WHERE " + where);
				cmd.Parameters.AddRange(args);
				using (SqliteDataReader reader = cmd.ExecuteReader())
				{
					FieldInfo[] fields = new FieldInfo[reader.FieldCount];
					for (int i = 0; i < fields.Length; i++)
					{
						// A column with no public field of the same name gives null and is skipped
						// for every row, and a field with no column keeps its default value. The
						// name match is case-sensitive because GetField is called without
						// IgnoreCase.
						fields[i] = type.GetField(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance);
					}
					while (reader.Read())
					{
						object row = Activator.CreateInstance(type);
						for (int i = 0; i < fields.Length; i++)
						{
							// A NULL cell leaves the field at its default value.
							if (fields[i] != null && !reader.IsDBNull(i))
							{
								fields[i].SetValue(row, ToField(reader.GetValue(i), fields[i].FieldType));
							}
						}
						list.Add(row);
					}
				}
			}
		}
		return list;
	}

	private static object ToField(object value, Type type)
	{
		if (type == typeof(bool))
		{
			string text = value as string;
			bool flag;
			if (text != null && bool.TryParse(text, out flag))
			{
				return flag;
			}
			return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
		}
		if (type.IsEnum)
		{
			// Enums go through Int64, so both INTEGER values and numeric text convert. For
			// example, 3 becomes the member whose value is 3.
			return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
		}
		// Other types use ChangeType, for example a SQLite integer into an int field. A value that
		// cannot convert throws, and the whole Select fails.
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	private static bool TableExists(SqliteConnection db, string table)
	{
		using (SqliteCommand cmd = db.CreateCommand())
		{
			// The table name is bound as a parameter here rather than pasted into the SQL text.
			cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = $name";
			cmd.Parameters.AddWithValue("$name", table);
			return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
		}
	}

	private static string Quote(string name)
	{
		// The name is wrapped in double quotes and any inner quote is doubled, so my"t becomes
		// "my""t".
		return "\"" + name.Replace("\"", "\"\"") + "\"";
	}

	/// <summary>
	/// master.db のテーブルを CSV（1行目が列名）の行で置き換える
	/// </summary>
	public static void SaveMasterTable(string table, string csv)
	{
		SaveTable(SqlDBInstance.MasterDB, table, csv);
		// DataStorage's cached rows for the table are dropped so that the next full-table
		// GetMaster reads the new data.
		DataStorage.Forget(table);
	}

	/// <summary>
	/// user.db のテーブルを CSV（1行目が列名）の行で置き換える
	/// </summary>
	public static void SaveUserTable(string table, string csv)
	{
		SaveTable(SqlDBInstance.UserDB, table, csv);
	}

	/// <summary>
	/// 列の型は値から決める：すべて整数なら INTEGER、すべて数値なら REAL、ほかは TEXT
	/// 数値の列の空欄は NULL、TEXT の列の空欄は空文字
	/// </summary>
	private static void SaveTable(SqliteConnection db, string table, string csv)
	{
		List<string[]> rows = ParseCsv(csv);
		if (rows.Count == 0)
		{
			// A CSV with only a header line is accepted and produces an empty table. Only text
			// with no non-blank lines is rejected.
			throw new ArgumentException("CSV に列名の行がありません: " + table);
		}
		string[] columns = rows[0];
		string[] types = new string[columns.Length];
		for (int c = 0; c < columns.Length; c++)
		{
			// Column types are worked out before the lock is taken, so the lock covers only the
			// database work.
			types[c] = ColumnType(rows, c);
		}

		lock (SqlDBInstance.sync)
		{
			using (SqliteTransaction transaction = db.BeginTransaction())
			{
				StringBuilder create = new StringBuilder("CREATE TABLE " + Quote(table) + " (");
				StringBuilder insert = new StringBuilder("INSERT INTO " + Quote(table) + " VALUES (");
				for (int c = 0; c < columns.Length; c++)
				{
					create.Append(c == 0 ? string.Empty : ", ").Append(Quote(columns[c])).Append(' ').Append(types[c]);
					// The placeholders are numbered by position, $p0 to $pN, so values are bound
					// in the order of the header columns.
					insert.Append(c == 0 ? "$p0" : ", $p" + c);
				}
				// The drop and the create run inside the transaction. If anything fails before
				// Commit, disposing the transaction rolls it back and the old table stays.
				Execute(db, "DROP TABLE IF EXISTS " + Quote(table));
				Execute(db, create.Append(')').ToString());

				using (SqliteCommand cmd = db.CreateCommand())
				{
					cmd.CommandText = insert.Append(')').ToString();
					for (int r = 1; r < rows.Count; r++)
					{
						// One command is reused for every row, with its parameters cleared and
						// bound again each time.
						cmd.Parameters.Clear();
						for (int c = 0; c < columns.Length; c++)
						{
							// Short rows are padded with empty strings, and cells beyond the
							// header are ignored. For example, with header a,b,c and row "1,2",
							// column c gets "". That is stored as NULL in a numeric column and as
							// an empty string in a TEXT column.
							string value = c < rows[r].Length ? rows[r][c] : string.Empty;
							cmd.Parameters.AddWithValue("$p" + c, ToColumn(value, types[c]));
						}
						cmd.ExecuteNonQuery();
					}
				}
				transaction.Commit();
			}
		}
	}

	private static void Execute(SqliteConnection db, string sql)
	{
		using (SqliteCommand cmd = db.CreateCommand())
		{
			cmd.CommandText = sql;
			cmd.ExecuteNonQuery();
		}
	}

	private static string ColumnType(List<string[]> rows, int c)
	{
		// The column starts as INTEGER and empty cells are skipped, so an all-empty column stays
		// INTEGER and stores only NULLs.
		string type = "INTEGER";
		for (int r = 1; r < rows.Count; r++)
		{
			string value = c < rows[r].Length ? rows[r][c] : string.Empty;
			long integer;
			double real;
			if (value.Length == 0)
			{
				continue;
			}
			// 先頭が 0 の数字列（"0123"）はコードとして文字のまま残す
			if (value.Length > 1 && value[0] == '0' && value[1] != '.')
			{
				// A single "0" and values like "0.5" pass through to the number checks below.
				return "TEXT";
			}
			// "12" and "-7" keep the column INTEGER. A digit string too large for long fails here
			// and can still make the column REAL through the check below.
			if (long.TryParse(value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
			{
				continue;
			}
			if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
			{
				return "TEXT";
			}
			// A REAL value does not end the scan, so a later non-number still turns the column to
			// TEXT. For example, "1", "2.5", "x" gives TEXT.
			type = "REAL";
		}
		return type;
	}

	private static object ToColumn(string value, string type)
	{
		if (type == "TEXT")
		{
			return value;
		}
		if (value.Length == 0)
		{
			return DBNull.Value;
		}
		if (type == "INTEGER")
		{
			// This parse uses the same styles as the ColumnType check that chose INTEGER, so every
			// non-empty cell in such a column parses.
			return long.Parse(value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
		}
		return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// CSV を行と欄に分ける。"..." の中のカンマ・改行はそのまま、"" は " になる。空行は飛ばす
	/// </summary>
	public static List<string[]> ParseCsv(string csv)
	{
		List<string[]> rows = new List<string[]>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool blank = true;
		// The loop runs one step past the end and feeds in a '\n', so the last line is flushed
		// even when the text has no final newline.
		for (int i = 0; i <= csv.Length; i++)
		{
			char ch = i < csv.Length ? csv[i] : '\n';
			if (quoted)
			{
				// Inside quotes, "" adds one quote and a single quote closes the quoted part. Text
				// after the closing quote joins the same field, so "a""b" gives a"b.
				if (ch == '"' && i + 1 < csv.Length && csv[i + 1] == '"')
				{
					field.Append('"');
					i++;
				}
				else if (ch == '"')
				{
					quoted = false;
				}
				else
				{
					field.Append(ch);
				}
				continue;
			}
			switch (ch)
			{
				case '"':
					// A quote anywhere outside quotes starts a quoted part, not only at the start
					// of a field. For example, ab"c,d" gives the single field abc,d.
					quoted = true;
					blank = false;
					break;
				case ',':
					row.Add(field.ToString());
					field.Length = 0;
					blank = false;
					break;
				// A '\r' is dropped outside quotes so that CRLF line ends work; inside quotes it
				// is kept as part of the field.
				case '\r':
					break;
				case '\n':
					// A line made only of commas, or only of "", is not blank and gives a row of
					// empty fields. Only lines with no characters at all, apart from '\r', are
					// skipped.
					if (!blank || field.Length > 0)
					{
						row.Add(field.ToString());
						rows.Add(row.ToArray());
					}
					row.Clear();
					field.Length = 0;
					blank = true;
					break;
				default:
					field.Append(ch);
					blank = false;
					break;
			}
		}
		return rows;
	}

	#endregion
}
