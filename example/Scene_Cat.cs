// The _Cat heal scene (placeholder, being written).
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Cat()
		{
			MainCamera();
			GameController();
			HomeButton();
		}
	}
}
