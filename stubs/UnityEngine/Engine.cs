// Engine stand-in: the part of the Unity engine that runs the scripts: waking components, cloning
// objects, coroutines, one frame in Unity's order, scene loads. Written from how the scripts rely on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly List<string> errors = new List<string>();
		internal static int assetDepth, frame;
		internal static float fixedTime;
		internal static string activeScene = "", pendingScene;
		/// <summary>Components waiting for Awake while a scene is built or an object cloned.</summary>
		internal static List<Component> deferred;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static bool HasTypeName(Type t, string name)
		{
			for (; t != null; t = t.BaseType) if (t.Name == name) return true;
			return false;
		}

		static MethodInfo Find(MonoBehaviour b, string name, int count)
		{
			var key = (b.GetType(), name, count);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
				methods[key] = m;
			}
			return m;
		}

		internal static bool Has(MonoBehaviour b, string name, int count) => Find(b, name, count) != null;

		/// <summary>Calls a message method whatever its access, as Unity does; exceptions are logged.</summary>
		internal static object Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Find(b, name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Error(e.InnerException); return null; }
		}

		/// <summary>As in Unity, an exception from a listener is logged and the frame goes on.</summary>
		internal static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Error(e); }
		}

		internal static void Error(Exception e)
		{
			string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			errors.Add(text);
			Console.Error.WriteLine(text);
		}

		internal static IEnumerable<MonoBehaviour> Behaviours() =>
			objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

		internal static void Wake(Component c)
		{
			if (deferred != null) deferred.Add(c);
			else WakeNow(c);
		}

		static void WakeNow(Component c)
		{
			if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy) return;
			c.awoken = true;
			c.OnWake();
			if (c is MonoBehaviour b)
			{
				Call(b, "Awake");
				if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
			}
		}

		static void RunDeferred(List<Component> outer)
		{
			List<Component> list = deferred;
			deferred = outer;
			if (outer != null) outer.AddRange(list);
			else foreach (Component c in list) WakeNow(c);
		}

		static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

		internal static void Activate(GameObject g)
		{
			foreach (GameObject o in Tree(g).Where(o => o.activeInHierarchy).ToList())
				foreach (Component c in o.components.ToList())
					if (!c.awoken) Wake(c);
					else if (c is MonoBehaviour b && b.enabled) Call(b, "OnEnable");
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (GameObject o in Tree(g).Where(o => o == g || o.activeSelf).ToList())
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
				{
					if (b.awoken && b.enabled) Call(b, "OnDisable");
					b.StopAllCoroutines();
				}
		}

		/// <summary>Unity's serialization defaults: public arrays, lists, strings and [Serializable] classes are never null.</summary>
		internal static void FillSerializedDefaults(Component c)
		{
			if (!(c is MonoBehaviour)) return;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type t = f.FieldType;
				if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(c) != null) continue;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
				else if (t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t)
					&& !(t.Namespace ?? "").StartsWith("System")) f.SetValue(c, RuntimeHelpers.GetUninitializedObject(t));
			}
		}

		/// <summary>Clones the whole hierarchy; references inside it point into the clone, materials are per instance.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			List<Component> outer = deferred;
			deferred = new List<Component>();
			int depth = assetDepth;
			assetDepth = 0;
			GameObject copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			assetDepth = depth;
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			if (position != null) copy.transform.position = position.Value;
			if (rotation != null) copy.transform.rotation = rotation.Value;
			foreach (GameObject o in Tree(copy)) foreach (Component c in o.components) deferred.Add(c);
			RunDeferred(outer);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			Transform st = source.transform;
			GameObject go = st is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.selfActive = source.selfActive;
			map[source] = go;
			map[st] = go.transform;
			go.transform.localPosition = st.localPosition;
			go.transform.localRotation = st.localRotation;
			go.transform.localScale = st.localScale;
			if (st is RectTransform r) ((RectTransform)go.transform).sizeDelta = r.sizeDelta;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engineType = !(from is MonoBehaviour) || (from.GetType().Namespace ?? "").StartsWith("UnityEngine");
			if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engineType && (!f.IsPublic || f.IsNotSerialized) && !f.IsDefined(typeof(SerializeField))) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, from is Renderer));
				}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, bool newMaterials)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : newMaterials && o is Material mat ? new Material(mat) : o;
			if (v is Array a && !a.GetType().GetElementType().IsValueType)
			{
				Array b = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, newMaterials), i);
				return b;
			}
			if (v is Array values) return values.Clone();
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in list) n.Add(CopyValue(x, map, newMaterials));
				return n;
			}
			return v;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			// A coroutine started on an inactive or destroyed owner just ends here, with no
			// message. Unity logs an error when StartCoroutine is called on an inactive object.
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Error(e); more = false; }
			if (!more) { c.done = true; return; }
			c.wait = c.routine.Current is IEnumerator inner ? StartCoroutine(c.owner, inner) : c.routine.Current;
			c.readyFrame = frame + 1;
			if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
		}

		static bool Ready(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return false; }
			switch (c.wait)
			{
				// A coroutine that had already ended when it was yielded still costs a frame.
				case Coroutine child: return child.done && frame >= c.readyFrame;
				case AsyncOperation op: return op.isDone;
				case WaitForSeconds _: return frame >= c.readyFrame && Time.time >= c.resumeAt;
				default: return frame >= c.readyFrame;
			}
		}

		static void RunCoroutines()
		{
			for (bool moved = true; moved;)
			{
				moved = false;
				foreach (Coroutine c in coroutines.ToList())
					if (!c.done && Ready(c)) { Step(c); moved = true; }
				coroutines.RemoveAll(c => c.done);
			}
		}

		/// <summary>One frame in Unity's order.</summary>
		internal static void RunFrame(float seconds)
		{
			frame++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += seconds;
			foreach (AsyncOperation op in loads.ToList()) op.Advance();
			foreach (MonoBehaviour b in Behaviours())
				if (b.awoken && !b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
				}
			fixedTime += Time.deltaTime;
			// A long frame runs as many FixedUpdate steps as fit in the time that has built up.
			// Unity caps that time with Time.maximumDeltaTime, which this stub does not model.
			for (; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime) Each("FixedUpdate");
			Physics.CheckTriggers();
			Each("Update");
			RunCoroutines();
			GUILayout.labels.Clear();
			Each("OnGUI");
			GUILayout.pressed = null;
			Input.EndFrame();
			EndOfFrame();
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.isActiveAndEnabled) Call(b, message);
		}

		internal static void EndOfFrame()
		{
			while (toDestroy.Count > 0)
			{
				List<Object> list = toDestroy.ToList();
				toDestroy.Clear();
				foreach (Object o in list)
					if (o is GameObject g) DestroyTree(g);
					else if (o is Component c && !c.destroyed) DestroyComponent(c);
			}
			if (pendingScene == null) return;
			string scene = pendingScene;
			pendingScene = null;
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyTree(g);
			BuildScene(scene);
		}

		static void DestroyComponent(Component c)
		{
			// In this stub a destroyed script only gets OnDisable, and OnDestroy is never called.
			// Unity also calls OnDestroy on each destroyed script whose Awake has run.
			if (c is MonoBehaviour b && b.awoken && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		internal static void DestroyTree(GameObject g)
		{
			if (g.destroyed) return;
			foreach (Transform child in g.transform.children.ToList()) DestroyTree(child.gameObject);
			foreach (Component c in g.components.ToList()) DestroyComponent(c);
			g.destroyed = true;
			g.transform.destroyed = true;
			g.transform.parent?.children.Remove(g.transform);
			objects.Remove(g);
		}

		internal static void BuildScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build)) { Error(new ArgumentException("Scene '" + name + "' is not registered")); return; }
			activeScene = name;
			foreach (AsyncOperation op in loads.Where(l => l.scene == name).ToList()) { op.progress = 1; op.isDone = true; loads.Remove(op); }
			List<Component> outer = deferred;
			deferred = new List<Component>();
			try { build(); }
			finally { RunDeferred(outer); }
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int readyFrame;
		internal float resumeAt;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public bool allowSceneActivation = true;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		/// <summary>Loading takes three frames; activation waits at 0.9 until it is allowed.</summary>
		internal void Advance()
		{
			// Progress rises by a fixed 0.3 each frame, so a load takes three frames however big
			// the scene is. In Unity the value follows the real load and only stops at 0.9 while
			// activation is held back.
			progress = Math.Min(0.9f, progress + 0.3f);
			if (progress >= 0.9f && allowSceneActivation && Engine.pendingScene == null) Engine.pendingScene = scene;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
