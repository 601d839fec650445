/// <summary>
/// ストア商品の種類（m_store の type）
/// </summary>
public enum m_STORE_TYPE
{
	STORE_TYPE_jewel = 1,
}
