// Stand-in for what Unity's scenes, prefabs and serialization would supply. Scenes and prefabs are
// not here, so a placeholder plays their part (DESIGN.md, "The engine stand-in"): a created
// component's empty serialized fields get blank assets or child objects named after the field, and
// Instantiate clones a tree, copying the serialized fields and pointing references into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		static readonly Stack<Type> building = new Stack<Type>();

		internal static bool IsEngineType(Type t) { return t.Assembly == typeof(GameObject).Assembly; }

		/// <summary>Rule 3: a placeholder object that lacks an engine component gets it when asked, as does the
		/// project's own kind of an engine control (a DialRect is a ScrollRect).</summary>
		internal static bool MayAdd(Type t)
		{
			if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
			Type b = t;
			while (!IsEngineType(b)) b = b.BaseType;
			return b == t || (!b.IsAbstract && b != typeof(MonoBehaviour));
		}

		internal static Transform NewChild(Transform parent, string name, bool template = false)
		{
			// A name that the prefab table gives as a path ("Scroll/Content") sits under placeholder children of those names.
			bool path = name.IndexOf('/') > 0;
			for (int slash; (slash = name.IndexOf('/')) > 0; name = name.Substring(slash + 1))
				parent = parent.Find(name.Substring(0, slash)) ?? NewChild(parent, name.Substring(0, slash));
			// A child that a path or an earlier Find already made is the same object.
			if (path || (!template && parent != null && parent.go.placeholder))
				foreach (Transform c in parent.children)
					if (c.name == name) return c;
			GameObject go = new GameObject(name, false);
			go.placeholder = true;
			go.template = template;
			go.activeSelfValue = !template;
			// A prefab is an asset of its own, outside the tree that holds it: destroying or cloning that tree leaves it be.
			if (!template) go.transform.SetParent(parent, false);
			return go.transform;
		}

		internal static GameObject NewAsset(string name, Type root)
		{
			GameObject go = new GameObject(name, false);
			go.placeholder = true;
			if (root != null) go.AddComponent(root);
			return go;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in a.GetTypes())
					if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) return t;
			return null;
		}

		/// <summary>The fields that Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (Serializable(f.FieldType)) yield return f;
				}
		}

		internal static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return IsEngineType(t) ? t.IsValueType || typeof(Events.UnityEventBase).IsAssignableFrom(t) : t.IsDefined(typeof(SerializableAttribute), false);
		}

		static bool IsPlainClass(Type t)
		{
			return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
		}

		/// <summary>Rule 1: each empty serialized field of a created component gets a placeholder.</summary>
		internal static void Fill(Component c)
		{
			Type t = c.GetType();
			if (IsEngineType(t) || building.Contains(t)) return;
			building.Push(t);
			try { FillFields(c, t, c.transform, t.Name, 0); AddButtons(c, t); }
			finally { building.Pop(); }
		}

		/// <summary>The buttons that the prefab table says the component's scene or prefab holds, each calling a method of it.</summary>
		static void AddButtons(Component c, Type t)
		{
			foreach (string[] b in Engine.Buttons)
			{
				if (b[0] != t.Name) continue;
				Transform at = c.transform;
				if (b[1].Length > 0)
					foreach (string name in b[1].Split('/'))
						at = at.Find(name) ?? NewChild(at, name);
				UI.Button button = at.GetComponent<UI.Button>() ?? at.gameObject.AddComponent<UI.Button>();
				button.onClick.persistent.Add(new Events.PersistentCall { Target = c, Method = b[2], Argument = b.Length > 3 ? b[3] : null });
			}
		}

		static void FillFields(object target, Type type, Transform owner, string owningType, int depth)
		{
			if (depth > 6) return;
			foreach (FieldInfo f in SerializedFields(type))
			{
				if (f.IsDefined(typeof(HideInInspector), true)) continue;
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				string key = owningType + "." + f.Name;
				string name;
				if (!Engine.PlaceholderNames.TryGetValue(key, out name)) name = f.Name;
				if (typeof(Object).IsAssignableFrom(ft) && Engine.ParentRefs.Contains(key))
				{
					if (Object.IsNull(value as Object))
						for (Transform t = owner; t != null && Object.IsNull(f.GetValue(target) as Object); t = t.parent) f.SetValue(target, t.gameObject.GetComponentNoAdd(ft));
				}
				else if (typeof(Object).IsAssignableFrom(ft))
				{
					if (Object.IsNull(value as Object)) f.SetValue(target, Make(ft, name, owner, Engine.SceneChildren.Contains(key)));
				}
				else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
				{
					Type elem = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
					IList list = value as IList;
					int length;
					if ((list != null && list.Count > 0) || !Engine.ArrayLengths.TryGetValue(key, out length))
					{
						if (list == null) f.SetValue(target, ft.IsArray ? Array.CreateInstance(elem, 0) : Activator.CreateInstance(ft));
						continue;
					}
					IList made = ft.IsArray ? (IList)Array.CreateInstance(elem, length) : (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < length; i++)
					{
						object item = null;
						// An item may have a name of its own ("Type.field[i]"); else the field's name and its index.
						string itemName;
						if (!Engine.PlaceholderNames.TryGetValue(key + "[" + i + "]", out itemName)) itemName = name + i;
						if (typeof(Object).IsAssignableFrom(elem)) item = Make(elem, itemName, owner, false);
						else if (IsPlainClass(elem)) { item = Activator.CreateInstance(elem, true); FillFields(item, elem, owner, elem.Name, depth + 1); }
						else if (elem.IsValueType) item = Activator.CreateInstance(elem);
						if (ft.IsArray) made[i] = item; else made.Add(item);
					}
					f.SetValue(target, made);
				}
				else if (IsPlainClass(ft))
				{
					if (value == null) f.SetValue(target, value = Activator.CreateInstance(ft, true));
					FillFields(value, ft, owner, ft.Name, depth + 1);
				}
			}
		}

		static object Make(Type ft, string name, Transform owner, bool sceneChild)
		{
			Type root;
			if (ft == typeof(GameObject))
			{
				// A GameObject field's prefab whose root component the table names sleeps like a project component's.
				if (!Engine.Prefabs.TryGetValue(name, out root) || root == null || building.Contains(root))
				{
					// A prefab with inner parts sleeps too.
					GameObject plain = NewChild(owner, name, Resources.HasParts(name) && !sceneChild).gameObject;
					Resources.Dress(plain, name);
					return plain;
				}
				GameObject prefab = NewChild(owner, name, !IsEngineType(root) && !sceneChild).gameObject;
				prefab.AddComponent(root);
				Resources.Dress(prefab, name);
				return prefab;
			}
			if (typeof(Component).IsAssignableFrom(ft))
			{
				// The prefab table may name the prefab's own root component, a kind of the field's type.
				if (Engine.Prefabs.TryGetValue(name, out root) && root != null && ft.IsAssignableFrom(root)) ft = root;
				if (ft.IsAbstract || ft.IsInterface || building.Contains(ft)) return null;
				// A project component held by a field stands for a prefab: it sleeps until it is instantiated,
				// unless the prefab table names it a part of the object that holds it.
				Transform child = NewChild(owner, name, !IsEngineType(ft) && !sceneChild);
				if (typeof(Transform).IsAssignableFrom(ft)) return child;
				Component made = child.gameObject.AddComponent(ft);
				Resources.Dress(child.gameObject, name);
				return made;
			}
			if (ft == typeof(TextAsset)) return new TextAsset("") { objectName = name };
			return Resources.Art(name, ft);
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.objectName = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(source, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map, true);
			clone.objectName = source.name + "(Clone)";
			if (source.template) clone.activeSelfValue = true;
			clone.template = false;
			if (parent != null) clone.transform.SetParent(parent, false);
			else
			{
				Engine.EnterScene(clone);
				Engine.roots.Add(clone);
				Engine.Refresh(clone);
			}
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject g = new GameObject(src.name, false);
			g.placeholder = src.placeholder;
			// A prefab placeholder inside a cloned scene still sleeps until it is instantiated itself.
			g.template = src.template;
			g.activeSelfValue = src.activeSelfValue;
			g.layer = src.layer;
			map[src] = g;
			map[src.rect] = g.rect;
			pairs.Add(new KeyValuePair<Component, Component>(src.rect, g.rect));
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = g;
				if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
				g.components.Add(copy);
				Engine.Register(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.rect.children)
			{
				GameObject cc = CloneTree(child.go, map, pairs);
				cc.rect.parentTransform = g.rect;
				g.rect.children.Add(cc.rect);
			}
			return g;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, bool engineAll)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized) continue;
					bool engine = Placeholders.IsEngineType(t);
					if (engine ? !engineAll : (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || !Placeholders.Serializable(f.FieldType))) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map));
				}
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object o) return map.TryGetValue(o, out mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is Events.UnityEventBase e)
			{
				Events.UnityEventBase copy = (Events.UnityEventBase)Activator.CreateInstance(t, true);
				foreach (Events.PersistentCall p in e.persistent)
					copy.persistent.Add(new Events.PersistentCall { Target = (Object)Copy(p.Target, map), Method = p.Method, Argument = p.Argument });
				return copy;
			}
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) copy.Add(Copy(item, map));
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !Placeholders.IsEngineType(t))
			{
				object copy = Activator.CreateInstance(t, true);
				CopyFields(v, copy, t, map, false);
				return copy;
			}
			return v;
		}
	}
}
