// Stand-in for the Unity engine's services: Time (a virtual clock), Debug (the console), Screen,
// SystemInfo, Application (folders the Player sets, level loads, opened URLs, the log), Caching, Input
// (touches the Player feeds), SleepTimeout and the IMGUI calls that DebugSpeed makes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void BeginFrame(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Write("[Log] " + message); Application.Received(message + "", "", LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.Write("[Warning] " + message); Application.Received(message + "", "", LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.Write("[Error] " + message); Application.Received(message + "", "", LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e)
		{
			Engine.Write("[Exception] " + e);
			Application.Received(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
		}
	}

	public enum LogType { Error, Warning, Log, Exception }
	public delegate void LogCallback(string condition, string stackTrace, LogType type);

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
		public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) { width = w; height = h; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		/// <summary>The host sets it; by default it is made from the data folder, so it stays the same for one device.</summary>
		public static string deviceUniqueIdentifier = "";
		public static string deviceModel = "Player";
		public static string operatingSystem = Environment.OSVersion.ToString();
		public static int systemMemorySize = 4096;
	}

	public static class Application
	{
		static string persistent = Path.Combine(Path.GetTempPath(), "player-data");
		static string cache = Path.Combine(Path.GetTempPath(), "player-data", "cache");
		/// <summary>Every URL that the game asked the device to open, in order.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		public static string persistentDataPath { get { return persistent; } }
		public static string temporaryCachePath { get { return cache; } }
		public static string version = "1.0.1";
		/// <summary>The URL (deep link) that launched the app; empty when it was started normally.</summary>
		public static string absoluteURL = "";
		/// <summary>Each message that Debug logs, handed over as Unity does: its text, stack trace and type.</summary>
		public static event LogCallback logMessageReceived;
		internal static void Received(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

		/// <summary>Called by the host: the folders under the device's data folder.</summary>
		public static void SetDataFolders(string persistentDataPath, string temporaryCachePath)
		{
			persistent = persistentDataPath;
			cache = temporaryCachePath;
			Directory.CreateDirectory(persistent);
			Directory.CreateDirectory(cache);
		}

		public static void LoadLevel(int index) { Engine.LoadLevel(index); }
		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}
	}

	/// <summary>The download cache of WWW.LoadFromCacheOrDownload, a folder under the cache path.</summary>
	public static class Caching
	{
		public static bool ready { get { return true; } }
		internal static string Folder { get { return Path.Combine(Application.temporaryCachePath, "Caching"); } }
		public static bool CleanCache()
		{
			if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
			return true;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] current = new Touch[0];
		/// <summary>Called by the host: the touches that the next frame sees.</summary>
		public static void SetTouches(params Touch[] touches) { current = touches ?? new Touch[0]; }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		internal static void Reset() { current = new Touch[0]; }
	}

	/// <summary>IMGUI: nothing is drawn; each control is listed for the host, which may set a slider's value.</summary>
	public static class GUI
	{
		/// <summary>The controls drawn in the last OnGUI pass: kind, rectangle and value.</summary>
		public static readonly List<string> Controls = new List<string>();
		static readonly Dictionary<string, float> sliderInput = new Dictionary<string, float>();

		static string Key(Rect r) { return r.x + "," + r.y; }
		/// <summary>Called by the host: the value that the slider at (x, y) takes at the next OnGUI pass.</summary>
		public static void SetSlider(float x, float y, float value) { sliderInput[x + "," + y] = value; }

		public static void Label(Rect position, string text) { Note("Label " + Key(position) + " " + text); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			float v;
			if (sliderInput.TryGetValue(Key(position), out v)) { sliderInput.Remove(Key(position)); value = Mathf.Clamp(v, leftValue, rightValue); }
			Note("Slider " + Key(position) + " " + value);
			return value;
		}
		static void Note(string control)
		{
			Controls.Add(control);
		}
	}
}
