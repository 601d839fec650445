/// <summary>
/// 効果音の ID（SoundManager.sePlay に渡す）
/// </summary>
public enum SEID
{
	BUTTON_OK,
	BUTTON_CANCEL,
	BUTTON_CURSOR,
	touch_move,
}
