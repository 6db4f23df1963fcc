using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Runs the start in this process, as `dotnet run --project host -- game` with the commands typed in.</summary>
	public static class HostRun
	{
		public static string NewSave()
		{
			string dir = Path.Combine(Path.GetTempPath(), "hosttest_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string Run(string game, string save, params string[] commands)
		{
			TextReader oldIn = Console.In;
			TextWriter oldOut = Console.Out;
			StringWriter output = new StringWriter();
			try
			{
				StandIn.Engine.QuitRequested = false;
				Console.SetIn(new StringReader(string.Join("\n", commands) + "\n"));
				Console.SetOut(output);
				int code = Host.Program.Main(new[] { game, "--save", save });
				Assert.Equal(0, code);
			}
			finally
			{
				Console.SetIn(oldIn);
				Console.SetOut(oldOut);
			}
			return output.ToString();
		}
	}
}
