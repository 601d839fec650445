/// <summary>
/// プレゼントで送るオブジェクトの種別（サーバーの present の type と同じ値）
/// </summary>
public enum OBJECT_TYPE
{
	NONE = 0,
	CLOTHING = 1,
	FURNITURE = 2,
	VOICE = 3,
	EPISODE = 4,
	STILL = 5,
	ITEM = 6,
	STAR = 7,
	JEWEL_PAID = 8,
	JEWEL_FREE = 9,
	TICKET_PAID = 10,
	TICKET_FREE = 11,
	EXCHANGE_LOG = 12,
}
