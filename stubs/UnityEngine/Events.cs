// Stand-in for Unity's event types (UnityEngine.Events), its pointer event system
// (UnityEngine.EventSystems: the handler interfaces, and PointerInput through which the host taps
// and drags), UnityEngine.SceneManagement and UnityEngine.SocialPlatforms.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>A call that a scene or prefab sets up in the editor: a method of a component, by name, with its argument.</summary>
	internal sealed class PersistentCall
	{
		public Object Target;
		public string Method;
		public string Argument;

		public void Invoke()
		{
			if (Object.IsNull(Target)) return;
			for (Type t = Target.GetType(); t != null; t = t.BaseType)
				foreach (System.Reflection.MethodInfo m in t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					System.Reflection.ParameterInfo[] ps = m.GetParameters();
					if (m.Name != Method || ps.Length != (Argument == null ? 0 : 1)) continue;
					object[] args = Argument == null ? null : new[] { ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, Argument) : Convert.ChangeType(Argument, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
					try { m.Invoke(Target, args); }
					catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
					return;
				}
			throw new MissingMethodException(Target.GetType().Name, Method);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		/// <summary>The editor-set calls; they survive Instantiate, pointed at the clone's objects.</summary>
		[NonSerialized] internal readonly List<PersistentCall> persistent = new List<PersistentCall>();
		protected void InvokePersistent() { foreach (PersistentCall p in persistent.ToArray()) p.Invoke(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { InvokePersistent(); foreach (UnityAction c in calls.ToArray()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;
		public Camera pressEventCamera;
		public GameObject pointerPress;
		public bool dragging;
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	/// <summary>The host's pointer: events go to the nearest handler up the hierarchy, as Unity's event system sends them.</summary>
	public static class PointerInput
	{
		static T Handler<T>(GameObject go) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.components.ToArray())
					if (c is T h && !(c is Behaviour b && !b.isActiveAndEnabled)) return h;
			return null;
		}

		static PointerEventData Data(GameObject go)
		{
			// screen pixels from the bottom left: the stand-in's world origin is the screen's centre
			Vector3 p = go.transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			return new PointerEventData { position = new Vector2(p.x, p.y), pressPosition = new Vector2(p.x, p.y), pointerPress = go };
		}

		/// <summary>Calls a handler as Unity's event system does: an exception that it throws is logged and the game goes on.</summary>
		internal static void Send(Action call)
		{
			try { call(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		/// <summary>Pointer down, up and click on an active object; false when nothing there takes a tap.</summary>
		public static bool Tap(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return false;
			PointerEventData data = Data(go);
			IPointerDownHandler down = Handler<IPointerDownHandler>(go);
			IPointerUpHandler up = Handler<IPointerUpHandler>(go);
			IPointerClickHandler click = Handler<IPointerClickHandler>(go);
			Send(() => down?.OnPointerDown(data));
			Send(() => up?.OnPointerUp(data));
			Send(() => click?.OnPointerClick(data));
			return down != null || up != null || click != null;
		}

		/// <summary>Begin drag, one drag by (dx, dy) and end drag on an active object.</summary>
		public static bool Drag(GameObject go, float dx, float dy)
		{
			if (go == null || !go.activeInHierarchy) return false;
			PointerEventData data = Data(go);
			data.dragging = true;
			Send(() => Handler<IBeginDragHandler>(go)?.OnBeginDrag(data));
			data.delta = new Vector2(dx, dy);
			data.position += data.delta;
			IDragHandler drag = Handler<IDragHandler>(go);
			Send(() => drag?.OnDrag(data));
			Send(() => Handler<IEndDragHandler>(go)?.OnEndDrag(data));
			return drag != null;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { Application.LoadLevel(sceneBuildIndex); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }
}
