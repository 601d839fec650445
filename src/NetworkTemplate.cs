/// <summary>
/// 通信中の表示を受け持つ土台。C* の API クラスは通信の開始・終了・進捗・失敗をここへ知らせる
/// </summary>
public class NetworkTemplate
{
	/// <summary>
	/// 通信開始
	/// </summary>
	public virtual void OnNetworkConnectionStart()
	{
	}

	/// <summary>
	/// 通信終了
	/// </summary>
	public virtual void OnNetworkConnectionEnd()
	{
	}

	/// <summary>
	/// 進捗 (0.0f~1.0f)
	/// </summary>
	public virtual void ChangeProgress(float percent)
	{
	}

	/// <summary>
	/// 通信失敗。呼び出し元のコールバックは失敗の値で呼ばれる
	/// </summary>
	public virtual void OnNetworkError(string message)
	{
	}

	/// <summary>
	/// 何も表示しない。呼び出し元が自分で表示と失敗を扱うときに渡す
	/// </summary>
	public class NonBasePopUp : NetworkTemplate
	{
	}
}
