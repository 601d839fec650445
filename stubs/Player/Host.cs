// Stand-in for the host (Unity's player): it makes the objects that Unity would load with the first
// scene, runs frames on the virtual clock and carries out the typed commands of DESIGN.md
// (wait, tap, type, dump, scene, quit). Tests drive the game through the same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	public sealed class Host
	{
		public readonly string Server;
		public readonly string DataDir;
		/// <summary>Sets Utiles.debug, which shows the game's own debug tools.</summary>
		public bool DebugMode;
		/// <summary>Sets Utiles.ScriptCheck or Utiles.StillCheck, the script and still check modes that the logo routes to.</summary>
		public bool ScriptCheck, StillCheck;
		/// <summary>An integration test component and its test type ("CCommonTest:DownloadAllMaster"), placed in the first scene.</summary>
		public string IntegrationTest;

		public Host(string server, string dataDir)
		{
			Server = server;
			DataDir = Path.GetFullPath(dataDir);
		}

		/// <summary>Starts the program as the device would: fresh engine state, the data folder, the first scene.</summary>
		public void Boot()
		{
			Engine.Reset();
			Engine.Log = Console.Error;
			Application.SetDataFolders(DataDir, Path.Combine(DataDir, "cache"));
			using (SHA1 sha = SHA1.Create())
				SystemInfo.deviceUniqueIdentifier = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(DataDir))).Replace("-", "").ToLowerInvariant();
			PrefabTable.Register();
			UseServer();
			Utiles.debug = DebugMode;
			Utiles.ScriptCheck = ScriptCheck;
			Utiles.StillCheck = StillCheck;
			Engine.LevelLoader = FirstScene.Build;
			FirstScene.Build(0);
			if (IntegrationTest != null) PlaceTest(IntegrationTest);
			Engine.RunFrame();
		}

		/// <summary>Places an integration test component with its test type, as a test scene would hold it; it reports through IntegrationTest.</summary>
		static void PlaceTest(string spec)
		{
			string[] parts = spec.Split(':');
			Type type = typeof(SceneBase).Assembly.GetType(parts[0]);
			if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type)) throw new ArgumentException("no test component " + parts[0]);
			Component test = Engine.SceneObject(parts[0]).AddComponent(type);
			System.Reflection.FieldInfo testType = type.GetField("testType");
			if (parts.Length > 1) testType.SetValue(test, Enum.Parse(testType.FieldType, parts[1]));
		}

		/// <summary>Selects the game's LOCAL environment, this machine, pointed at --server when one is given (API and, under /resource, the bundles).</summary>
		void UseServer()
		{
			Utiles.EnvInfo local = Utiles.findEnvByType(Utiles.EnvType.LOCAL);
			local.url = (Server ?? "http://127.0.0.1").TrimEnd('/');
			Utiles.findImgEnv(Utiles.EnvType.LOCAL).url = local.url + "/resource";
			Utiles.env_id = local.index;
		}

		/// <summary>Runs frames for that many virtual seconds.</summary>
		public void Wait(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / Engine.Step - 1e-4));
			for (int i = 0; i < frames; i++) Engine.RunFrame();
		}

		public string Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return "";
			string[] parts = line.Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "wait":
					Wait(float.Parse(arg, CultureInfo.InvariantCulture));
					return "";
				case "tap":
					return Tap(arg) ? "" : "tap: nothing to tap at " + arg + "\n";
				case "type":
					{
						int split = arg.IndexOf(' ');
						string path = split < 0 ? arg : arg.Substring(0, split);
						return Type(path, split < 0 ? "" : arg.Substring(split + 1)) ? "" : "type: no input field at " + path + "\n";
					}
				case "drag":
					{
						// drag PATH DX DY: begin drag, one move by (DX, DY) and end drag.
						string[] d = arg.Split(' ');
						bool dragged = d.Length == 3 && PointerInput.Drag(Find(d[0]), float.Parse(d[1], CultureInfo.InvariantCulture), float.Parse(d[2], CultureInfo.InvariantCulture));
						Engine.RunFrame();
						return dragged ? "" : "drag: nothing to drag at " + arg + "\n";
					}
				case "slider":
					{
						// slider X Y VALUE: the IMGUI slider drawn at (X, Y) takes VALUE at the next OnGUI pass.
						string[] d = arg.Split(' ');
						GUI.SetSlider(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture), float.Parse(d[2], CultureInfo.InvariantCulture));
						Engine.RunFrame();
						return "";
					}
				case "pinch":
					{
						// pinch SCALE: two fingers on the screen move apart (or together) until their distance is SCALE times
						// what it was, over ten frames, then lift.
						float scale = float.Parse(arg, CultureInfo.InvariantCulture);
						for (int i = 0; i <= 10; i++)
						{
							float d = 100f * (1f + (scale - 1f) * i / 10f);
							TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
							Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(Screen.width / 2f - d / 2f, Screen.height / 2f), phase = phase },
								new Touch { fingerId = 1, position = new Vector2(Screen.width / 2f + d / 2f, Screen.height / 2f), phase = phase });
							Engine.RunFrame();
						}
						Input.SetTouches();
						Engine.RunFrame();
						return "";
					}
				case "dump":
					return Dump();
				case "scene":
					return SceneName() + "\n";
				default:
					return "unknown command: " + parts[0] + "\n";
			}
		}

		/// <summary>The active object at a hierarchy path; a path without a leading "/" may match the end of a longer one. The last match (drawn on top) wins.
		/// A step written "TEXT" in double quotes matches an object whose own Text reads TEXT (buttons cloned from one template share a name),
		/// one written &lt;SPRITE&gt; an object whose Image shows that sprite (a button with no caption).</summary>
		public GameObject Find(string path)
		{
			bool anchored = path.StartsWith("/");
			string[] want = path.Trim('/').Split('/');
			GameObject found = null;
			foreach (GameObject root in Engine.Roots)
				Walk(root.transform, new List<Transform>(), (t, steps) =>
				{
					if (steps.Count < want.Length || (anchored && steps.Count != want.Length)) return;
					for (int i = 0; i < want.Length; i++)
						if (!Matches(steps[steps.Count - want.Length + i], want[i])) return;
					found = t.gameObject;
				});
			return found;
		}

		static bool Matches(Transform t, string step)
		{
			bool sprite = step.Length >= 2 && step[0] == '<' && step[step.Length - 1] == '>';
			if (!sprite && (step.Length < 2 || step[0] != '"' || step[step.Length - 1] != '"')) return t.name == step;
			// GetComponents, not GetComponent, which would add a Text to a placeholder.
			foreach (Component c in t.gameObject.GetComponents<Component>())
				if (sprite ? c is Image img && img.sprite != null && img.sprite.name == step.Substring(1, step.Length - 2)
					: c is Text text && text.text == step.Substring(1, step.Length - 2)) return true;
			return false;
		}

		static void Walk(Transform t, List<Transform> steps, Action<Transform, List<Transform>> visit)
		{
			if (!t.gameObject.activeSelf) return;
			steps.Add(t);
			visit(t, steps);
			foreach (Transform child in t) Walk(child, steps, visit);
			steps.RemoveAt(steps.Count - 1);
		}

		public bool Tap(string path)
		{
			GameObject go = Find(path);
			bool tapped = PointerInput.Tap(go);
			Engine.RunFrame();
			return tapped;
		}

		public bool Type(string path, string text)
		{
			GameObject go = Find(path);
			InputField field = go != null ? go.GetComponent<InputField>() : null;
			if (field == null) return false;
			field.Type(text);
			Engine.RunFrame();
			return true;
		}

		/// <summary>The screen: the active hierarchy with each Text's text, each Image's sprite and each Button.</summary>
		public string Dump()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in Engine.Roots) DumpNode(root.transform, 0, sb);
			foreach (string control in GUI.Controls) sb.Append("GUI ").Append(control).Append('\n');
			return sb.ToString();
		}

		static void DumpNode(Transform t, int depth, StringBuilder sb)
		{
			if (!t.gameObject.activeSelf || (t.gameObject.hideFlags & HideFlags.HideInHierarchy) != 0) return;
			sb.Append(' ', depth * 2).Append(t.name);
			foreach (Component c in t.gameObject.GetComponents<Component>())
			{
				if (c is Text text) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
				else if (c is Image img && img.sprite != null) sb.Append(" <").Append(img.sprite.name).Append('>');
				else if (c is Button b) sb.Append(b.interactable ? " [button]" : " [button disabled]");
				else if (c is Toggle tg) sb.Append(tg.isOn ? " [toggle on]" : " [toggle off]");
				else if (c is InputField f) sb.Append(" [input \"").Append(f.text).Append("\"]");
				else if (c is Slider s) sb.Append(" [slider ").Append(s.value.ToString(CultureInfo.InvariantCulture)).Append(']');
				else if (c is AudioSource a && a.isPlaying && a.clip != null) sb.Append(" [playing ").Append(a.clip.name).Append(']');
			}
			sb.Append('\n');
			foreach (Transform child in t) DumpNode(child, depth + 1, sb);
		}

		/// <summary>The current scene's name, as SceneManager knows it.</summary>
		public string SceneName()
		{
			SceneManager manager = UnityEngine.Object.FindObjectOfType<SceneManager>();
			SceneBase scene = manager != null ? manager.getNowScene() : null;
			return scene != null ? scene.mSceneName : "(none)";
		}
	}
}
