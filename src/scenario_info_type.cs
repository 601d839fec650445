/// <summary>
/// m_scenario_info の type：1 と 2 は選択肢の左右
/// </summary>
public enum scenario_info_type
{
	NONE = 0,
	OPTION_LEFT = 1,
	OPTION_RIGHT = 2,
}
