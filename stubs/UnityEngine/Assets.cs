// Stand-in for the Unity engine's assets: Sprite, Texture2D, TextAsset, AudioClip, Resources (text
// files under Resources/, blank art, prefabs from the Player's table) and AssetBundle, which is a zip
// whose entries are its assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public sealed class Texture2D : Object { }

	public sealed class Sprite : Object
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>A blank sprite: the art is not here, only its name.</summary>
		public static Sprite Blank(string name) { return new Sprite { objectName = name }; }
	}

	public sealed class TextAsset : Object
	{
		readonly string content;
		public TextAsset(string text) { content = text ?? ""; }
		public string text { get { return content; } }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(content); } }
	}

	public sealed class AudioClip : Object
	{
		public float length = 1f;
		public static AudioClip Blank(string name) { return new AudioClip { objectName = name }; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> prefabAssets = new Dictionary<string, GameObject>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>A text file under Resources/ gives a TextAsset, a prefab of the table a placeholder object, anything else blank art.</summary>
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(Engine.ResourcesRoot, path + ".txt");
			if ((type == typeof(TextAsset) || type == typeof(Object)) && File.Exists(file))
				return new TextAsset(File.ReadAllText(file));
			if (type == typeof(TextAsset)) return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || (type == typeof(Object) && Engine.Prefabs.ContainsKey(path)))
			{
				GameObject prefab = Prefab(path);
				if (prefab == null) return null;
				return type == typeof(GameObject) || type == typeof(Object) ? (Object)prefab : prefab.GetComponent(type);
			}
			return Art(Path.GetFileName(path), type);
		}

		internal static Object Art(string name, Type type)
		{
			if (type == typeof(AudioClip)) return AudioClip.Blank(name);
			if (type == typeof(Sprite) || type == typeof(Object)) return Sprite.Blank(name);
			return null;
		}

		/// <summary>The prefab asset at a path: a sleeping placeholder object whose root component the table names.</summary>
		static GameObject Prefab(string path)
		{
			GameObject go;
			if (prefabAssets.TryGetValue(path, out go) && go) return go;
			Type root;
			if (!Engine.Prefabs.TryGetValue(path, out root)) return null;
			go = Placeholders.NewAsset(Path.GetFileName(path), root);
			Dress(go, path);
			prefabAssets[path] = go;
			return go;
		}

		internal static bool HasParts(string key)
		{
			foreach (KeyValuePair<string, Type> part in Engine.PrefabParts)
				if (part.Key.StartsWith(key + ":")) return true;
			return false;
		}

		/// <summary>What the table says a prefab holds beyond its root component: components on children, the root's
		/// string fields, and buttons whose onClick the editor wired to a method of the button's own component or the root's.</summary>
		internal static void Dress(GameObject go, string key)
		{
			foreach (KeyValuePair<string, Type> part in Engine.PrefabParts)
				if (part.Key.StartsWith(key + ":")) go.transform.Find(part.Key.Substring(key.Length + 1)).gameObject.AddComponent(part.Value);
			foreach (string empty in Engine.EmptyChildren)
				if (empty.StartsWith(key + ":")) go.transform.Find(empty.Substring(key.Length + 1)).gameObject.placeholder = false;
			Component root = go.GetComponent<MonoBehaviour>();
			if (root == null) return;
			foreach (KeyValuePair<string, string> value in Engine.PrefabValues)
				if (value.Key.StartsWith(key + ":"))
				{
					// "prefab:field" is a string field of the root; "prefab:child path:Type.field" a field of that child's component.
					string[] at = value.Key.Substring(key.Length + 1).Split(':');
					if (at.Length == 1) { root.GetType().GetField(at[0]).SetValue(root, value.Value); continue; }
					string[] member = at[1].Split('.');
					Component c = Array.Find(go.transform.Find(at[0]).gameObject.GetComponents<Component>(), x => x.GetType().Name == member[0]);
					System.Reflection.FieldInfo f = null;
					for (Type t = c.GetType(); f == null; t = t.BaseType) f = t.GetField(member[1]);
					f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value.Value) : Convert.ChangeType(value.Value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
				}
			foreach (KeyValuePair<string, string> call in Engine.PrefabCalls)
				if (call.Key.StartsWith(key + ":"))
				{
					string child = call.Key.Substring(key.Length + 1);
					// The call goes to the button object's own component that has the method, else to the prefab's root component.
					GameObject target = child.Length == 0 ? go : go.transform.Find(child).gameObject;
					Component callee = root;
					foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
						if (mb.GetType().GetMethod(call.Value, Type.EmptyTypes) != null) callee = mb;
					target.GetComponent<UI.Button>().onClick.persistent.Add(new Events.PersistentCall { Target = callee, Method = call.Value });
				}
		}

		public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }
		/// <summary>A sliced sheet gives one blank sprite per name that the host lists; a prefab folder its prefabs.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			if (typeof(T) == typeof(Sprite) || typeof(T) == typeof(Object))
				foreach (string n in Engine.SheetNames(path)) list.Add(Sprite.Blank(n) as T);
			int count;
			if (list.Count == 0 && Engine.PrefabCounts.TryGetValue(path, out count))
			{
				for (int i = 0; i < count; i++)
				{
					// An item's own entry in the table (path/i) may name another root component than the folder's.
					string key = path + "/" + i;
					Type root;
					if (!Engine.Prefabs.TryGetValue(key, out root)) root = Engine.Prefabs[path];
					GameObject go;
					if (!prefabAssets.TryGetValue(key, out go) || !go)
					{
						prefabAssets[key] = go = Placeholders.NewAsset(Path.GetFileName(path) + "_" + i, root);
						Dress(go, key);
					}
					object item = typeof(T) == typeof(GameObject) ? (object)go : go.GetComponent(typeof(T));
					if (item != null) list.Add((T)item);
				}
			}
			return list.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		internal static void Reset() { prefabAssets.Clear(); }
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>A bundle is a zip: .txt/.bytes/.json/.csv entries are text assets, .prefab entries objects
	/// (lines "component=Type", "layer=N", "field=sprite,sprite" and "field=text entry"), other entries blank art named after the entry.</summary>
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		internal static readonly List<AssetBundle> open = new List<AssetBundle>();

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			if (binary == null) return null;
			AssetBundle bundle = new AssetBundle();
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						using (MemoryStream ms = new MemoryStream())
						{
							using (Stream s = e.Open()) s.CopyTo(ms);
							bundle.entries[e.FullName] = ms.ToArray();
						}
					}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("AssetBundle: not a bundle");
				return null;
			}
			open.Add(bundle);
			return bundle;
		}
		public static AssetBundle LoadFromFile(string path)
		{
			return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null;
		}

		public Object mainAsset { get { return null; } }
		public bool Contains(string name) { return Entry(name) != null; }

		string Entry(string name)
		{
			foreach (string key in entries.Keys)
			{
				string file = Path.GetFileName(key);
				if (string.Equals(file, name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
					return key;
			}
			return null;
		}

		public Object Load(string name) { return Load(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type) { return Load(name, type); }
		public Object Load(string name, Type type)
		{
			string key = Entry(name);
			if (key == null) return null;
			Object asset;
			if (!loaded.TryGetValue(key, out asset) || !asset) loaded[key] = asset = Make(key, name);
			if (type == typeof(Object) || type.IsInstanceOfType(asset)) return asset;
			if (asset is Texture2D tex && type == typeof(Sprite)) return Sprite.Blank(tex.name);
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest { asset = Load(name, type) }; }

		Object Make(string key, string name)
		{
			string ext = Path.GetExtension(key).ToLowerInvariant();
			string text = Encoding.UTF8.GetString(entries[key]);
			if (ext == ".txt" || ext == ".bytes" || ext == ".json" || ext == ".csv" || ext == ".xml")
				return new TextAsset(text) { objectName = name };
			if (ext == ".prefab")
			{
				Type root = null;
				int layer = 0;
				List<string[]> sprites = new List<string[]>();
				foreach (string line in text.Split('\n'))
				{
					string[] kv = line.Trim().Split(new[] { '=' }, 2);
					if (kv.Length < 2) continue;
					if (kv[0] == "component") root = Placeholders.FindType(kv[1]);
					else if (kv[0] == "layer") int.TryParse(kv[1], out layer);
					else sprites.Add(kv);
				}
				if (root == null) Engine.Prefabs.TryGetValue(name, out root);
				GameObject go = Placeholders.NewAsset(Path.GetFileNameWithoutExtension(key), root);
				go.layer = layer;
				// "field=a,b" fills the root component's sprite array with blank sprites of those names (a character's faces);
				// "field=name" points its text asset field at this bundle's entry of that name.
				foreach (string[] kv in sprites)
				{
					System.Reflection.FieldInfo f = root == null ? null : root.GetField(kv[0]);
					if (f != null && f.FieldType == typeof(Sprite[])) f.SetValue(go.GetComponent(root), Array.ConvertAll(kv[1].Split(','), n => Sprite.Blank(n.Trim())));
					if (f != null && f.FieldType == typeof(TextAsset)) f.SetValue(go.GetComponent(root), Load(kv[1], typeof(TextAsset)));
				}
				return go;
			}
			if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") return AudioClip.Blank(name);
			return new Texture2D { objectName = Path.GetFileNameWithoutExtension(key) };
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in loaded.Values) Engine.DestroyNow(o);
			loaded.Clear();
			entries.Clear();
			open.Remove(this);
			destroyed = true;
		}
	}
}
