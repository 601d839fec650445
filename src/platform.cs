/// <summary>
/// 配信プラットフォーム（m_pop_messages / m_store の platform 列の値）
/// </summary>
public enum platform
{
	APPLE = 1,
	GOOGLE = 2,
	RAKUTEN = 3,
	UNITY = 4,
}
