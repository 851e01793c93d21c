// The start: does the host's part in Unity's place. Builds the first scene (Splash, or the one named
// as the argument), runs it, then reads commands, one a line, until the input ends or the game quits.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Host.Echo = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
		Start(args.Contains("--mobile"), args.FirstOrDefault(a => !a.StartsWith("--")) ?? "Splash");
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string output = Run(line);
			if (output.Length > 0) Console.Write(output);
		}
		PlayerPrefs.Save();
		return 0;
	}

	public static void Start(bool mobile, string firstScene)
	{
		Scenes.mobile = mobile;
		Scenes.Register();
		// The Splash's kept objects (StatTracker, AudioManager, AdHandler) exist in every scene after it.
		if (firstScene != "Splash") Host.LoadScene("Splash");
		Host.LoadScene(firstScene);
		Host.RunFrames(2);
	}

	// Drags start here, away from the cube in the middle of the screen.
	static readonly Vector3 dragStart = new Vector3(60, 60, 0);

	/// <summary>Runs one command and returns what it prints.</summary>
	public static string Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "press":
				string name = line.Trim().Substring(5).Trim();
				if (Host.Press(name)) break;
				if (!Host.GuiLabels.Contains(name)) return "no button " + name + "\n";
				Host.PressGuiButton(name);
				Host.RunFrames(1);
				return Host.OpenedUrl != null ? "opened " + Host.OpenedUrl + "\n" : "";
			case "slide":
				if (words.Length < 3 || !Host.Slide(arg, float.Parse(words[2], CultureInfo.InvariantCulture))) return "no slider " + arg + "\n";
				break;
			case "key":
				Host.Key(arg);
				break;
			case "tap":
				GameObject target = GameObject.Find(arg);
				if (target == null || Camera.main == null) return "no object " + arg + "\n";
				Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
				Pointer(point, point, true);
				return "";
			case "drag":
				if (words.Length < 3) return "drag DX DY\n";
				Vector3 delta = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
				Pointer(dragStart, dragStart + delta, false);
				return "";
			case "pause":
				Host.ApplicationPause(true);
				break;
			case "resume":
				Host.ApplicationPause(false);
				break;
			case "wait":
				Host.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
				return "";
			case "show":
				return Show();
			default:
				return "unknown command " + words[0] + "\n";
		}
		// A scene that has just loaded runs its first frame (its Starts) before the player can act in it.
		string scene = Host.ActiveScene;
		Host.RunFrames(1);
		if (Host.ActiveScene != scene) Host.RunFrames(1);
		return "";
	}

	/// <summary>Down at one point, moved to another, then up: by touch on mobile, else by mouse.</summary>
	static void Pointer(Vector3 from, Vector3 to, bool tap)
	{
		Vector2 delta = to - from;
		if (Scenes.mobile)
		{
			Host.Touches(new Touch { position = from, phase = TouchPhase.Began });
			Host.RunFrames(1);
			if (!tap)
			{
				Host.Touches(new Touch { position = to, deltaPosition = delta, phase = TouchPhase.Moved });
				Host.RunFrames(1);
			}
			Host.Touches(new Touch { position = to, phase = TouchPhase.Ended });
			Host.RunFrames(1);
		}
		else
		{
			Host.Mouse(from, true, false);
			Host.RunFrames(1);
			if (!tap)
			{
				// Unity's Mouse X and Y axes are the pixel movement times 0.1.
				Host.Mouse(to, false, false, delta.x * 0.1f, delta.y * 0.1f);
				Host.RunFrames(1);
			}
			Host.Mouse(to, false, true);
			Host.RunFrames(1);
		}
	}

	static string Show()
	{
		var text = new StringBuilder("Scene: " + Host.ActiveScene + "\n");
		foreach (var t in Host.ActiveTexts()) text.Append(t.name).Append(": ").Append(t.text).Append('\n');
		foreach (string label in Host.GuiLabels) text.Append("Label: ").Append(label).Append('\n');
		return text.ToString();
	}
}
