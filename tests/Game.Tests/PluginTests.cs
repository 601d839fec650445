using UnityEngine;
using Xunit;

// A script that moves by the iTween plug-in, on the engine's virtual clock.
public class PluginTests
{
	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.RunFrame();
	}

	[Fact]
	public void ObjectAnimationJumpsUpAndDownByItsRange()
	{
		Engine.Reset();
		GameObject go = new GameObject("jumper");
		go.AddComponent<ObjectAnimation>();
		// Range 40 at speed 30: 4/3 s (40 frames) each way, after the frame that starts it.
		Frames(41);
		Assert.InRange(go.transform.localPosition.y, 39.5f, 40.5f);
		Frames(40);
		Assert.InRange(go.transform.localPosition.y, -0.5f, 0.5f);
		Frames(40);
		Assert.InRange(go.transform.localPosition.y, 39.5f, 40.5f);
		// stopped, it stays where it stands
		go.GetComponent<ObjectAnimation>().StopAnimation();
		Frames(20);
		Assert.InRange(go.transform.localPosition.y, 39.5f, 40.5f);
	}
}
