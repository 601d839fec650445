/// <summary>
/// 本体に入っている BGM の ID（SoundManager.bgmPlay に渡す）
/// </summary>
public enum BGMID
{
	MENU,
}
