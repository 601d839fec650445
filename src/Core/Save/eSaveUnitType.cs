namespace Core.Save
{
	/// <summary>
	/// 保存データの単位：ScenarioSaveData の Load/Save に渡す id
	/// </summary>
	public static class eSaveUnitType
	{
		/// <summary>
		/// 通常のストーリーの保存先（メインキャラクターのキー、id 0）
		/// </summary>
		public const int System = 0;
	}
}
