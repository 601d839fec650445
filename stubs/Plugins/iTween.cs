// Stand-in for iTween (the tweening plug-in): MoveTo, MoveAdd, RotateTo, ScaleTo and ValueTo with the
// hash keys the game's scripts pass. A tween is a component on its target that moves the values over
// the engine's virtual clock with its easing, then calls its callbacks; hash keys are read
// regardless of case.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad, easeInOutSine, easeOutExpo }
	public enum LoopType { none, pingPong }

	enum Kind { Move, MoveAdd, Rotate, Scale, Value }

	Kind kind;
	Dictionary<string, object> args;
	EaseType easeType;
	LoopType loopType;
	bool begun, ended, reverse, isLocal;
	float duration, elapsed;
	Vector4 from, to;
	Type valueType;

	/// <summary>A hash from key, value pairs.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Moves to x, y, z (those given) in world space, or local space with "islocal".</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	/// <summary>Moves the local position by x, y, z.</summary>
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, Kind.MoveAdd, args); }
	/// <summary>Turns to the Euler angles x, y, z (those given) by the shortest way.</summary>
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
	/// <summary>Scales the local scale to x, y, z (those given).</summary>
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
	/// <summary>Moves a value (float, Vector2, Vector3 or Color) from "from" to "to" and hands each step to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	/// <summary>Ends every tween of the target where it stands, without its oncomplete.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.End();
	}

	static void Launch(GameObject target, Kind kind, Hashtable table)
	{
		// A new tween of the same kind takes over from a running one.
		if (kind != Kind.Value)
			foreach (iTween old in target.GetComponents<iTween>())
				if (old.kind == kind) old.End();
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in table) t.args[e.Key.ToString()] = e.Value;
		t.easeType = t.args.TryGetValue("easetype", out object ease) && ease is EaseType et ? et : EaseType.easeOutExpo;
		t.loopType = t.args.TryGetValue("looptype", out object loop) && loop is LoopType lt ? lt : LoopType.none;
		t.isLocal = t.args.TryGetValue("islocal", out object local) && Convert.ToBoolean(local);
	}

	float? Number(string key)
	{
		object v;
		return args.TryGetValue(key, out v) && v != null ? Convert.ToSingle(v) : (float?)null;
	}

	void End()
	{
		ended = true;
		Destroy(this);
	}

	/// <summary>Takes the start values when the tween first runs, and its length from "speed" (units a second) or else "time".</summary>
	void Begin()
	{
		begun = true;
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				from = V4(isLocal ? tr.localPosition : tr.position);
				to = Given(from);
				break;
			case Kind.MoveAdd:
				from = V4(tr.localPosition);
				to = new Vector4(from.x + (Number("x") ?? 0f), from.y + (Number("y") ?? 0f), from.z + (Number("z") ?? 0f), 0f);
				break;
			case Kind.Rotate:
				from = V4(isLocal ? tr.localEulerAngles : tr.eulerAngles);
				to = Given(from);
				to = new Vector4(from.x + Turn(from.x, to.x), from.y + Turn(from.y, to.y), from.z + Turn(from.z, to.z), 0f);
				break;
			case Kind.Scale:
				from = V4(tr.localScale);
				to = Given(from);
				break;
			case Kind.Value:
				valueType = args["from"].GetType();
				from = Pack(args["from"]);
				to = Pack(args["to"]);
				break;
		}
		float? speed = Number("speed");
		if (speed != null && speed.Value > 0f)
		{
			float dx = to.x - from.x, dy = to.y - from.y, dz = to.z - from.z, dw = to.w - from.w;
			duration = Mathf.Sqrt(dx * dx + dy * dy + dz * dz + dw * dw) / speed.Value;
		}
		else duration = Number("time") ?? 1f;
	}

	Vector4 Given(Vector4 current)
	{
		return new Vector4(Number("x") ?? current.x, Number("y") ?? current.y, Number("z") ?? current.z, 0f);
	}

	static Vector4 V4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0f); }

	/// <summary>The shortest turn from angle a to angle b, in -180 … 180 degrees.</summary>
	static float Turn(float a, float b) { return ((b - a) % 360f + 540f) % 360f - 180f; }

	static Vector4 Pack(object v)
	{
		if (v is Vector2 v2) return new Vector4(v2.x, v2.y, 0f, 0f);
		if (v is Vector3 v3) return V4(v3);
		if (v is Color c) return new Vector4(c.r, c.g, c.b, c.a);
		return new Vector4(Convert.ToSingle(v), 0f, 0f, 0f);
	}

	object Unpack(Vector4 v)
	{
		if (valueType == typeof(Vector2)) return new Vector2(v.x, v.y);
		if (valueType == typeof(Vector3)) return new Vector3(v.x, v.y, v.z);
		if (valueType == typeof(Color)) return new Color(v.x, v.y, v.z, v.w);
		return v.x;
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	void Update()
	{
		if (ended) return;
		if (!begun) Begin();
		elapsed += Time.deltaTime;
		float p = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		float e = Ease(easeType, reverse ? 1f - p : p);
		Vector4 v = new Vector4(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e, from.w + (to.w - from.w) * e);
		Vector3 v3 = new Vector3(v.x, v.y, v.z);
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				if (isLocal) tr.localPosition = v3;
				else tr.position = v3;
				break;
			case Kind.MoveAdd: tr.localPosition = v3; break;
			case Kind.Rotate:
				if (isLocal) tr.localEulerAngles = v3;
				else tr.eulerAngles = v3;
				break;
			case Kind.Scale: tr.localScale = v3; break;
		}
		Callback("onupdate", kind == Kind.Value ? Unpack(v) : null);
		if (p < 1f || ended) return;
		if (loopType == LoopType.pingPong)
		{
			reverse = !reverse;
			elapsed = 0f;
			return;
		}
		End();
		Callback("oncomplete", null);
	}

	/// <summary>A callback is a method name, sent to the "…target" object (the tween's own by default), or a delegate.</summary>
	void Callback(string key, object value)
	{
		object callback;
		if (!args.TryGetValue(key, out callback) || callback == null) return;
		if (callback is Delegate d)
		{
			d.DynamicInvoke(d.Method.GetParameters().Length == 0 ? null : new[] { value });
			return;
		}
		object target;
		GameObject go = args.TryGetValue(key + "target", out target) && target is GameObject g ? g : gameObject;
		if (go != null) go.SendMessage(callback.ToString(), value);
	}
}
