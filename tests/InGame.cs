// Plays the host's scenes inside the test process, for the rules that only the game's own state
// shows. The engine is one per process, so these tests run one at a time.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	[CollectionDefinition("in game", DisableParallelization = true)]
	public class InGameCollection { }

	public static class InGame
	{
		public static readonly List<string> Log = new List<string>();

		static InGame()
		{
			Host.Scenes.Register();
			Engine.Events += line => Log.Add(line.Substring(10));
		}

		/// <summary>Loads a small scene of the test's own, with the Game_Controller and a main camera at the origin.</summary>
		public static void Load(string name, Action build)
		{
			if (!Engine.SceneNames.Contains(name))
				Engine.RegisterScene(name, () => { Host.Build.MainCamera(); Host.Build.GameController(); build(); });
			Run("scene " + name);
		}

		/// <summary>Runs the host's commands; returns what was printed meanwhile.</summary>
		public static List<string> Run(params string[] commands)
		{
			Log.Clear();
			foreach (string command in commands) Host.Program.Run(command);
			return new List<string>(Log);
		}
	}
}
