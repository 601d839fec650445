/// <summary>
/// ストアアプリの種類（m_store の platform と同じ値）
/// </summary>
public enum m_STORE_APP_TYPE
{
	STORE_APP_TYPE_ios = 1,
}
