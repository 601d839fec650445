using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// コルーチン用の待ち関数
/// </summary>
public static class YieldFunction
{
	/// <summary>
	/// time 秒待ってから action を実行する（StartCoroutine に渡して使う）
	/// </summary>
	public static IEnumerator WaitYieldFunction(float time, Action action)
	{
		yield return new WaitForSeconds(time);
		if (action != null)
		{
			action();
		}
	}
}
