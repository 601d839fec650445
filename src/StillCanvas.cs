using UnityEngine;

/// <summary>
/// スチルを映すキャンバス
/// </summary>
public class StillCanvas : MonoBehaviour
{
	/// <summary>
	/// スチルを表示する
	/// </summary>
	public void SetStill(GameObject still)
	{
		still.SetActive(true);
	}
}
