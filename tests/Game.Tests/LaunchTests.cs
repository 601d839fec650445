using Xunit;

/// <summary>The first launch to MyPage and a returning player's launch (issue 11).</summary>
public class LaunchTests
{
	[Fact]
	public void ReturningPlayerReachesMyPage()
	{
		using (TestGame game = new TestGame())
		{
			game.ToMyPage();
		}
	}
}
