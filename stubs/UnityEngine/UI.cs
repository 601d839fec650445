// Stand-in for Unity's UI package (UnityEngine.UI): the components keep their values, Button and
// Toggle run their events when the host taps them, and CrossFadeAlpha moves alpha over time.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		class Fade { public Graphic g; public float from, to, duration, elapsed; public bool unscaled; }
		static readonly List<Fade> fades = new List<Fade>();

		public Color color = Color.white;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }

		/// <summary>Moves the renderer's alpha to alpha over duration seconds (at once when duration is 0).</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			fades.RemoveAll(f => f.g == this);
			if (duration <= 0f) { canvasRenderer.alpha = alpha; return; }
			fades.Add(new Fade { g = this, from = canvasRenderer.alpha, to = alpha, duration = duration, unscaled = ignoreTimeScale });
		}
		public void SetNativeSize() { }

		internal static void TickFades()
		{
			foreach (Fade f in fades.ToArray())
			{
				if (!f.g) { fades.Remove(f); continue; }
				f.elapsed += f.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
				float t = Mathf.Clamp01(f.elapsed / f.duration);
				f.g.canvasRenderer.alpha = f.from + (f.to - f.from) * t;
				if (t >= 1f) fades.Remove(f);
			}
		}
		internal static void ResetFades() { fades.Clear(); }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		/// <summary>
		/// Hides Graphic.SetNativeSize with new instead of overriding it, so a call through a
		/// Graphic reference runs the empty base here, while in Unity the Image override runs.
		/// </summary>
		public new void SetNativeSize()
		{
			if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
		public float lineSpacing = 1f;
		/// <summary>
		/// Sizes are character count times fontSize (5 characters at 14 give 70) and line count
		/// times fontSize and lineSpacing, where Unity measures the font's glyphs.
		/// </summary>
		public float preferredWidth { get { return text.Length * fontSize; } }
		public float preferredHeight { get { return (text.Split('\n').Length) * fontSize * lineSpacing; } }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public Image image
		{
			get { return targetGraphic as Image ?? GetComponent<Image>(); }
			set { targetGraphic = value; }
		}
		public bool IsInteractable() { return interactable && enabled; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on;
		public bool isOn
		{
			get { return on; }
			set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
		}
		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}

	public class InputField : Selectable
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public ContentType contentType;
		public int characterLimit;
		public Text textComponent;
		public Graphic placeholder;
		string value = "";
		public string text
		{
			get { return value; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (this.value == v) return;
				this.value = v;
				// The label shows the text; a field of a scene or prefab that is not here has Unity's default child "Text".
				Text label = textComponent != null ? textComponent : (gameObject.isPlaceholder ? transform.Find("Text").GetComponent<Text>() : null);
				if (label != null) label.text = v;
			}
		}
		/// <summary>What the host does when the player types: the text is set, then editing ends.</summary>
		public void Type(string typed)
		{
			PointerInput.Send(() => text = typed);
			PointerInput.Send(() => onEndEdit.Invoke(text));
		}
	}

	public class Slider : Selectable, IDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue;
		public float maxValue = 1f;
		public Direction direction;
		float current;
		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (current == v) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
		public float normalizedValue
		{
			get { return maxValue == minValue ? 0f : (value - minValue) / (maxValue - minValue); }
			set { this.value = minValue + (maxValue - minValue) * value; }
		}
		/// <summary>The handle follows the pointer: a drag along the slider's length moves the value by that share of it.</summary>
		public void OnDrag(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			Vector2 size = ((RectTransform)transform).sizeDelta;
			// Unity places the value at the pointer's position within the rect; this stub adds the
			// drag delta as a share of sizeDelta, so a 50-unit drag on a 200-wide left-to-right
			// slider adds 0.25.
			float share = direction == Direction.LeftToRight || direction == Direction.RightToLeft ? eventData.delta.x / size.x : eventData.delta.y / size.y;
			if (direction == Direction.RightToLeft || direction == Direction.TopToBottom) share = -share;
			normalizedValue += share;
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		public ScrollEvent onValueChanged = new ScrollEvent();
		float current;
		public float value
		{
			get { return current; }
			set { float v = Mathf.Clamp01(value); if (current == v) return; current = v; onValueChanged.Invoke(v); }
		}
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public RectTransform content;
		public bool horizontal = true;
		public bool vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public Vector2 velocity;
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null) return;
			Vector2 d = new Vector2(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
			// Content moves by the raw delta with no limit, whatever movementType says, and
			// velocity stays unset, unlike Unity, which applies elastic or clamped bounds and
			// inertia.
			content.anchoredPosition += d;
		}
		public virtual void OnEndDrag(PointerEventData eventData) { velocity = Vector2.zero; }
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public int vertical { get { return top + bottom; } }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment;
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
		public bool childForceExpandWidth = true;
		public bool childForceExpandHeight = true;
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class LayoutElement : UIBehaviour
	{
		public float minWidth = -1, minHeight = -1;
	}

	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit;
		public FitMode verticalFit;
	}
}
