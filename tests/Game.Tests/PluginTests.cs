using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UniRx;
using UnityEngine;
using Xunit;

// The plug-in behaviour the scripts rely on, used as the scripts use it, on the engine's virtual clock.
public class PluginTests
{
	public class MoveEndReceiver : MonoBehaviour
	{
		public int ended;
		public void MoveEnd() { ended++; }
	}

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
	}

	[Fact]
	public void MoveToReachesItsTargetAtItsSpeedThenCallsOnCompleteOnce()
	{
		Engine.Reset();
		GameObject go = new GameObject("walker");
		MoveEndReceiver receiver = go.AddComponent<MoveEndReceiver>();
		go.transform.localPosition = new Vector3(0f, 0f, 7f);
		// As MovePlayer moves a character: 5 units at 2.5 a second take 2 s (60 frames).
		iTween.MoveTo(go, iTween.Hash("x", 3f, "y", 4f, "islocal", true, "speed", 2.5f,
			"EaseType", iTween.EaseType.linear, "oncompletetarget", go, "oncomplete", "MoveEnd"));
		Frames(30);
		Assert.Equal(new Vector3(1.5f, 2f, 7f), go.transform.localPosition);
		Assert.Equal(0, receiver.ended);
		Frames(31);
		Assert.Equal(new Vector3(3f, 4f, 7f), go.transform.localPosition);
		Assert.Equal(1, receiver.ended);
		Assert.Null(go.GetComponent<iTween>());
	}

	[Fact]
	public void StopEndsATweenWhereItStandsWithoutOnComplete()
	{
		Engine.Reset();
		GameObject go = new GameObject("header");
		MoveEndReceiver receiver = go.AddComponent<MoveEndReceiver>();
		iTween.MoveTo(go, iTween.Hash("x", 30f, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "MoveEnd"));
		Frames(15);
		iTween.Stop(go);
		Frames(30);
		Assert.Equal(new Vector3(15f, 0f, 0f), go.transform.position);
		Assert.Equal(0, receiver.ended);
	}

	[Fact]
	public void ValueToHandsEachStepToOnUpdateAndEndsOnTheTarget()
	{
		Engine.Reset();
		GameObject go = new GameObject("banner");
		List<object> steps = new List<object>();
		iTween.ValueTo(go, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "onupdate", (Action<object>)steps.Add));
		Frames(12);
		Assert.InRange(steps.Count, 9, 10);
		Assert.Equal(0f, (float)steps[steps.Count - 1]);
		Assert.True((float)steps[0] < 1f && (float)steps[0] > (float)steps[1]);
		Assert.Null(go.GetComponent<iTween>());
	}

	[Fact]
	public void EveryUpdateBufferPairsGiveOnlyTheFramesWhereTheValueChanged()
	{
		Engine.Reset();
		int horizontalId = 0;
		List<int> changes = new List<int>();
		// BannerButton's chain: each frame's value with the one before, kept where they differ.
		IDisposable sub = Observable.EveryUpdate()
			.Select(_ => horizontalId)
			.Buffer(2, 1)
			.Where(a => a[0] != a[1])
			.Select(a => a[1])
			.Subscribe(changes.Add);
		Frames(3);
		horizontalId = 2;
		Frames(3);
		horizontalId = 1;
		Frames(1);
		horizontalId = 3;
		Frames(2);
		Assert.Equal(new[] { 2, 1, 3 }, changes);

		// Disposed, the stream gives nothing more.
		sub.Dispose();
		horizontalId = 5;
		Frames(2);
		Assert.Equal(3, changes.Count);
	}

	[Fact]
	public void WhereTakeOneFiresOnceWhenTheConditionHoldsAndCompositeDisposeStopsStreams()
	{
		Engine.Reset();
		bool sceneChanging = true;
		int next = 0;
		// EpisodeManager waits for the scene change to end, then goes on once.
		Observable.EveryUpdate().Where(_ => !sceneChanging).Take(1).Subscribe(_ => next++);
		Frames(3);
		Assert.Equal(0, next);
		sceneChanging = false;
		Frames(3);
		Assert.Equal(1, next);

		// MyPageScene's pinch stream: a published frame stream, connected and disposed with its subscriber.
		CompositeDisposable subscribers = new CompositeDisposable();
		int frames = 0, skipped = 0;
		IConnectableObservable<long> publish = Observable.EveryUpdate().Publish();
		subscribers.Add(publish.Subscribe(_ => frames++));
		subscribers.Add(publish.Skip(1).Subscribe(_ => skipped++));
		Frames(2);
		Assert.Equal(0, frames);
		subscribers.Add(publish.Connect());
		Frames(4);
		Assert.Equal(4, frames);
		Assert.Equal(3, skipped);
		subscribers.Dispose();
		Frames(3);
		Assert.Equal(4, frames);
	}

	class ResUI
	{
		public ReactiveProperty<float> InitProgress = new ReactiveProperty<float>(0);
	}

	[Fact]
	public void ObservedReactivePropertyPassesItsFirstValueAndEachChangeOnce()
	{
		Engine.Reset();
		ResUI resUI = new ResUI();
		List<float> bar = new List<float>();
		// CheckScenario feeds the loading bar this way.
		resUI.InitProgress.ObserveEveryValueChanged(x => x.Value).ToReactiveProperty().Subscribe(bar.Add);
		resUI.InitProgress.Value = 0.5f;
		Frames(2);
		resUI.InitProgress.Value = 0.5f;
		Frames(1);
		resUI.InitProgress.Value = 1f;
		Frames(1);
		Assert.Equal(new[] { 0f, 0.5f, 1f }, bar);
	}

	static IEnumerator ClearCache(List<string> log)
	{
		log.Add("clear start");
		yield return new WaitForSeconds(0.5f);
		log.Add("clear end");
	}

	static IEnumerator Removing(List<string> log)
	{
		yield return Observable.FromCoroutine(() => ClearCache(log), false).ObserveOnMainThread().StartAsCoroutine();
		log.Add("removed");
	}

	[Fact]
	public void StartAsCoroutineWaitsForTheCoroutineStreamToEnd()
	{
		Engine.Reset();
		List<string> log = new List<string>();
		GameObject go = new GameObject("scene");
		go.AddComponent<MoveEndReceiver>().StartCoroutine(Removing(log));
		Frames(10);
		Assert.Equal(new[] { "clear start" }, log);
		Frames(10);
		Assert.Equal(new[] { "clear start", "clear end", "removed" }, log);
	}

	[Fact]
	public void DecompressFileReplacesExtractedFilesAndReportsABadArchiveWithoutThrowing()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName()) + "/";
		Directory.CreateDirectory(dir);
		using (ZipArchive zip = ZipFile.Open(dir + "voice.zip", ZipArchiveMode.Create))
			using (StreamWriter w = new StreamWriter(zip.CreateEntry("voice/001.txt").Open())) w.Write("new");
		Directory.CreateDirectory(dir + "voice");
		File.WriteAllText(dir + "voice/001.txt", "old");
		int errorcode = 5;
		Assert.Equal(1, lzip.decompress_File(dir + "voice.zip", dir, ref errorcode));
		Assert.Equal(0, errorcode);
		Assert.Equal("new", File.ReadAllText(dir + "voice/001.txt"));

		File.WriteAllText(dir + "bad.zip", "not a zip");
		Assert.Equal(-1, lzip.decompress_File(dir + "bad.zip", dir, ref errorcode));
		Assert.Equal(-1, errorcode);
	}
}
