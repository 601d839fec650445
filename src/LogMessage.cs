/*
 * Holds the speaker name and line texts of one story log row.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ストーリーログの1行（話者名と台詞）
/// </summary>
public class LogMessage : MonoBehaviour
{
	public Text Name;
	public Text Message;
}
