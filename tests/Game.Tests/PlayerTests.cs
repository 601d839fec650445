using Player;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void BootBuildsTheFirstSceneAndDumpShowsIt()
	{
		Host host = TestGame.Offline();
		host.Execute("wait 1");
		string dump = host.Execute("dump");
		Assert.Contains("AppManager\n  Main Camera\n  UI\n    App\n    System\n    Scene\n", dump);
	}
}
