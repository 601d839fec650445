/// <summary>
/// サーバーの URL（Utiles で選ばれた環境のホスト + API の入り口）
/// </summary>
public static class RestAPI
{
	/// <summary>
	/// API の URL（例: http://host/api/userRegist）
	/// </summary>
	public static string GetApiUrl(string api)
	{
		return Utiles.getHostUrl() + Utiles.GetApiTarget() + "/" + api;
	}

	/// <summary>
	/// シナリオのテキストを取る URL
	/// </summary>
	public static string GetScenarioUrl(string abPath)
	{
		return GetApiUrl("scenario/" + abPath);
	}
}
