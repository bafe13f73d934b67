// The feeding scene and the FeedAnimals/NAME prefabs (placeholder, being written).
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Feeding() { MainCamera(); GameController(); }
		static void FeedAnimals() { }
	}
}
