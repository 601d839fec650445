/// <summary>
/// m_config の key 列の値（名前がそのままキーになる）
/// </summary>
public enum CONFIG
{
	STORE_URL_APPLE,
	STORE_URL_GOOGLE,
	STORE_URL_RAKUTEN,
	GOOGLE_PACKAGE_NAME,
	REVIEW_SHOW_TIME,
}
