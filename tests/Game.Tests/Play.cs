using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Runs the start program (example/) as the host runs it: its own scenes, the engine stand-in's
	/// frames and input, the game server stand-in. Each run is its own process, so the game's
	/// statics start fresh; a profile folder carries PlayerPrefs from one run to the next.
	/// </summary>
	public static class Play
	{
		public static string NewProfile()
		{
			return Directory.CreateTempSubdirectory("game-test-").FullName;
		}

		/// <summary>Runs the commands (one a line) and returns everything the program printed.</summary>
		public static string Run(string commands, string profile = null, string lang = "English", params string[] args)
		{
			var psi = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
				UseShellExecute = false,
			};
			foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "Example.dll"),
				"--profile", profile ?? NewProfile(), "--lang", lang }.Concat(args))
				psi.ArgumentList.Add(a);
			using (var p = Process.Start(psi))
			{
				var err = p.StandardError.ReadToEndAsync();
				var output = p.StandardOutput.ReadToEndAsync();
				p.StandardInput.Write(commands.Replace("\r", ""));
				p.StandardInput.Close();
				Assert.True(p.WaitForExit(240000), "the program did not stop");
				return output.Result + err.Result;
			}
		}

		/// <summary>The lines of the output that start with the prefix, the prefix taken off.</summary>
		public static string[] Lines(string output, string prefix)
		{
			return output.Split('\n').Select(l => l.TrimEnd('\r'))
				.Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length)).ToArray();
		}

		/// <summary>The value of the last `prefix` line (e.g. "level: ").</summary>
		public static string Last(string output, string prefix)
		{
			return Lines(output, prefix).LastOrDefault();
		}
	}
}
