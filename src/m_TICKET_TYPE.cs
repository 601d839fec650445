/// <summary>
/// チケットの種類：有償と、おまけ（無償）
/// </summary>
public enum m_TICKET_TYPE
{
	TICKET_TYPE_paid = 1,
	TICKET_TYPE_recommendation = 2,
}
