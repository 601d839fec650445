/// <summary>
/// 状態の保持
/// </summary>
public class State<T>
{
	/// <summary>
	/// Starts as default(T), which for eSceneState is Wait.
	/// </summary>
	private T m_NowState;

	/// <summary>今の状態</summary>
	public T NowState
	{
		get { return m_NowState; }
	}

	public void SetState(T state)
	{
		m_NowState = state;
	}
}
