using UnityEngine;
using Core.Base;

/// <summary>
/// タック（し、印）用のコンポーネント
/// </summary>
public class TackComp : MonoBehaviour
{
}
