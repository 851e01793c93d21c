// Engine stand-in: plain replacements for Unity's UI, events and event system, written from how
// the game's scripts and the example's scenes use them. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) Engine.Guard(() => a()); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) Engine.Guard(() => a(arg0)); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		/// <summary>Where CrossFadeColor is heading; the colour itself is left alone, as in Unity.</summary>
		public Color crossFadeColor { get; private set; } = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => crossFadeColor = targetColor;
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		float fill = 1;
		public Sprite sprite;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float current;
		public float minValue = 0, maxValue = 1;
		public SliderEvent onValueChanged = new SliderEvent();
		/// <summary>As in Unity, setting a new value runs onValueChanged.</summary>
		public float value
		{
			get => current;
			set
			{
				float v = value < minValue ? minValue : value > maxValue ? maxValue : value;
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		static EventSystem currentSystem;
		public static EventSystem current => currentSystem;
		public GameObject currentSelectedGameObject { get; internal set; }
		/// <summary>Nothing is drawn, so the pointer is never over the UI.</summary>
		public bool IsPointerOverGameObject() => false;
		public bool IsPointerOverGameObject(int pointerId) => false;
		internal override void OnWake() => currentSystem = this;
	}
}
