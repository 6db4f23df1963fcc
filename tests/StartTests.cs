using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void StartAnswersWaitPrefsAndQuit()
		{
			string save = HostRun.NewSave();
			string log = HostRun.Run("BlockBlast2", save, "wait 1", "prefs", "quit");
			Assert.Contains("> wait 1", log);
			Assert.Contains("> prefs", log);
			Assert.Contains("> quit", log);
			Assert.Equal("Map", StandIn.Engine.ActiveScene);
		}
	}
}
