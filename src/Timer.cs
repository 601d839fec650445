/// <summary>
/// 経過時間を数えるタイマー。Update で時間を進め、IsEnd で設定時間に達したかを見る
/// </summary>
public class Timer
{
	private float m_Limit;
	private float m_Time;

	/// <summary>一時停止中（Update しても進まない）</summary>
	public bool IsPause { get; private set; }

	public Timer(float limit)
	{
		m_Limit = limit;
	}

	/// <summary>
	/// 時間を進める（一時停止中は進まない）
	/// </summary>
	public void Update(float deltaTime)
	{
		if (!IsPause)
		{
			m_Time += deltaTime;
		}
	}

	/// <summary>
	/// 設定時間に達したか
	/// </summary>
	public bool IsEnd()
	{
		return m_Time >= m_Limit;
	}

	/// <summary>
	/// 経過時間を 0 に戻す
	/// </summary>
	public void Reset()
	{
		m_Time = 0f;
	}

	public void TimerPause()
	{
		IsPause = true;
	}

	public void TimerResume()
	{
		IsPause = false;
	}
}
