// Stand-in for the scenes' and prefabs' contents: the one place that says what a prefab holds (its
// root component, and the length of a serialized array where a job indexes it), and the sprite names
// of the sliced sheets that the atlas tables list.
using UnityEngine;

namespace Player
{
	public static class PrefabTable
	{
		public static void Register()
		{
			Engine.Prefabs.Clear();
			Engine.PrefabCounts.Clear();
			Engine.ArrayLengths.Clear();
			Engine.PlaceholderNames.Clear();
		}
	}
}
