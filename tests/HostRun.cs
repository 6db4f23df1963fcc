/*
 * Starts the built host program in a separate dotnet process, types the commands into its standard
 * input and returns its standard output. The assembly attribute makes xunit run every test one
 * after another.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Runs the start as its own program, as `dotnet run --project host -- game` with the commands typed in.</summary>
	public static class HostRun
	{
		/// <summary>The repository's folder, found from this source file's place.</summary>
		public static readonly string RepoRoot = Path.GetDirectoryName(Path.GetDirectoryName(SourceFile()));
		/// <summary>
		/// CallerFilePath fills in this file's path at compile time. Two GetDirectoryName steps
		/// then climb from tests/HostRun.cs up to the repository folder.
		/// </summary>
		static string SourceFile([CallerFilePath] string path = "") { return path; }

		public static string NewSave()
		{
			string dir = Path.Combine(Path.GetTempPath(), "hosttest_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string Run(string game, string save, params string[] commands)
		{
			ProcessStartInfo psi = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
				WorkingDirectory = RepoRoot,
			};
			psi.ArgumentList.Add(typeof(Host.Program).Assembly.Location);
			psi.ArgumentList.Add(game);
			psi.ArgumentList.Add("--save");
			psi.ArgumentList.Add(save);
			using (Process p = Process.Start(psi))
			{
				// Both output streams are drained asynchronously before any input is written, so a
				// child that fills a pipe cannot stall while commands are still being sent.
				var err = p.StandardError.ReadToEndAsync();
				var output = p.StandardOutput.ReadToEndAsync();
				foreach (string c in commands) p.StandardInput.WriteLine(c);
				// Closing input ends the command list for the child. The wait below allows 300000
				// ms, which is five minutes.
				p.StandardInput.Close();
				Assert.True(p.WaitForExit(300000), "the start did not end");
				Assert.True(p.ExitCode == 0, "exit " + p.ExitCode + ": " + err.Result);
				return output.Result;
			}
		}
	}
}
