// Test helper: each test starts from the host's reset, its own PlayerPrefs folder and the game's
// statics as they stood before any test ran, then the example's start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	static List<(FieldInfo field, object value)> statics;

	/// <summary>With samePrefs, a later run of the program: the PlayerPrefs folder of the run before stays.</summary>
	public static void Start(bool mobile = false, string scene = "Splash", bool samePrefs = false)
	{
		Reset(samePrefs);
		Program.Start(mobile, scene);
	}

	public static void Reset(bool samePrefs = false)
	{
		statics ??= typeof(MenuAndStats).Assembly.GetTypes().Where(t => t.Namespace == null && !t.IsGenericTypeDefinition)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
		foreach (var (field, value) in statics)
			field.SetValue(null, value is IList list && list.GetType().IsGenericType ? Activator.CreateInstance(list.GetType()) : value is Array a ? a.Clone() : value);
		if (!samePrefs) Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
		Host.Reset();
	}

	/// <summary>From the Menu's start button into a level, with the tutorial done unless asked for.</summary>
	public static PuzzleMovement StartLevel(string button = "LevelsButton", bool mobile = false, bool tutorial = false)
	{
		Start(mobile);
		if (!tutorial) PlayerPrefs.SetInt("CompletedTutorial", 1);
		Run("press " + button);
		Run("wait 1");
		return GameObject.Find("MainPuzzle").GetComponent<PuzzleMovement>();
	}

	public static GamePieceScript Piece(string name) => GameObject.Find(name).GetComponent<GamePieceScript>();
	public static Text Text(string name) => GameObject.Find(name).GetComponent<Text>();
	public static float PanelX(string name) => GameObject.Find(name).transform.localPosition.x;

	/// <summary>Every piece's side colours, in allPuzzleCubes order.</summary>
	public static string[] Orientations() => PuzzleMovement.allPuzzleCubes.Select(p => string.Join(",", p.GetComponent<GamePieceScript>().orientation)).ToArray();

	/// <summary>A known board: no colour anywhere but colour 1 on the face slot given, for the pieces named.</summary>
	public static void Board(int slot, params string[] pieces)
	{
		foreach (GameObject p in PuzzleMovement.allPuzzleCubes) p.GetComponent<GamePieceScript>().orientation = new int[6];
		foreach (string name in pieces) Piece(name).orientation[slot] = 1;
	}

	/// <summary>Runs a command through the example's command loop and returns what it prints.</summary>
	public static string Run(string command) => Program.Run(command);
}
