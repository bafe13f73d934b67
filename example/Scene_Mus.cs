// The _Mus heal scene (placeholder, being written).
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Mus()
		{
			MainCamera();
			GameController();
			HomeButton();
		}
	}
}
