// Engine stand-in: plain replacements for Unity's services and built-in components (time, input,
// prefs, resources, camera, physics, renderers, audio, particles, scenes). Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static void Quit() => Host.QuitRequested = true;
		public static void OpenURL(string url) => Host.OpenedUrl = url;
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation { scene = name };
			Engine.loads.Add(op);
			return op;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, where Unity reports the real screen or window size; Camera's
		/// rays and screen points use these numbers.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout;
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Debug
	{
		/// <summary>
		/// All three levels print alike here; Unity tags warnings and errors as their own log
		/// types.
		/// </summary>
		public static void Log(object message) => Host.Write(message);
		public static void LogWarning(object message) => Host.Write(message);
		public static void LogError(object message) => Host.Write(message);
	}

	/// <summary>Values in memory, saved to prefs.txt in the folder that GAME_PREFS_DIR names.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static bool dirty;
		/// <summary>The folder that GAME_PREFS_DIR names; the sign-in stand-in keeps its scores there too.</summary>
		internal static string Folder => Environment.GetEnvironmentVariable("GAME_PREFS_DIR")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "cube-puzzle");
		static string FilePath => Path.Combine(Folder, "prefs.txt");

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string[] p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
						values[Unescape(p[1])] = p[0] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
							: p[0] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)Unescape(p[2]);
				return values;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

		internal static void Reload() { values = null; dirty = false; }

		public static void Save()
		{
			if (!dirty) return;
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t"
				+ (p.Value is string s ? Escape(s) : Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
			dirty = false;
		}

		static void Set(string key, object value) { Values[key] = value; dirty = true; }
		static T Get<T>(string key, T fallback) => Values.TryGetValue(key, out object v) && v is T t ? t : fallback;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
	}

	public static class Resources
	{
		public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object o) ? o : null;
		public static T Load<T>(string path) where T : Object => Load(path) as T;
	}

	public enum KeyCode { None, Space, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>This frame's input, as the host set it; keys, clicks, axes and touches last one frame.</summary>
	public static class Input
	{
		internal static readonly HashSet<string> keys = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static bool mouseDown, mouseUp;
		public static Vector3 mousePosition { get; internal set; }
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static int touchCount => touches.Length;
		public static bool GetKeyDown(string name) => keys.Contains(name);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key.ToString().ToLowerInvariant());
		/// <summary>
		/// Only button 0 is ever reported; buttons 1 and 2, which Unity tracks, always give false.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;

		internal static void EndFrame()
		{
			keys.Clear();
			axes.Clear();
			mouseDown = mouseUp = false;
			touches = new Touch[0];
		}
	}

	/// <summary>Labels are kept for the host to print; a button returns true when the host pressed it.</summary>
	public static class GUILayout
	{
		internal static readonly List<string> labels = new List<string>();
		internal static string pressed;
		public static void Label(string text) => labels.Add(text);
		public static bool Button(string text) { labels.Add(text); return pressed == text; }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		float TanHalf => (float)Math.Tan(fieldOfView * Math.PI / 360);
		float Aspect => Screen.width / (float)Screen.height;

		public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, transform.rotation
			* new Vector3((p.x / Screen.width * 2 - 1) * TanHalf * Aspect, (p.y / Screen.height * 2 - 1) * TanHalf, 1));

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			return new Vector3((l.x / l.z / (TanHalf * Aspect) + 1) / 2 * Screen.width, (l.y / l.z / TanHalf + 1) / 2 * Screen.height, l.z);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider?.transform;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
	}

	/// <summary>A unit box in its object's space, moved by center and size.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		/// <summary>Forces are only recorded.</summary>
		public readonly List<Vector3> forces = new List<Vector3>();
		/// <summary>
		/// Records only the unit direction from the blast point times force; radius is ignored,
		/// whereas Unity fades the force with distance and applies none beyond the radius.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 position, float radius) => forces.Add((transform.position - position).normalized * force);
		public void AddTorque(Vector3 torque) => forces.Add(torque);
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<BoxCollider> Boxes() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<BoxCollider>().Where(b => b.enabled).ToList();

		/// <summary>The nearest active box the ray meets, skipping layer 2 (Ignore Raycast).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			float best = maxDistance;
			foreach (BoxCollider box in Boxes().Where(b => b.gameObject.layer != 2))
			{
				Transform t = box.transform;
				Vector3 s = t.lossyScale;
				if (s.x == 0 || s.y == 0 || s.z == 0) continue;
				Quaternion inverse = Quaternion.Inverse(t.rotation);
				Vector3 o = Divide(inverse * (ray.origin - t.position), s) - box.center, d = Divide(inverse * ray.direction, s);
				// near starts at 0, so a ray that starts inside a box hits it at distance 0;
				// Unity's raycast does not detect a collider that contains the ray's origin.
				float near = 0, far = float.MaxValue;
				float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (Math.Abs(ds[i]) < 1e-9) { miss = Math.Abs(os[i]) > hs[i]; continue; }
					float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
					miss = near > far;
				}
				if (miss || near >= best) continue;
				best = near;
				hit = new RaycastHit { collider = box, distance = near, point = ray.GetPoint(near) };
			}
			return hit.collider != null;
		}

		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

		static (Vector3 min, Vector3 max) Bounds(BoxCollider b)
		{
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = b.transform.TransformPoint(b.center + Vector3.Scale(b.size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
				min = new Vector3(Math.Min(min.x, c.x), Math.Min(min.y, c.y), Math.Min(min.z, c.z));
				max = new Vector3(Math.Max(max.x, c.x), Math.Max(max.y, c.y), Math.Max(max.z, c.z));
			}
			return (min, max);
		}

		/// <summary>OnTriggerEnter when two boxes begin to overlap and one has a Rigidbody or is a trigger.</summary>
		internal static void CheckTriggers()
		{
			List<BoxCollider> boxes = Boxes();
			var now = new HashSet<(Collider, Collider)>();
			foreach (BoxCollider a in boxes.Where(b => b.gameObject.components.OfType<MonoBehaviour>().Any(m => Engine.Has(m, "OnTriggerEnter", 1))))
			{
				var (amin, amax) = Bounds(a);
				foreach (BoxCollider b in boxes)
				{
					// A trigger or a Rigidbody on either box is enough here, and overlap is tested
					// on world-axis bounds of the rotated boxes; Unity needs a trigger and a
					// Rigidbody among the pair and tests the true shapes.
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger || a.attachedRigidbody != null || b.attachedRigidbody != null)) continue;
					var (bmin, bmax) = Bounds(b);
					if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b))) a.gameObject.SendMessage("OnTriggerEnter", b);
				}
			}
			touching = now;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; }
		/// <summary>
		/// The property name is ignored and the main texture always moves, unlike Unity, which sets
		/// the named property.
		/// </summary>
		public void SetTextureOffset(string property, Vector2 offset) => mainTextureOffset = offset;
	}

	public class Renderer : Component
	{
		public Material[] materials = { new Material() };
		/// <summary>
		/// Gives the shared first material; Unity's Renderer.material makes a copy for this
		/// renderer on first access.
		/// </summary>
		public Material material { get => materials[0]; set => materials[0] = value; }
	}

	public class MeshRenderer : Renderer { }

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true once set; in Unity it turns false when the clip ends or is stopped.
		/// </summary>
		public void Play() => isPlaying = clip != null;
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	/// <summary>Alive for duration seconds after it wakes.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1;
		float startTime;
		internal override void OnWake() => startTime = Time.time;
		public bool IsAlive(bool withChildren) => Time.time - startTime < duration;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
		public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
	}
}
