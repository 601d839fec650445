using UnityEngine;

/// <summary>
/// InfiniteScroll と同じオブジェクトに付けて、項目の中身を作る
/// </summary>
public interface IInfiniteScrollSetup
{
	/// <summary>
	/// 全項目を作り終えた時
	/// </summary>
	void OnPostSetupItems();

	/// <summary>
	/// 項目 obj が itemCount 番目の位置に来た時（作った時と、端から反対の端へ回した時）
	/// </summary>
	void OnUpdateItem(int itemCount, GameObject obj);
}
