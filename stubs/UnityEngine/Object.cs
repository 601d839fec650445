// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour). Only what the game's scripts call, doing the plain real thing; Engine.cs runs it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent); }
		/// <summary>
		/// worldPositionStays is ignored, so this goes the same way as the two-argument form. In
		/// Unity, true keeps the clone's world position and false keeps its local one.
		/// </summary>
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Cloner.Instantiate(original, parent); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent); }

		public static void Destroy(Object obj) { Engine.ScheduleDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Engine.ScheduleDestroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// The root of the hierarchy is marked, so calling this on a child carries its whole
			// tree over. Unity acts only on root objects (or components on them) and gives a
			// warning for a child, which is then destroyed on load as usual.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Component c in Engine.LiveComponents())
				if (c is T t) return t;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Component c in Engine.LiveComponents())
				if (c is T t) list.Add(t);
			return list.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfValue = true;
		/// <summary>Part of the running hierarchy; false for prefab assets, which never run.</summary>
		[NonSerialized] internal bool inScene;
		/// <summary>Stands for an object that a scene or prefab would hold (DESIGN.md, placeholders).</summary>
		[NonSerialized] internal bool placeholder;
		/// <summary>A placeholder for a prefab held by a field: it sleeps, and Instantiate gives an active copy.</summary>
		[NonSerialized] internal bool template;
		[NonSerialized] internal bool dontDestroy;
		[NonSerialized] internal RectTransform rect;
		public int layer;

		public GameObject() : this("New Game Object", true) { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type c in components)
				if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
		}
		internal GameObject(string name, bool inScene)
		{
			objectName = name;
			// Every object gets a RectTransform as its transform, and AddComponent hands back this
			// same instance for any Transform type. In Unity, only UI objects carry a
			// RectTransform and others have a plain Transform.
			rect = new RectTransform();
			rect.go = this;
			components.Add(rect);
			this.inScene = inScene;
			if (inScene) Engine.roots.Add(this);
		}

		public Transform transform { get { return rect; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = rect; t != null; t = t.parentTransform)
					if (!t.go.activeSelfValue) return false;
				return true;
			}
		}
		public bool isPlaceholder { get { return placeholder; } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return rect;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponentNoAdd(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.Register(c);
			if (placeholder) Placeholders.Fill(c);
			Engine.Refresh(this);
			return c;
		}

		internal Component GetComponentNoAdd(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(Type type)
		{
			Component c = GetComponentNoAdd(type);
			// On a placeholder object, a missing component is added on demand when
			// Placeholders.MayAdd allows its type, so the call can give a new component where
			// Unity gives null. GetComponentInChildren and GetComponentInParent do the same.
			if (c == null && placeholder && Placeholders.MayAdd(type)) c = AddComponent(type);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T found = FindInChildren<T>(rect, includeInactive);
			if (found == null && placeholder && Placeholders.MayAdd(typeof(T))) found = (T)(object)AddComponent(typeof(T));
			return found;
		}
		static T FindInChildren<T>(Transform t, bool includeInactive)
		{
			if (!includeInactive && !t.go.activeInHierarchy) return default(T);
			foreach (Component c in t.go.components)
				if (!c.destroyed && c is T found) return found;
			foreach (Transform child in t.children)
			{
				T r = FindInChildren<T>(child, includeInactive);
				if (r != null) return r;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(rect, includeInactive, list);
			return list.ToArray();
		}
		static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.go.activeInHierarchy) return;
			foreach (Component c in t.go.components)
				if (!c.destroyed && c is T found) list.Add(found);
			foreach (Transform child in t.children) CollectInChildren(child, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			// Nothing checks activity here, so a component on an inactive object is returned,
			// where Unity's GetComponentInParent passes over inactive objects by default.
			for (Transform t = rect; t != null; t = t.parentTransform)
				foreach (Component c in t.go.components)
					if (!c.destroyed && c is T found) return found;
			if (placeholder && Placeholders.MayAdd(typeof(T))) return (T)(object)AddComponent(typeof(T));
			return default(T);
		}

		/// <summary>Finds an active object by name or by a path of names ("UI/App"), as Unity does.</summary>
		public static GameObject Find(string name)
		{
			bool anchored = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject root in Engine.roots.ToArray())
			{
				GameObject r = FindPath(root.rect, parts, anchored);
				if (r != null) return r;
			}
			return null;
		}
		static GameObject FindPath(Transform t, string[] parts, bool anchored)
		{
			if (!t.go.activeSelfValue || t.go.destroyed) return null;
			if (t.name == parts[parts.Length - 1])
			{
				Transform p = t;
				int i = parts.Length - 1;
				while (i > 0 && p.parentTransform != null && p.parentTransform.name == parts[i - 1]) { p = p.parentTransform; i--; }
				if (i == 0 && (!anchored || p.parentTransform == null)) return t.go;
			}
			if (anchored && t.parentTransform == null && parts.Length == 1) return null;
			foreach (Transform child in t.children.ToArray())
			{
				GameObject r = FindPath(child, parts, anchored);
				if (r != null) return r;
			}
			return null;
		}

		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb) Engine.CallByName(mb, methodName, value);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.rect; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (go != null) Engine.Refresh(go);
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awakened, onEnabled, started;
		[NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.CallByName(this, methodName, value) as IEnumerator;
			return routine == null ? null : StartCoroutine(routine);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.Root == routine) c.Stop();
		}
	}
}
