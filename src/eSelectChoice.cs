/// <summary>
/// ScenarioSaveData.SelectType：選んだ選択肢（scenario_info_type の OPTION_LEFT / OPTION_RIGHT）、まだなら Auto
/// </summary>
public enum eSelectChoice
{
	Auto = (int)scenario_info_type.NONE,
}
