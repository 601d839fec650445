// Stand-in for Thread Ninja (CielaSpike): StartCoroutineAsync and the Ninja.JumpToUnity / JumpBack
// yields. The "background" parts run on the main thread too, as a coroutine that starts on the next
// frame, so they need no locks; the jumps only mark where the plug-in would change threads.
using System.Collections;
using UnityEngine;

namespace CielaSpike
{
	public static class Ninja
	{
		/// <summary>Yielded to go on on Unity's main thread.</summary>
		public static readonly object JumpToUnity = new object();
		/// <summary>Yielded to go back to the background thread.</summary>
		public static readonly object JumpBack = new object();
	}

	public static class ThreadNinjaMonoBehaviourExtensions
	{
		/// <summary>Runs the routine as a coroutine of the behaviour, starting after the caller goes on.</summary>
		public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
		{
			return behaviour.StartCoroutine(RunAsync(routine));
		}

		static IEnumerator RunAsync(IEnumerator routine)
		{
			// A worker thread would start the routine while the caller goes on.
			yield return null;
			while (routine.MoveNext())
			{
				object current = routine.Current;
				if (current == Ninja.JumpToUnity || current == Ninja.JumpBack) continue;
				yield return current;
			}
		}
	}
}
