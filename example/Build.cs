// Scene data helpers: make the objects the scenes hold, with blank placeholders for art and sound.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Build
{
	/// <summary>
	/// Components in types are attached by the GameObject constructor; with a parent,
	/// SetParent(parent, false) keeps the new object's default local position, rotation and scale
	/// relative to that parent.
	/// </summary>
	public static GameObject Obj(string name, Transform parent = null, params Type[] types)
	{
		var go = new GameObject(name, types);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject Ui(string name, Transform parent, params Type[] types)
	{
		// The RectTransform is passed to the constructor, and the other components are added only
		// after parenting, one per entry in types; an empty types gives a bare RectTransform
		// object such as a canvas or container.
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type t in types) go.AddComponent(t);
		return go;
	}

	public static Text Label(string name, Transform parent, string text = "")
	{
		Text t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Picture(string name, Transform parent, Sprite sprite = null)
	{
		Image image = Ui(name, parent, typeof(Image)).GetComponent<Image>();
		// A null sprite is replaced by a blank one named after the object.
		image.sprite = sprite ?? Blank(name);
		return image;
	}

	public static Button Button(string name, Transform parent, UnityAction onClick)
	{
		GameObject go = Ui(name, parent, typeof(Image), typeof(Button));
		go.GetComponent<Image>().sprite = Blank(name);
		Button button = go.GetComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	public static Slider Slider(string name, Transform parent, UnityAction<float> onChange)
	{
		Slider slider = Ui(name, parent, typeof(Slider)).GetComponent<Slider>();
		// Set before the listener is added, so this first value does not reach onChange.
		slider.value = 1;
		slider.onValueChanged.AddListener(onChange);
		return slider;
	}

	/// <summary>A panel waiting off screen at the given local x.</summary>
	public static GameObject Panel(string name, Transform parent, float offScreenX, params Type[] types)
	{
		GameObject panel = Ui(name, parent, types);
		panel.transform.localPosition = new Vector3(offScreenX, 0, 0);
		return panel;
	}

	public static Sprite Blank(string name)
	{
		Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		sprite.name = name;
		return sprite;
	}

	public static Texture2D Texture(string name) => new Texture2D(1, 1) { name = name };
	public static AudioClip[] Clips(string name, int count) => Enumerable.Range(1, count).Select(i => new AudioClip(name + i)).ToArray();

	public static void EventSystem() => Obj("EventSystem", null, typeof(EventSystem));

	public static Camera MainCamera(params Type[] scripts)
	{
		// The MainCamera tag is what Camera.main looks for.
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.AddComponent<Camera>();
		foreach (Type t in scripts) go.AddComponent(t);
		return go.GetComponent<Camera>();
	}

	/// <summary>
	/// Each channel is (i times a factor) mod 11 over 10, so it lies in 0 to 1 and repeats every
	/// 11: i = 1 gives (0.4, 0.9, 0.5), i = 2 gives (0.8, 0.7, 1.0).
	/// </summary>
	public static Color[] Colors(int count) => Enumerable.Range(1, count).Select(i => new Color(i * 37 % 11 / 10f, i * 53 % 11 / 10f, i * 71 % 11 / 10f)).ToArray();
}
