/*
 * Parses scenario command lines of the form "@tag key=value ..." into string dictionaries and
 * keeps a registry of ICommand objects keyed by tag. CommandAnalytics removes the comment with
 * CutComment, checks for the leading "@" with IsCommand, then splits the rest into words. The
 * first word becomes the TAG_KEY entry, which callers pass to FindCommand to get the handler. They
 * read the other arguments through GetCommand, which falls back to a default for missing or empty
 * values.
 */
using System.Collections.Generic;

/// <summary>
/// シナリオコマンドの解析と管理
/// 「@タグ キー=値 キー=値 …」の行を辞書にし、タグで登録されたコマンドを引く
/// 「//」から後ろはコメント、「@」で始まらない行はメッセージ
/// </summary>
public class CommandController
{
	/// <summary>
	/// 解析結果でタグ名を持つキー
	/// </summary>
	public const string TAG_KEY = "tag";

	/// <summary>
	/// The full-width space is included so that lines typed with Japanese input split the same way
	/// as lines typed with ASCII spaces.
	/// </summary>
	private static readonly char[] SEPARATOR = new char[] { ' ', '\t', '　' };

	private Dictionary<string, ICommand> m_commands = new Dictionary<string, ICommand>();

	/// <summary>
	/// コマンドをタグで登録（同じタグは後から登録したもの）
	/// </summary>
	public void AddCommand( ICommand command )
	{
		m_commands[ command.Tag ] = command;
	}

	/// <summary>
	/// タグのコマンド、なければ null
	/// </summary>
	public ICommand FindCommand( string tag )
	{
		ICommand command;
		// The null check is needed because Dictionary throws on a null key. A dictionary from a
		// non-command line has no TAG_KEY entry, so looking up its tag gives null here.
		if ( tag != null && m_commands.TryGetValue( tag, out command ) )
		{
			return command;
		}
		return null;
	}

	/// <summary>
	/// キーの値、指定がないか空なら defaultValue
	/// </summary>
	public static string GetCommand( string key, Dictionary<string, string> command, string defaultValue )
	{
		string value;
		if ( command != null && command.TryGetValue( key, out value ) && !string.IsNullOrEmpty( value ) )
		{
			return value;
		}
		return defaultValue;
	}

	/// <summary>
	/// コメントを除く
	/// </summary>
	public static string CutComment( string line )
	{
		int index = line.IndexOf( "//" );
		return ( index == -1 ? line : line.Substring( 0, index ) ).Trim();
	}

	/// <summary>
	/// コマンド行か
	/// </summary>
	public static bool IsCommand( string line )
	{
		return line.Length > 0 && line[ 0 ] == '@';
	}

	/// <summary>
	/// 「@タグ キー=値 …」を解析する
	/// タグは TAG_KEY に入り、「=」のない語は値が空のキーになる
	/// 「@」で始まらない行は空の辞書
	/// </summary>
	public Dictionary<string, string> CommandAnalytics( string line )
	{
		var ret = new Dictionary<string, string>();
		line = CutComment( line );
		if ( !IsCommand( line ) )
		{
			return ret;
		}

		// Substring(1) drops the "@", and RemoveEmptyEntries collapses runs of separators. For
		// example, "@bg  name=a  wait" gives the words bg, name=a and wait, which become tag=bg,
		// name=a and wait="".
		string[] words = line.Substring( 1 ).Split( SEPARATOR, System.StringSplitOptions.RemoveEmptyEntries );
		for ( int i = 0; i < words.Length; i++ )
		{
			if ( i == 0 )
			{
				ret[ TAG_KEY ] = words[ i ];
				continue;
			}
			int index = words[ i ].IndexOf( '=' );
			if ( index == -1 )
			{
				ret[ words[ i ] ] = string.Empty;
			}
			else
			{
				// The word splits at its first "=", so "a=b=c" gives key "a" and value "b=c". A
				// key that appears again later on the same line overwrites the earlier value.
				ret[ words[ i ].Substring( 0, index ) ] = words[ i ].Substring( index + 1 );
			}
		}
		return ret;
	}
}
