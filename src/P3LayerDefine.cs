/// <summary>
/// オブジェクトのレイヤー番号（スチルは専用レイヤーに置く）
/// </summary>
public enum P3LayerDefine
{
	Still = 8,
}
