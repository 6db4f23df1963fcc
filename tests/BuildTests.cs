/*
 * Checks the build setup: every source file under src that Game.csproj still compiles, and that
 * declares a type named after itself, must have that type in the assembly holding OverRideEvents.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class BuildTests
	{
		// Every src/ file in the build that declares a class named after itself has that class in the game assembly.
		[Fact]
		public void GameAssemblyHoldsEveryBuiltSourceFolder()
		{
			string src = Path.Combine(HostRun.RepoRoot, "src");
			string[] removed = Regex.Matches(File.ReadAllText(Path.Combine(src, "Game.csproj")), "Compile Remove=\"([^\"]+)\"")
				.Select(m => m.Groups[1].Value.Replace("/**", "/")).ToArray();
			var types = typeof(OverRideEvents).Assembly.GetTypes().Select(t => t.Name).ToHashSet();
			var missing = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
				.Select(f => Path.GetRelativePath(src, f).Replace('\\', '/'))
				.Where(f => !removed.Any(r => f == r || (r.EndsWith("/") && f.StartsWith(r))))
				.Where(f => Regex.IsMatch(File.ReadAllText(Path.Combine(src, f)), @"\b(class|struct|enum|interface)\s+" + Path.GetFileNameWithoutExtension(f) + @"\b"))
				.Where(f => !types.Contains(Path.GetFileNameWithoutExtension(f)))
				.ToList();
			Assert.Empty(missing);
			Assert.True(Directory.GetDirectories(src).Length > 5);
		}
	}
}
