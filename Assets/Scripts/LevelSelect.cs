/*
 * Handles level buttons whose object names are their level numbers. It stores the chosen story
 * level and starts a game only for unlocked levels.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class LevelSelect : MonoBehaviour {
	public static MenuAndStats StatTrackerScript;

	public void Start() { StatTrackerScript = (MenuAndStats)GameObject.Find("StatTracker").GetComponent("MenuAndStats"); MenuAndStats.currentLevel = GameObject.Find("CurrentLevel"); }

	public void SetStoryLevel() {
		// Button names are one-based, so button "3" sets storyLevel to 2.
		int number = int.Parse(EventSystem.current.currentSelectedGameObject.name) - 1;
		print("Setting storyLevel to:" + number);
		MenuAndStats.storyLevel = number;
	}

	/// <summary>
	/// A level is unlocked if its number is at most one past the current level text: with "4"
	/// shown, buttons up to 5 start a game.
	/// </summary>
	public void LoadLevel() { if(int.Parse(EventSystem.current.currentSelectedGameObject.name) <= (int.Parse(((Text)MenuAndStats.currentLevel.GetComponent(typeof(Text))).text) + 1)) StatTrackerScript.StartStoryGame(); }
}
