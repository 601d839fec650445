/// <summary>
/// Party Track へ送るイベントとタグの定義。送信は PartytrackManager が行う
/// </summary>
public static class PartyTrackData
{
	/// <summary>
	/// イベント（値が Party Track のイベント ID）
	/// </summary>
	public enum eSendEvent
	{
		appli_start,
		tutorial_end,
		purchase,
	}

	/// <summary>
	/// イベントに付けるカスタムパラメーター名
	/// </summary>
	public enum eCustumTagName
	{
		user_id,
		character_id,
		product_id,
	}

	public static void SendEvent(eSendEvent eventId, eCustumTagName tag, string value)
	{
		PartytrackManager.SendEvent((int)eventId, tag.ToString(), value);
	}

	/// <summary>
	/// ストア商品 1 個分の支払いを送る（円）
	/// </summary>
	public static void SendPayment(CIMstStore store)
	{
		PartytrackManager.SendPayment(store.name, 1, store.price, PartytrackManager.ePaymentCode.JPY);
	}
}
