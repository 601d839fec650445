using UnityEngine;

/// <summary>
/// キャラクターの骨格（アニメーターの付いたオブジェクトにある）
/// </summary>
public class Skeleton : MonoBehaviour
{
}
