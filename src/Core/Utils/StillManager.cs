/*
 * Pauses and resumes still animations. Each call flips IsPause and sets the speed to 0 or 1 on
 * every Animator that is on the Still layer or sits under an object on it.
 */
using UnityEngine;
using Core.Base;

namespace Core.Utils
{
	/// <summary>
	/// スチルのアニメーションの再生・一時停止
	/// </summary>
	public class StillManager : MonoSingleton<StillManager>
	{
		public bool IsPause { get; private set; }

		/// <summary>
		/// 再生中なら一時停止、一時停止中なら再生する（スチルレイヤーにあるスチルのアニメーターすべて）
		/// </summary>
		public void ChangePlayState()
		{
			IsPause = !IsPause;
			foreach (Animator anim in Object.FindObjectsOfType<Animator>())
			{
				if (OnStillLayer(anim.transform))
				{
					anim.speed = IsPause ? 0f : 1f;
				}
			}
		}

		private static bool OnStillLayer(Transform t)
		{
			// The walk goes up through the parents, so an Animator counts if any ancestor is on
			// the Still layer. FindObjectsOfType skips inactive objects, so Animators that are
			// inactive when this is toggled keep their old speed.
			for (; t != null; t = t.parent)
			{
				if (t.gameObject.layer == (int)P3LayerDefine.Still)
				{
					return true;
				}
			}
			return false;
		}
	}
}
