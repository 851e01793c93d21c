// Engine stand-in, host part (not Unity's API): what the program that runs the scripts does in
// Unity's place: register scenes and resources, load the first scene, run frames, feed this frame's
// input, press buttons, move sliders, send the app to the background, and reset for a test.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		public static bool QuitRequested;
		public static string OpenedUrl;
		/// <summary>Debug.Log lines go to standard error when this is set.</summary>
		public static bool Echo;
		public static readonly List<string> Log = new List<string>();
		public static IReadOnlyList<string> Errors => Engine.errors;
		public static IReadOnlyList<string> GuiLabels => GUILayout.labels;
		public static string ActiveScene => Engine.activeScene;
		/// <summary>One frame's length: the game's frame cap, else 60 a second.</summary>
		public static float FrameSeconds => Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60;

		internal static void Write(object message)
		{
			string text = message?.ToString() ?? "Null";
			Log.Add(text);
			if (Log.Count > 500) Log.RemoveAt(0);
			if (Echo) Console.Error.WriteLine(text);
		}

		public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
		public static void RegisterResource(string path, Object asset) => Engine.resources[path] = asset;

		/// <summary>Objects made inside build are assets (prefabs): outside the scene, never woken.</summary>
		public static GameObject Asset(Func<GameObject> build)
		{
			Engine.assetDepth++;
			try { return build(); }
			finally { Engine.assetDepth--; }
		}

		public static void LoadScene(string name)
		{
			Engine.pendingScene = name;
			Engine.EndOfFrame();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++) Engine.RunFrame(FrameSeconds);
			PlayerPrefs.Save();
		}

		public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / FrameSeconds - 1e-4));

		public static void Key(string key) => Input.keys.Add(key);

		/// <summary>This frame's mouse: where it is, whether the left button goes down or up, and the Mouse X / Y axes.</summary>
		public static void Mouse(Vector3 position, bool down, bool up, float axisX = 0, float axisY = 0)
		{
			Input.mousePosition = position;
			Input.mouseDown = down;
			Input.mouseUp = up;
			Input.axes["Mouse X"] = axisX;
			Input.axes["Mouse Y"] = axisY;
		}

		public static void Touches(params Touch[] touches) => Input.touches = touches;
		public static void PressGuiButton(string label) => GUILayout.pressed = label;

		public static bool Press(string name)
		{
			GameObject go = GameObject.Find(name);
			return go != null && Press(go);
		}

		/// <summary>As Unity's UI: the button becomes the selected object, then its onClick runs.</summary>
		public static bool Press(GameObject go)
		{
			Button button = go.GetComponent<Button>();
			if (button == null || !button.isActiveAndEnabled || !button.interactable) return false;
			if (EventSystem.current != null) EventSystem.current.currentSelectedGameObject = go;
			button.onClick.Invoke();
			return true;
		}

		public static bool Slide(string name, float value)
		{
			Slider slider = GameObject.Find(name)?.GetComponent<Slider>();
			if (slider == null || !slider.interactable) return false;
			slider.value = value;
			return true;
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in Engine.Behaviours().Where(b => b.awoken)) Engine.Call(b, "OnApplicationPause", paused);
			PlayerPrefs.Save();
		}

		public static IEnumerable<Text> ActiveTexts() => Engine.objects.Where(o => o.activeInHierarchy)
			.SelectMany(o => o.components).OfType<Text>().Where(t => t.enabled).ToList();

		/// <summary>Everything back to a new start: no objects, scenes or resources, time 0, prefs read again.</summary>
		public static void Reset(int seed = 1)
		{
			foreach (GameObject g in Engine.objects.ToList()) Engine.DestroyTree(g);
			Engine.objects.Clear();
			Engine.toDestroy.Clear();
			Engine.coroutines.Clear();
			Engine.loads.Clear();
			Engine.scenes.Clear();
			Engine.resources.Clear();
			Engine.errors.Clear();
			Engine.frame = 0;
			Engine.fixedTime = 0;
			Engine.activeScene = "";
			Engine.pendingScene = null;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Application.targetFrameRate = -1;
			Input.EndFrame();
			GUILayout.labels.Clear();
			PlayerPrefs.Reload();
			Random.InitState(seed);
			Prime31.AdMob.Reset();
			Facebook.Unity.FB.Reset();
			QuitRequested = false;
			OpenedUrl = null;
			Log.Clear();
		}
	}
}
