// The _Snigel heal scene (placeholder, being written).
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Snigel()
		{
			MainCamera();
			GameController();
			HomeButton();
		}
	}
}
