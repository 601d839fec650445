// Stand-in for the Unity engine's built-in components and attributes that the game's scripts use:
// Camera, Canvas, CanvasRenderer, CanvasGroup, SpriteRenderer, Animator, ParticleSystem and
// AudioSource. Nothing is drawn or heard: they keep their values, and AudioSource records what plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52 }

	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		/// <summary>
		/// Camera.main returns whatever camera FindObjectOfType finds and ignores tags, unlike
		/// Unity, which returns the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
	}

	public sealed class Canvas : Behaviour { }

	public sealed class CanvasRenderer : Component
	{
		internal float alpha = 1f;
		public float GetAlpha() { return alpha; }
		public void SetAlpha(float a) { alpha = a; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1f;
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void Play(string stateName) { parameters["state"] = stateName; }
	}

	public sealed class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>Sound is a device: a source only records what it plays and at what volume.</summary>
	public sealed class AudioSource : Behaviour
	{
		/// <summary>Every start of a clip, as "object: clip @volume", for the host's log.</summary>
		public static readonly List<string> Played = new List<string>();
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake;
		public float time;
		/// <summary>
		/// In this stub isPlaying stays true after Play until Stop is called, because no clip ever
		/// ends here; in Unity it turns false when a clip that does not loop finishes.
		/// </summary>
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			if (isPlaying) Record(clip, volume);
		}
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) Record(c, volume * volumeScale); }
		public void Stop() { isPlaying = false; }
		void Record(AudioClip c, float v)
		{
			string line = name + ": " + c.name + " @" + v.ToString("0.##");
			lock (Played) Played.Add(line);
			Debug.Log("[Audio] " + line);
		}
	}
}
