using System;
using System.Collections.Generic;
using System.IO;
using Core;
using Core.Sound;
using UnityEngine;
using Xunit;

/// <summary>
/// Sound, downloads and asset bundles: what plays and at what volume, and what the downloads leave
/// under the data folder.
/// </summary>
public class AssetTests
{
	static string LastPlayed(string source)
	{
		lock (AudioSource.Played) return AudioSource.Played.FindLast(line => line.StartsWith(source + ": "));
	}

	[Fact]
	public void MusicKeepsPlayingTheSameTrackFadesToTheNextAndStops()
	{
		using (TestGame game = new TestGame())
		{
			game.Host.Wait(1f);	// the logo scene stops the music as the game starts
			SoundManager sound = SoundManager.instance;
			sound.bgmSetMasterVolume(0.5f);
			sound.seSetMasterVolume(0.7f);
			sound.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);
			game.Host.Wait(0.1f);
			Assert.Equal("BGM: bgm_menu @0.5", LastPlayed("BGM"));
			Assert.True(sound.bgmIsPlayClip());
			Assert.Contains("BGM [playing bgm_menu]", game.Host.Execute("dump"));

			// the same track carries on unless a restart is asked for
			int count = AudioSource.Played.Count;
			sound.bgmPlay(BGMID.MENU);
			game.Host.Wait(1f);
			Assert.Equal(count, AudioSource.Played.Count);

			// another track starts once the playing one has faded out
			sound.bgmPlay(new BgmInfo("bgm_009", AudioClip.Blank("bgm_009")), 1f, false, 0.8f, false);
			game.Host.Wait(0.4f);
			Assert.Equal("BGM: bgm_menu @0.5", LastPlayed("BGM"));
			game.Host.Wait(0.6f);
			Assert.Equal("BGM: bgm_009 @0.5", LastPlayed("BGM"));

			sound.bgmStop(0.8f);
			Assert.False(sound.bgmIsPlayClip());
			game.Host.Wait(1f);
			Assert.DoesNotContain("[playing", game.Host.Execute("dump"));

			sound.sePlay(SEID.BUTTON_CANCEL);
			sound.sePlay(SEID.touch_move, false, 0.5f, 1f);
			game.Host.Wait(0.1f);
			Assert.Equal("SE: se_button_cancel @0.7", LastPlayed("SE"));
			game.Host.Wait(0.5f);
			Assert.Equal("SE: touch_move @0.7", LastPlayed("SE"));
		}
	}

	[Fact]
	public void DownloadSavesWhatIsServedAndCancelStopsIt()
	{
		using (TestGame game = new TestGame())
		{
			string host = Utiles.getImageHostUrl() + "/";
			string data = StartCore.main.dataPath;
			DownloadManager dlm = new DownloadManager();
			dlm.Add(new DownloadManager.DownloadData("missing.unity3d", host + "android_missing.unity3d"));
			dlm.Add(new DownloadManager.DownloadData("bgm/bgm_009.unity3d", host + "android_bgm_009.unity3d"));
			List<float> progress = new List<float>();
			dlm.OnProgressHandle += (all, now) => progress.Add(all);
			bool done = false;
			dlm.Start(() => done = true);
			Assert.True(game.WaitFor(() => done));
			Assert.Equal(2, dlm.index);
			Assert.Contains(0.5f, progress);
			Assert.Equal(1f, progress[progress.Count - 1]);
			// a file the server does not have is not saved, and the next one still comes
			Assert.False(File.Exists(data + "missing.unity3d"));
			Assert.True(AssetBundle.LoadFromFile(data + "bgm/bgm_009.unity3d").Contains("bgm_009"));

			DownloadManager cancelled = new DownloadManager();
			cancelled.Add(new DownloadManager.DownloadData("bgm_009.unity3d", host + "android_bgm_009.unity3d"));
			done = false;
			cancelled.Start(() => done = true);
			cancelled.Cancel();
			game.Host.Wait(1f);
			Assert.False(done);
			Assert.False(File.Exists(data + "bgm_009.unity3d"));
		}
	}

	[Fact]
	public void CheckAllResourceDownloadsServedBundlesAndUnzipsTheZip()
	{
		using (TestGame game = new TestGame())
		{
			game.Register();
			Assert.True(game.Answer<bool>((owner, cb) => new CCommon().DownloadResourceMaster(owner, (ok, message) => cb(ok))));
			string data = StartCore.main.dataPath;
			ResourceManager resources = ResourceManager.instance;
			List<string> progress = new List<string>();
			bool done = false;
			resources.CheckAllResource(StartCore.main, true, () => done = true, (now, max, prog) => progress.Add(now + "/" + max + " " + prog));
			Assert.True(game.WaitFor(() => done));
			// both type-2 rows of m_resource: the bundle loaded at start and the zip fetched later
			Assert.Contains("2/2 1", progress);
			Assert.True(AssetBundle.LoadFromFile(data + "bgm_009.unity3d").Contains("bgm_009"));
			Assert.True(File.Exists(data + "resource_01.zip"));

			resources.unZip();
			Assert.Equal("resource_01\n", File.ReadAllText(data + "resource_01.txt"));
			Assert.False(File.Exists(data + "resource_01.zip"));

			// what is there already is not fetched again, and a zip once unpacked is not either
			resources.zipGetFlg = true;
			progress.Clear();
			done = false;
			resources.CheckAllResource(StartCore.main, true, () => done = true, (now, max, prog) => progress.Add(now + "/" + max + " " + prog));
			Assert.True(game.WaitFor(() => done));
			Assert.Empty(progress);

			// a zip that does not unpack is fetched again
			File.WriteAllText(data + "resource_01.zip", "broken");
			resources.unZip();
			done = false;
			resources.CheckAllResource(StartCore.main, true, () => done = true, (now, max, prog) => progress.Add(now + "/" + max + " " + prog));
			Assert.True(game.WaitFor(() => done));
			Assert.Contains("1/1 1", progress);
		}
	}

	[Fact]
	public void LoadScenarioGivesTheServedScriptsText()
	{
		using (TestGame game = new TestGame())
		{
			string text = null;
			AssetBundleManager.instance.LoadScenario("261000011", (t) => text = t);
			Assert.True(game.WaitFor(() => text != null));
			Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed", "resource", "android_261000011", "261000011.txt")), text);
			Assert.True(game.WaitFor(() => !LoadAssetBundle.instance.IsLoadingAssetBundle));

			// a bundle the server does not have gives nothing, and the loader is free again
			text = null;
			AssetBundleManager.instance.LoadScenario("999999999", (t) => text = t);
			game.Host.Wait(1f);
			Assert.Null(text);
			Assert.False(LoadAssetBundle.instance.IsLoadingAssetBundle);
		}
	}
}
