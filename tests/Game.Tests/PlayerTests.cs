using System.IO;
using Player;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void BootBuildsTheFirstSceneAndDumpShowsIt()
	{
		Host host = new Host(null, Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName()));
		host.Boot();
		host.Execute("wait 1");
		string dump = host.Execute("dump");
		Assert.Contains("AppManager\n  Main Camera\n  UI\n    App\n    System\n    Scene\n", dump);
	}
}
