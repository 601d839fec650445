using System;
using Xunit;

public class SceneListTests
{
	[Fact]
	public void PathFollowsPositionNotTheNumberInThePath()
	{
		Assert.Equal("Scene/06_Album", SceneList.GetScenePath(SceneList.eScene._Album));
		Assert.Equal(Enum.GetValues(typeof(SceneList.eScene)).Length, SceneList.ScenePathTable.Length);
		Assert.Throws<IndexOutOfRangeException>(() => SceneList.GetScenePath((SceneList.eScene)23));
	}
}
