using System.Collections.Generic;

/// <summary>
/// シナリオコマンド
/// 台本の「@タグ キー=値 …」の行で Tag が一致したものが実行される
/// </summary>
public interface ICommand
{
	/// <summary>
	/// 台本で使うタグ名
	/// </summary>
	string Tag { get; }

	/// <summary>
	/// 実行（command は CommandController.CommandAnalytics の結果）
	/// </summary>
	void Command( Dictionary<string, string> command );

	/// <summary>
	/// false の間はシナリオが次の行へ進まない
	/// </summary>
	bool IsEnd { get; }
}
