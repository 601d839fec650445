namespace ConnectData
{
	/// <summary>
	/// API のレスポンスコード（CHash の API_CODE に保存される）
	/// </summary>
	public enum API_RESPONSE_CODE
	{
		SUCCESS = 0,
	}
}
