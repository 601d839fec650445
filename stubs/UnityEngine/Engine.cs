// Stand-in for the Unity engine's player loop: it calls each MonoBehaviour's messages in Unity's
// order, runs coroutines, keeps the virtual clock and ends destroyed objects. The Player drives it
// one frame at a time (RunFrame) and sets what the host would supply (Step, Prefabs, LevelLoader).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<Task> pending = new List<Task>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static int levelToLoad = -1;

		/// <summary>Virtual seconds that one frame lasts.</summary>
		public static float Step = 1f / 30f;
		/// <summary>Builds the objects of a level (the Player's first scene); Application.LoadLevel calls it.</summary>
		public static Action<int> LevelLoader;
		/// <summary>Prefab table: resource path or name -> the component at the prefab's root.</summary>
		public static readonly Dictionary<string, Type> Prefabs = new Dictionary<string, Type>();
		/// <summary>Resource folder -> how many prefabs Resources.LoadAll finds there (each with the folder's root component).</summary>
		public static readonly Dictionary<string, int> PrefabCounts = new Dictionary<string, int>();
		/// <summary>"Type.field" -> length of a serialized array that a placeholder gets.</summary>
		public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();
		/// <summary>"Type.field" -> the name of the object a placeholder field gets (its prefab's name).</summary>
		public static readonly Dictionary<string, string> PlaceholderNames = new Dictionary<string, string>();
		/// <summary>"Type.field" of a project component that is a live part of the object holding it (a scene's own child), not a prefab.</summary>
		public static readonly HashSet<string> SceneChildren = new HashSet<string>();
		/// <summary>"prefab path:child path" -> a component that the prefab holds on that child (a scene's own objects), in order.</summary>
		public static readonly List<KeyValuePair<string, Type>> PrefabParts = new List<KeyValuePair<string, Type>>();
		/// <summary>"prefab path:child path" of an object that the prefab holds empty for the game to fill: a Find under it adds no placeholder child.</summary>
		public static readonly HashSet<string> EmptyChildren = new HashSet<string>();
		/// <summary>"Type.field" of a reference to a component that the object itself or a parent holds (set in the editor), not a prefab.</summary>
		public static readonly HashSet<string> ParentRefs = new HashSet<string>();
		/// <summary>"prefab path:field" -> the value of a string field of the prefab's root component; "prefab path:child
		/// path:Type.field" -> the value of a field of that child's component.</summary>
		public static readonly Dictionary<string, string> PrefabValues = new Dictionary<string, string>();
		/// <summary>"prefab path:child path" -> the method of the child's own component, or else of the prefab's root component, that the child's Button calls (wired in the editor).</summary>
		public static readonly Dictionary<string, string> PrefabCalls = new Dictionary<string, string>();
		/// <summary>Buttons that a scene or prefab holds, wired in the editor: { component type, child path, method of that component[, its argument] }.</summary>
		public static readonly List<string[]> Buttons = new List<string[]>();
		/// <summary>Sprite names of a sliced sheet, by resource path (Resources.LoadAll).</summary>
		public static Func<string, string[]> SheetNames = path => new string[0];
		/// <summary>Folder of the files that Resources.Load reads.</summary>
		public static string ResourcesRoot = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>Where Debug writes.</summary>
		public static System.IO.TextWriter Log = Console.Out;
		public static event Action<string> Logged;

		public static IReadOnlyList<GameObject> Roots { get { return roots; } }

		internal static void Write(string line)
		{
			lock (Log) Log.WriteLine(line);
			Logged?.Invoke(line);
		}

		/// <summary>An object of a scene that is not here: a placeholder in the running hierarchy (the host builds the first scene with it).</summary>
		public static GameObject SceneObject(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name, false);
			go.placeholder = true;
			if (parent != null) go.transform.SetParent(parent, false);
			else { go.inScene = true; roots.Add(go); }
			return go;
		}

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb) behaviours.Add(mb);
		}

		internal static IEnumerable<Component> LiveComponents()
		{
			foreach (GameObject root in roots.ToArray())
				foreach (Component c in root.GetComponentsInChildren<Component>(false))
					yield return c;
		}

		/// <summary>An asset object that is parented into the scene starts to run.</summary>
		internal static void EnterScene(GameObject go)
		{
			go.inScene = true;
			foreach (Transform child in go.transform.children) EnterScene(child.go);
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.go.inScene && !mb.go.destroyed && mb.go.activeInHierarchy;
		}

		/// <summary>Sends Awake, OnEnable and OnDisable where a change of active flags, parent or enabled calls for them.</summary>
		internal static void Refresh(GameObject go)
		{
			if (go == null || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				bool live = Live(mb);
				if (live && !mb.awakened)
				{
					mb.awakened = true;
					Send(mb, "Awake");
					if (mb.destroyed || go.destroyed) return;
				}
				live = Live(mb);
				if (live && mb.enabledValue && !mb.onEnabled)
				{
					mb.onEnabled = true;
					Send(mb, "OnEnable");
				}
				else if ((!live || !mb.enabledValue) && mb.onEnabled)
				{
					mb.onEnabled = false;
					Send(mb, "OnDisable");
				}
				if (!live && mb.awakened && !go.destroyed)
					foreach (Coroutine co in mb.coroutines.ToArray()) co.Stop();
			}
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.go);
		}

		static MethodInfo Find(Type type, string name)
		{
			Dictionary<string, MethodInfo> map;
			if (!methodCache.TryGetValue(type, out map)) methodCache[type] = map = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!map.TryGetValue(name, out m))
			{
				for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
				map[name] = m;
			}
			return m;
		}

		internal static object CallByName(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		static void Send(MonoBehaviour mb, string message)
		{
			object r = CallByName(mb, message, null);
			if (r is IEnumerator routine) StartCoroutine(mb, routine);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			Coroutine co = new Coroutine(owner, routine);
			owner.coroutines.Add(co);
			running.Add(co);
			co.Advance();
			return co;
		}

		internal static void CoroutineEnded(Coroutine co)
		{
			running.Remove(co);
			co.owner.coroutines.Remove(co);
		}

		/// <summary>Network or thread work that a frame waits for, so that it takes no virtual time.</summary>
		public static void AddPending(Task task) { lock (pending) pending.Add(task); }

		static void WaitPending()
		{
			Task[] tasks;
			lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
			foreach (Task t in tasks)
			{
				try { t.Wait(TimeSpan.FromSeconds(60)); } catch (Exception) { }
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (Object.IsNull(obj)) return;
			toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go) DestroyObject(go);
			else if (obj is Transform tr) DestroyObject(tr.go);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) End(mb);
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.go);
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) End(mb);
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
			roots.Remove(go);
		}

		static void End(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
			if (mb.awakened) Send(mb, "OnDestroy");
			foreach (Coroutine co in mb.coroutines.ToArray()) co.Stop();
			mb.destroyed = true;
			behaviours.Remove(mb);
		}

		/// <summary>One frame: Start, Update, coroutines, LateUpdate, OnGUI, then the frame's destroys and level loads.</summary>
		public static void RunFrame()
		{
			WaitPending();
			Time.BeginFrame(Step);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && mb.enabledValue && Live(mb)) { mb.started = true; Send(mb, "Start"); }
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.enabledValue && Live(mb)) Send(mb, "Update");
			foreach (Coroutine co in running.ToArray())
				if (co.Ready()) co.Advance();
			UI.Graphic.TickFades();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.enabledValue && Live(mb)) Send(mb, "LateUpdate");
			GUI.Controls.Clear();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.enabledValue && Live(mb)) Send(mb, "OnGUI");
			foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
				if (d.Value <= Time.time) { toDestroy.Remove(d); DestroyNow(d.Key); }
			if (levelToLoad >= 0)
			{
				int level = levelToLoad;
				levelToLoad = -1;
				foreach (GameObject root in roots.ToArray())
					if (!root.dontDestroy) DestroyObject(root);
				LevelLoader?.Invoke(level);
			}
		}

		internal static void LoadLevel(int level) { levelToLoad = level; }

		/// <summary>Ends every object and forgets all state, as a fresh start of the host would.</summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray()) DestroyObject(root);
			roots.Clear();
			behaviours.Clear();
			running.Clear();
			toDestroy.Clear();
			lock (pending) pending.Clear();
			levelToLoad = -1;
			Time.Reset();
			Input.Reset();
			UI.Graphic.ResetFades();
			Resources.Reset();
			AssetBundle.open.Clear();
			Application.OpenedUrls.Clear();
			lock (AudioSource.Played) AudioSource.Played.Clear();
			if (!started) RunInitializeOnLoad();
		}

		static bool started;

		/// <summary>The app's start: each static method of the scripts marked [RuntimeInitializeOnLoadMethod] runs once.</summary>
		static void RunInitializeOnLoad()
		{
			started = true;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if (Array.Exists(a.GetReferencedAssemblies(), n => n.Name == typeof(Engine).Assembly.GetName().Name))
					foreach (Type t in a.GetTypes())
						foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
							if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) m.Invoke(null, null);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get { return true; } }
		public virtual float progress { get { return isDone ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		float resumeTime;
		int resumeFrame;
		internal bool done;
		internal IEnumerator Root { get; private set; }

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			Root = routine;
			stack.Push(routine);
		}

		internal void Stop()
		{
			if (done) return;
			done = true;
			Engine.CoroutineEnded(this);
		}

		internal bool Ready()
		{
			if (done) return false;
			object w = waitingOn;
			if (w is WaitForSeconds) return Time.time >= resumeTime;
			if (w is Coroutine c) return c.done;
			if (w is AsyncOperation op) return op.isDone;
			if (w is WWW www) return www.isDone;
			return Time.frameCount >= resumeFrame;
		}

		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				waitingOn = y;
				resumeFrame = Time.frameCount + 1;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is WaitForSeconds ws) resumeTime = Time.time + ws.seconds;
				if (y is Coroutine c && c.done) continue;
				return;
			}
		}
	}
}
