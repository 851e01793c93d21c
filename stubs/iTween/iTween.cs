// Library replacement: a small working tween component, written from how the game's scripts call
// iTween. Keys in any case: x, y, z, position, scale, amount, time (default 1 s) or speed (units a
// second), delay, islocal, ignoretimescale, easetype (every curve runs linear), looptype none / loop /
// pingpong, oncomplete with oncompletetarget. RotateBy counts in turns. A new tween of the same kind
// on an object replaces the one running there.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch }

	string kind, loop = "none";
	Hashtable args;
	bool local, realtime, begun, finished, forward = true;
	float duration = 1, delay, elapsed, speed;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		// An odd trailing argument is dropped here; iTween's own Hash logs an error and returns
		// null for an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "move");
	public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, "moveby");
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale");
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, "rotate");
	public static void RotateBy(GameObject target, Hashtable args) => Launch(target, args, "rotateby");
	public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, args, "shake");

	static string Family(string kind) => kind.StartsWith("move") ? "move" : kind.StartsWith("rotate") ? "rotate" : kind;

	static void Launch(GameObject target, Hashtable raw, string kind)
	{
		foreach (iTween running in target.GetComponents<iTween>().Where(t => !t.finished && Family(t.kind) == Family(kind)))
		{
			running.finished = true;
			Destroy(running);
		}
		var args = new Hashtable();
		foreach (DictionaryEntry e in raw) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.local = args["islocal"] is bool l && l;
		tween.realtime = args["ignoretimescale"] is bool r && r;
		if (args["time"] != null) tween.duration = Number("time", 1);
		tween.speed = args["speed"] != null ? Number("speed", 0) : 0;
		tween.delay = Number("delay", 0);
		tween.loop = (args["looptype"]?.ToString() ?? "none").ToLowerInvariant();
		float Number(string key, float fallback) => args[key] == null ? fallback : Convert.ToSingle(args[key]);
	}

	Vector3 Axes(Vector3 start, float scale)
	{
		Vector3 v = start;
		if (args["x"] != null) v.x = Convert.ToSingle(args["x"]) * scale;
		if (args["y"] != null) v.y = Convert.ToSingle(args["y"]) * scale;
		if (args["z"] != null) v.z = Convert.ToSingle(args["z"]) * scale;
		return v;
	}

	static float Shortest(float a, float b) { float d = (b - a) % 360; return a + (d > 180 ? d - 360 : d < -180 ? d + 360 : d); }

	void Begin()
	{
		switch (kind)
		{
			case "move":
				from = local ? transform.localPosition : transform.position;
				to = args["position"] is Vector3 p ? p : Axes(from, 1);
				break;
			case "moveby":
				from = transform.localPosition;
				to = from + (args["amount"] is Vector3 a ? a : Axes(Vector3.zero, 1));
				break;
			case "scale":
				from = transform.localScale;
				to = args["scale"] is Vector3 s ? s : Axes(from, 1);
				break;
			case "rotate":
				from = local ? transform.localEulerAngles : transform.eulerAngles;
				Vector3 target = Axes(from, 1);
				to = new Vector3(Shortest(from.x, target.x), Shortest(from.y, target.y), Shortest(from.z, target.z));
				break;
			case "rotateby":
				from = transform.localEulerAngles;
				to = from + (args["amount"] is Vector3 turns ? turns * 360 : Axes(Vector3.zero, 360));
				break;
			case "shake":
				from = local ? transform.localPosition : transform.position;
				to = args["amount"] is Vector3 amount ? amount : Axes(Vector3.zero, 1);
				break;
		}
		if (speed > 0) duration = Vector3.Distance(from, to) / speed;
	}

	void Apply(float t)
	{
		bool end = t >= 1;
		Vector3 v = end ? to : t <= 0 ? from : Vector3.Lerp(from, to, t);
		switch (kind)
		{
			case "move": if (local) transform.localPosition = v; else transform.position = v; break;
			case "moveby": transform.localPosition = v; break;
			case "scale": transform.localScale = v; break;
			case "rotate": if (local) transform.localEulerAngles = v; else transform.eulerAngles = v; break;
			case "rotateby": transform.localEulerAngles = v; break;
			case "shake":
				Vector3 shake = end ? Vector3.zero : Vector3.Scale(to, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1 - t);
				if (local) transform.localPosition = from + shake; else transform.position = from + shake;
				break;
		}
	}

	void Update()
	{
		if (finished) return;
		float dt = realtime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delay > 0) { delay -= dt; return; }
		if (!begun) { begun = true; Begin(); }
		elapsed += dt;
		float progress = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
		Apply(forward ? progress : 1 - progress);
		if (progress < 1) return;
		elapsed = 0;
		if (loop == "pingpong") { forward = !forward; return; }
		if (loop == "loop") { Apply(0); return; }
		finished = true;
		Destroy(this);
		if (args["oncomplete"] is string message)
			(args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(message, args["oncompleteparams"]);
	}
}
