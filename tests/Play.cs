// Runs the host as the player starts it, with commands on standard input, and returns what it printed.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Tests
{
	public static class Play
	{
		public static string Run(string[] first, params string[] more) { return Run(first.Concat(more).ToArray()); }

		public static string Run(params string[] commands)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
			};
			using (Process host = Process.Start(start))
			{
				host.StandardInput.Write(string.Join("\n", commands) + "\n");
				host.StandardInput.Close();
				string output = host.StandardOutput.ReadToEnd();
				host.WaitForExit();
				return output;
			}
		}

		/// <summary>Plays a scene from its start; the printed lines from its loading on.</summary>
		public static string[] Scene(string scene, params string[] commands)
		{
			return Lines(Run(new[] { "scene " + scene }, commands), "scene loaded " + scene);
		}

		/// <summary>The printed lines from the first one that contains after, without their times.</summary>
		public static string[] Lines(string output, string after = "")
		{
			string[] lines = output.Split('\n').Select(l => l.Length > 10 && l[0] == '[' ? l.Substring(10) : l).Select(l => l.TrimEnd()).Where(l => l.Length > 0).ToArray();
			int from = Array.FindIndex(lines, l => l.Contains(after));
			return from < 0 ? new string[0] : lines.Skip(from).ToArray();
		}
	}
}
