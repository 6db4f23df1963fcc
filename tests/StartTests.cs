/*
 * Feeds four commands to a BlockBlast2 run and checks the log echoes those through quit, and
 * nothing after it.
 */
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void StartAnswersWaitPrefsAndQuit()
		{
			string log = HostRun.Run("BlockBlast2", HostRun.NewSave(), "wait 1", "prefs", "quit", "show");
			Assert.Contains("> wait 1", log);
			Assert.Contains("> prefs", log);
			Assert.Contains("> quit", log);
			Assert.DoesNotContain("> show", log);
		}
	}
}
