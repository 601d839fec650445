/*
 * Keeps three SQLite connections in static fields, each opened on first use from a path under
 * StartCore.main.dataPath. A connection is reopened when that path changes. Opening and closing
 * take the shared sync lock. Finalize closes all three and clears the pools.
 */
using Core;
using Microsoft.Data.Sqlite;

/// <summary>
/// 端末の SQLite データベース（StartCore.main.dataPath 以下の master.db / user.db / system.db）
/// 接続は開いたまま使い回し、保存先が変わったら開き直す
/// </summary>
public static class SqlDBInstance
{
	/// <summary>
	/// 接続を使う間に取るロック（別スレッドからの読み込みもある）
	/// </summary>
	public static readonly object sync = new object();

	private static SqliteConnection master;
	private static SqliteConnection user;
	private static SqliteConnection system;

	/// <summary>
	/// マスタ（CCommon がダウンロードしたマスタテーブル）
	/// </summary>
	public static SqliteConnection MasterDB { get { return Open(ref master, "master.db"); } }

	/// <summary>
	/// ユーザーデータ
	/// </summary>
	public static SqliteConnection UserDB { get { return Open(ref user, "user.db"); } }

	/// <summary>
	/// システム（CHash のキーと値）
	/// </summary>
	public static SqliteConnection SystemDB { get { return Open(ref system, "system.db"); } }

	private static SqliteConnection Open(ref SqliteConnection conn, string file)
	{
		lock (sync)
		{
			string path = StartCore.main.dataPath + file;
			// If the data path has changed since opening, the old connection is closed and a new
			// one is opened at the new path.
			if (conn != null && conn.DataSource != path)
			{
				Close(ref conn);
			}
			if (conn == null)
			{
				// プールしないので、閉じればファイルハンドルも放される（閉じた後にファイルを消せる）
				SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
				builder.DataSource = path;
				builder.Pooling = false;
				conn = new SqliteConnection(builder.ToString());
				conn.Open();
			}
			return conn;
		}
	}

	private static void Close(ref SqliteConnection conn)
	{
		lock (sync)
		{
			if (conn != null)
			{
				conn.Dispose();
				// Setting the field to null makes the next property access open a fresh
				// connection.
				conn = null;
			}
		}
	}

	public static void closeMasterDB()
	{
		Close(ref master);
	}

	public static void closeUserDB()
	{
		Close(ref user);
	}

	public static void closeAllDB()
	{
		Close(ref master);
		Close(ref user);
		Close(ref system);
	}

	/// <summary>
	/// すべての接続を閉じてファイルを放す（この後 .db ファイルを消してよい）
	/// </summary>
	public static void Finalize()
	{
		closeAllDB();
		// After all three are closed, any pooled connections are also cleared.
		SqliteConnection.ClearAllPools();
	}
}
