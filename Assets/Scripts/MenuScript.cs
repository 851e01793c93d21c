/*
 * Drives the menu and in-level UI: panels slide between two local x positions with iTween, the
 * main screen buttons are flipped on and off around each panel, and the pause, game over, level
 * complete and confirm screens are sequenced against Time.timeScale. Awake and Start look up the
 * audio, stat, ad and Facebook components by object name and store them in static fields, so those
 * scene objects must exist before any handler runs. Update polls keys, keeps the Facebook buttons
 * and mute icons in step with state, and spins the menu cube. The static activeMenuPanel string
 * records which panel is open; an empty string means none.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

[Serializable]
public class MenuScript : MonoBehaviour
{
	/// <summary>
	/// Passed to iTween as its "time" value, so this is the duration in seconds of each slide: a
	/// larger number makes panels move more slowly.
	/// </summary>
	public float menuAnimationSpeed = 0.1f;
	
	public GameObject optionsMenuPanel;
	public GameObject pauseMenuPanel, confirmPromptPanel, gameOverPanel, levelCompletePanel, earnMoreLivesPanel, infoMenuPanel;
	public Text levelCompleteText;
	public GameObject achievementsPanel;
	
	/// <summary>
	/// Flipped together by ToggleMainMenuButtons whenever a panel opens or closes in the menu
	/// scene.
	/// </summary>
	public GameObject[] mainScreenButtons;
	
	public GameObject fbButton, fbButton2, puzzleCube;
	public Image highScorePanel;

	/// <summary>
	/// Name of the open panel, shared by every instance. Show methods set it, Hide methods clear
	/// it, and ToggleFacebookButtons reads it to decide whether fbButton may show.
	/// </summary>
	public static string activeMenuPanel = "";
	public static float soundEffectVolume;
	
	public static AudioManager AudioManagerScript;
	public static AdHandler adHandlerScript;
    public static MenuAndStats StatTrackerScript;

	/// <summary>
	/// Set from the active scene name in Awake. Methods compare it to "Menu" and "Level" to pick
	/// scene-specific behaviour.
	/// </summary>
	public static string thisLevel;
	public static bool levelComplete;

	/// <summary>
	/// Only the x components are read: panels are moved to these x values, and the Show and Hide
	/// guards compare each panel's current local x against them.
	/// </summary>
	public Vector2 menuPanelOnScreenPosition, menuPanelOffScreenPosition;
	public GameObject credits, terms;
	public Button creditsButton, termsButton;
	
	public GameObject stats, highScore;
	public Button statsButton, highScoreButton;
	public Text challengeHighScoreText, challengeHighCubeCountText, challengeHighComboText, 
		challengeLastScoreText, challengeLastCubeCountText, challengeLastComboText,
		levelsHighScoreText, levelsHighLevelText, levelsHighComboText, 
		levelsLastScoreText, levelsLastLevelText, levelsLastComboText;
	
	public Sprite toggleMuteImage, toggleUnMuteImage;
	public Button musicToggleMuteButton, soundToggleMuteButton;
	public static Image musicToggleImage, soundToggleImage;
	
	public Text GameOverScore, GameOverCubes, GameOverMultiplier;
	public Text ColorBlindAssistToggle;
	
	public static FacebookManager FacebookScript;
	public static bool showFacebookLogin = false;
	
	/// <summary>
	/// Runs before any Start, so the static audio and stat references are ready when other
	/// components start. Components are fetched by their type name as a string and then cast.
	/// </summary>
	public void Awake()
	{
		thisLevel = SceneManager.GetActiveScene().name;
		AudioManagerScript = (AudioManager)GameObject.Find("AudioManager").GetComponent("AudioManager");
		StatTrackerScript = (MenuAndStats)GameObject.Find("StatTracker").GetComponent("MenuAndStats");

		FacebookScript = (FacebookManager)Camera.main.GetComponent("FacebookManager");
		ToggleFacebookButtons();
		
		// Called with false only to make the label match the saved setting, without changing that
		// setting.
		if (thisLevel == "Menu") ToggleColorBlindAssist(false);
	}
	
	public void Start()
	{
		adHandlerScript = (AdHandler)GameObject.Find("AdHandler").GetComponent("AdHandler");
		FindVolumeUI();
	}
	
	/// <summary>
	/// Stores the sliders, mute icons and track label in static fields so AudioManager and Update
	/// can use them. GameObject.Find skips inactive objects, so these UI objects must be active
	/// when Start runs.
	/// </summary>
	public void FindVolumeUI()
	{
		AudioManager.soundEffectVolumeSlider = (Slider)GameObject.Find("SoundEffectVolumeSlider").GetComponent("Slider");
		AudioManager.musicVolumeSlider = (Slider)GameObject.Find("MusicVolumeSlider").GetComponent("Slider");
		
		musicToggleImage = (Image)GameObject.Find("MusicToggleMute").GetComponent("Image");
		soundToggleImage = (Image)GameObject.Find("SoundToggleMute").GetComponent("Image");
		AudioManager.currentTrackNumber = (Text)GameObject.Find("TrackNumber").GetComponent("Text");
	}
	
	public void Update()
	{
		// The L key jumps straight to the level select scene, in every scene.
		if (Input.GetKeyDown("l")) LoadLevelSelect();
            
        // Called every frame so the Facebook buttons follow login and panel state without needing
        // events.
        ToggleFacebookButtons();

		if (Input.GetKeyDown("escape"))
		{
			if (thisLevel == "Menu")
			{
				// Nothing is open when the options and high score panels are still right of their
				// on-screen x and the other four panels are at or beyond off-screen x; Escape then
				// opens the confirm prompt. Otherwise each press hides only the first open panel
				// in the order below.
				if (optionsMenuPanel.transform.localPosition.x > menuPanelOnScreenPosition.x &&
				highScorePanel.transform.localPosition.x > menuPanelOnScreenPosition.x &&
				confirmPromptPanel.transform.localPosition.x >= menuPanelOffScreenPosition.x &&
				earnMoreLivesPanel.transform.localPosition.x >= menuPanelOffScreenPosition.x &&
				achievementsPanel.transform.localPosition.x >= menuPanelOffScreenPosition.x &&
				infoMenuPanel.transform.localPosition.x >= menuPanelOffScreenPosition.x)
				{
					ShowConfirmPrompt();
				}
				else
				{
					if (optionsMenuPanel.transform.localPosition.x < menuPanelOffScreenPosition.x) HideOptionsPanel();
					else if (highScorePanel.transform.localPosition.x < menuPanelOffScreenPosition.x) HideHighScorePanel();
					else if (confirmPromptPanel.transform.localPosition.x < menuPanelOffScreenPosition.x) HideConfirmPrompt();
					else if (earnMoreLivesPanel.transform.localPosition.x < menuPanelOffScreenPosition.x) HideEarnMoreLivesPanel();
					else if (achievementsPanel.transform.localPosition.x < menuPanelOffScreenPosition.x) HideAchievementsPanel();
					else if (infoMenuPanel.transform.localPosition.x < menuPanelOffScreenPosition.x) HideInfoPanel();
				}
			}
		}
		
		if (thisLevel == "Menu")
		{
			// Only the main menu scene has the spinning cube.
			RotateCube();
		}
		
		// Keeps the mute icons matching the sliders, so dragging a slider to 0 shows the muted
		// sprite and moving it up shows the unmuted one.
		if (AudioManagerScript != null && AudioManager.musicVolumeSlider != null)
		{
			if (AudioManager.musicVolumeSlider.value == 0) musicToggleImage.sprite = toggleMuteImage;
			else musicToggleImage.sprite = toggleUnMuteImage;
			
			if (AudioManager.soundEffectVolumeSlider.value == 0) soundToggleImage.sprite = toggleMuteImage;
			else soundToggleImage.sprite = toggleUnMuteImage;
		}
	}
	
	public void ToggleFacebookButtons()
    {
        // fbButton shows only when the player is logged out and no panel is open; fbButton2
        // depends on login alone. Outside the menu scene neither button changes.
        bool loggedIn = FacebookScript.IsLoggedIn();
        bool panelActive = activeMenuPanel != "";
        
        bool enableButtons = (!loggedIn && !panelActive);
    
    	if (thisLevel == "Menu")
    	{
    	    fbButton.gameObject.SetActive(enableButtons);
    	    fbButton2.gameObject.SetActive(!loggedIn);
    	}
    }
	
	public void RotateCube()
	{
		// Random.Range with ints excludes the top value, so x is 30 to 39 and y is 20 to 24
		// degrees per second, rolled again each frame. For example, x = 35 at a deltaTime of 0.02
		// turns the cube -0.7 degrees about x, while y drives the z axis.
		Vector3 rot = new Vector2(UnityEngine.Random.Range(30, 40), UnityEngine.Random.Range(20, 25));
		puzzleCube.transform.Rotate(rot.x * -1 * Time.deltaTime, 0, rot.y * Time.deltaTime);
	}
	
	public void LoadLevelSelect()
	{
		SceneManager.LoadScene("LevelSelect");
	}

	public void QuitGame()
	{
		Application.Quit();
	}
	
	public void ToggleMusicMute()
	{
		// The icon sprite doubles as the mute state: which branch runs depends on the sprite
		// showing, and each branch writes the slider before calling GetMusicVolume. If neither
		// sprite is set, nothing happens.
		if (musicToggleImage.sprite == toggleUnMuteImage)
		{
			musicToggleImage.sprite = toggleMuteImage;
			AudioManager.musicVolumeSlider.value = 0;
			AudioManagerScript.GetMusicVolume();
		}
		else if (musicToggleImage.sprite == toggleMuteImage)
		{
			musicToggleImage.sprite = toggleUnMuteImage;
			AudioManager.musicVolumeSlider.value = PlayerPrefs.GetFloat("MusicVolume");
			Debug.Log (PlayerPrefs.GetFloat("MusicVolume"));
			AudioManager.musicVolumeSlider.value = 0.15f;
			AudioManagerScript.GetMusicVolume();
		}
	}
	
	/// <summary>
	/// Same pattern as ToggleMusicMute, applied to the sound effect slider and
	/// GetSoundEffectVolume.
	/// </summary>
	public void ToggleSoundMute()
	{
		if (soundToggleImage.sprite == toggleUnMuteImage)
		{
			soundToggleImage.sprite = toggleMuteImage;
			AudioManager.soundEffectVolumeSlider.value = 0;
			AudioManagerScript.GetSoundEffectVolume();
		}
		else if (soundToggleImage.sprite == toggleMuteImage)
		{
			soundToggleImage.sprite = toggleUnMuteImage;
			AudioManager.soundEffectVolumeSlider.value = PlayerPrefs.GetFloat("SoundEffectVolume");
			AudioManager.soundEffectVolumeSlider.value = 0.15f;
			AudioManagerScript.GetSoundEffectVolume();
		}
	}

	/// <summary>
	/// Flips each button's active state instead of setting it, so every Show that calls this needs
	/// a matching Hide, or the buttons stay hidden while no panel is open. Does nothing outside the
	/// menu scene.
	/// </summary>
	public void ToggleMainMenuButtons()
	{
		if (thisLevel == "Menu")
		{
			for (int i = 0, n = mainScreenButtons.Length; i < n; i++)
			{
				if (mainScreenButtons[i].activeSelf == true)
				{
					mainScreenButtons[i].SetActive(false);
				}
				else
				{
					mainScreenButtons[i].SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// The sliders are refreshed before the guard, even when the panel is already shown. The guard
	/// skips everything once the panel is at or left of its on-screen x, so a repeated call cannot
	/// flip the main buttons a second time.
	/// </summary>
	public void ShowOptionsPanel()
	{
		AudioManagerScript.SetSliders();
		if (optionsMenuPanel.transform.localPosition.x > menuPanelOnScreenPosition.x)
		{	
			activeMenuPanel = "Options";
			ToggleMainMenuButtons();
			
			// Inside a level the pause panel slides away without touching the time scale; passing
			// false also leaves activeMenuPanel as set above.
			if (thisLevel == "Level") HidePauseMenu(false);
			
			// ignoretimescale lets the slide run while Time.timeScale is 0 during pause.
			iTween.MoveTo(optionsMenuPanel.gameObject, iTween.Hash("x", menuPanelOnScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void HideOptionsPanel()
	{
		if (optionsMenuPanel.transform.localPosition.x < menuPanelOffScreenPosition.x)
		{
			activeMenuPanel = "";
			ToggleMainMenuButtons();
			
			// In a level, closing options returns to the pause menu, so the state becomes "Pause"
			// instead of staying empty.
			if (thisLevel == "Level")
			{
				activeMenuPanel = "Pause";
				ShowPauseMenu(false);
			}
			
			iTween.MoveTo(optionsMenuPanel.gameObject, iTween.Hash("x", menuPanelOffScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void ShowAchievementsPanel()
	{
		if (achievementsPanel.transform.localPosition.x > menuPanelOnScreenPosition.x)
		{
			activeMenuPanel = "Achievements";
			ToggleMainMenuButtons();
			
			if (thisLevel == "Level") HidePauseMenu(false);
			
			iTween.MoveTo(achievementsPanel.gameObject, iTween.Hash("x", menuPanelOnScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void HideAchievementsPanel()
	{
		if (achievementsPanel.transform.localPosition.x < menuPanelOffScreenPosition.x)
		{
			activeMenuPanel = "";
			ToggleMainMenuButtons();
			
			if (thisLevel == "Level") ShowPauseMenu(false);
			
			iTween.MoveTo(achievementsPanel.gameObject, iTween.Hash("x", menuPanelOffScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void ShowInfoPanel()
	{
		AudioManagerScript.SetSliders();
		if (infoMenuPanel.transform.localPosition.x > menuPanelOnScreenPosition.x)
		{
			activeMenuPanel = "Info";
			ToggleMainMenuButtons();
		
			if (thisLevel == "Level") HidePauseMenu(false);
		
			iTween.MoveTo(infoMenuPanel.gameObject, iTween.Hash("x", menuPanelOnScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void HideInfoPanel()
	{
		if (infoMenuPanel.transform.localPosition.x < menuPanelOffScreenPosition.x)
		{
			activeMenuPanel = "";
			ToggleMainMenuButtons();
			
			if (thisLevel == "Level") ShowPauseMenu(false);
			
			iTween.MoveTo(infoMenuPanel.gameObject, iTween.Hash("x", menuPanelOffScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void ShowHighScorePanel()
	{
		if (highScorePanel.transform.localPosition.x > menuPanelOnScreenPosition.x)
		{
			activeMenuPanel = "HighScore";
			ToggleMainMenuButtons();
			
			// PlayerPrefs returns 0 for keys that were never saved, so a new player sees zeros.
			// Multipliers are rounded to one decimal place: a stored 2.46 shows as 2.5.
			challengeHighScoreText.text = "Score: " + PlayerPrefs.GetInt("HighScoreChallenge");
			challengeHighCubeCountText.text = "Cubes Broken: " + PlayerPrefs.GetInt("HighCubeCountChallenge");
			challengeHighComboText.text = "Max Multiplier: " + Math.Round(PlayerPrefs.GetFloat("HighComboChallenge"), 1);
			
			challengeLastScoreText.text = "Score: " + PlayerPrefs.GetInt("LastGameScoreChallenge");
			challengeLastCubeCountText.text = "Cubes Broken: " + PlayerPrefs.GetInt("LastGameCubeCountChallenge");
			challengeLastComboText.text = "Max Multiplier: " + Math.Round(PlayerPrefs.GetFloat("LastGameComboChallenge"), 1);
			
			levelsHighScoreText.text = "Score: " + PlayerPrefs.GetInt("HighScoreLevels");
			levelsHighLevelText.text = "Level: " + PlayerPrefs.GetInt("HighLevelLevels");
			levelsHighComboText.text = "Max Multiplier: " + Math.Round(PlayerPrefs.GetFloat("HighComboLevels"), 1);
			
			levelsLastScoreText.text = "Score: " + PlayerPrefs.GetInt("LastGameScoreLevels");
			levelsLastLevelText.text = "Level: " + PlayerPrefs.GetInt("LastGameLevelLevels");
			levelsLastComboText.text = "Max Multiplier: " + Math.Round(PlayerPrefs.GetFloat("LastGameComboLevels"), 1);
			
			iTween.MoveTo(highScorePanel.gameObject, iTween.Hash("x", menuPanelOnScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void HideHighScorePanel()
	{
		if (highScorePanel.transform.localPosition.x < menuPanelOffScreenPosition.x)
		{
			activeMenuPanel = "";
			ToggleMainMenuButtons();
			
			iTween.MoveTo(highScorePanel.gameObject, iTween.Hash("x", menuPanelOffScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void ShowPauseMenu(bool toggleTime)
	{
		// Ignored after game over. toggleTime true freezes the game by setting timeScale to 0;
		// sub-panels returning to pause pass false so the time scale stays as it is.
		if (pauseMenuPanel.transform.localPosition.x > menuPanelOnScreenPosition.x && !MenuAndStats.gameOver)
		{
			activeMenuPanel = "Pause";
		
			if (Time.timeScale != 0)
			{
				if (toggleTime) Time.timeScale = 0;
			}
		
			iTween.MoveTo(pauseMenuPanel.gameObject, iTween.Hash("x", menuPanelOnScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void HidePauseMenu(bool toggleTime)
	{
		if (pauseMenuPanel.transform.localPosition.x < menuPanelOffScreenPosition.x)
		{
			// Only a real unpause (toggleTime true while time is not 1) clears activeMenuPanel and
			// resumes at timeScale 1. When a sub-panel replaces the pause menu it passes false, so
			// the game stays frozen and the new panel's name is kept.
			if (Time.timeScale != 1)
			{
				if (toggleTime)
				{
					activeMenuPanel = "";
					Time.timeScale = 1;
				}
			}
		
			iTween.MoveTo(pauseMenuPanel.gameObject, iTween.Hash("x", menuPanelOffScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	/// <summary>
	/// Unlike the other panels, this does not set activeMenuPanel, so the Facebook button
	/// visibility is unaffected by the prompt.
	/// </summary>
	public void ShowConfirmPrompt()
	{
		if (confirmPromptPanel.transform.localPosition.x > menuPanelOnScreenPosition.x)
		{
			ToggleMainMenuButtons();
			if (thisLevel == "Level") HidePauseMenu(false);
			
			iTween.MoveTo(confirmPromptPanel.gameObject, iTween.Hash("x", menuPanelOnScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void HideConfirmPrompt()
	{
		if (confirmPromptPanel.transform.localPosition.x < menuPanelOffScreenPosition.x)
		{
			ToggleMainMenuButtons();
			// In a level the prompt returns to whichever screen opened it: the pause menu, or the
			// level complete panel once levelComplete is true.
			if (thisLevel == "Level" && levelComplete == false) ShowPauseMenu(false);
			else if (thisLevel == "Level" && levelComplete == true) ShowLevelComplete();
			
			iTween.MoveTo(confirmPromptPanel.gameObject, iTween.Hash("x", menuPanelOffScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void ShowEarnMoreLivesPanel()
	{
		if (earnMoreLivesPanel.transform.localPosition.x > menuPanelOnScreenPosition.x)
		{
			ToggleMainMenuButtons();
			activeMenuPanel = "EarnMoreLives";
			
			iTween.MoveTo(earnMoreLivesPanel.gameObject, iTween.Hash("x", menuPanelOnScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void HideEarnMoreLivesPanel()
	{
		if (earnMoreLivesPanel.transform.localPosition.x < menuPanelOffScreenPosition.x)
		{
			ToggleMainMenuButtons();
			activeMenuPanel = "";
			
			iTween.MoveTo(earnMoreLivesPanel.gameObject, iTween.Hash("x", menuPanelOffScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}

	/// <summary>
	/// Game over and level complete slide without flipping the main buttons or setting
	/// activeMenuPanel; only HideGameOver clears it.
	/// </summary>
	public void ShowGameOver()
	{
		if (gameOverPanel.transform.localPosition.x > menuPanelOnScreenPosition.x)
		{
			iTween.MoveTo(gameOverPanel.gameObject, iTween.Hash("x", menuPanelOnScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void HideGameOver()
	{
		if (gameOverPanel.transform.localPosition.x < menuPanelOffScreenPosition.x)
		{
			activeMenuPanel = "";
			iTween.MoveTo(gameOverPanel.gameObject, iTween.Hash("x", menuPanelOffScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void ShowLevelComplete()
	{
		if (levelCompletePanel.transform.localPosition.x > menuPanelOnScreenPosition.x)
		{
			iTween.MoveTo(levelCompletePanel.gameObject, iTween.Hash("x", menuPanelOnScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void HideLevelComplete()
	{
		if (levelCompletePanel.transform.localPosition.x < menuPanelOffScreenPosition.x)
		{
			iTween.MoveTo(levelCompletePanel.gameObject, iTween.Hash("x", menuPanelOffScreenPosition.x, "time", menuAnimationSpeed, "easetype", "linear", "islocal", true, "ignoretimescale", true));
		}
	}
	
	public void PlaySound(int soundIndex)
	{
		AudioManagerScript.PlayClip(soundIndex);
	}
	
	public void GetSoundEffectVolume()
	{
		AudioManagerScript.GetSoundEffectVolume();
	}
	
	public void GetMusicVolume()
	{
		AudioManagerScript.GetMusicVolume();
	}
	
	/// <summary>
	/// Any positive index advances to the next track; zero or a negative index goes back one.
	/// </summary>
	public void ChangeSongIndex(int index)
	{
		if (index > 0) AudioManagerScript.NextMusicTrack();
		else AudioManagerScript.PrevMusicTrack();
	}
	
	/// <summary>
	/// With no lives left the earn-more-lives panel opens instead. Otherwise the shared static game
	/// state is reset before StartEndlessGame runs, so it starts from level 1, zero cubes and a
	/// puzzle size of 4.
	/// </summary>
	public void StartEndless()
	{
		if (MenuAndStats.livesRemaining < 1)
		{
			ShowEarnMoreLivesPanel();
		}
		else
		{
			MenuAndStats.startingNewGame = true;
			MenuAndStats.levelNumber = 1;
			MenuAndStats.cubeCount = 0;
			
			MenuAndStats.PuzzleSize = 4;
			StatTrackerScript.StartEndlessGame();
		}
	}
	
	/// <summary>
	/// Same flow as StartEndless, but with a puzzle size of 3 and StartTimedGame.
	/// </summary>
	public void StartTimed()
	{
		if (MenuAndStats.livesRemaining < 1)
		{
			ShowEarnMoreLivesPanel();
		}
		else
		{
			MenuAndStats.startingNewGame = true;
			MenuAndStats.levelNumber = 1;
			MenuAndStats.cubeCount = 0;
			
			MenuAndStats.PuzzleSize = 3;
			StatTrackerScript.StartTimedGame();
		}
	}
	
	public void ShowRewardAd()
	{
		// The coroutine runs on this component, so it stops if this object is deactivated or
		// destroyed while the ad is showing.
		if (AdHandler.rewardAdReady) StartCoroutine(adHandlerScript.ShowRewardAd());
	}

	public void DisplayInsterstitialAd()
	{
		adHandlerScript.ShowInsterstitialAd();
	}
	
	/// <summary>
	/// Credits and terms behave as two tabs: the button of the shown tab is made non-interactable
	/// and the other one re-enabled.
	/// </summary>
	public void ShowCredits()
	{
		credits.SetActive(true);
		terms.SetActive(false);
		creditsButton.interactable = false;
		termsButton.interactable = true;
	}
	
	public void ShowTermsOfUse()
	{
		credits.SetActive(false);
		terms.SetActive(true);
		termsButton.interactable = false;
		creditsButton.interactable = true;
	}
	
	/// <summary>
	/// Same two-tab pattern for the stats and high score views.
	/// </summary>
	public void ShowStats()
	{
		stats.SetActive(true);
		highScore.SetActive(false);
		statsButton.interactable = false;
		highScoreButton.interactable = true;
	}
	
	public void ShowHighScores()
	{
		stats.SetActive(false);
		highScore.SetActive(true);
		statsButton.interactable = true;
		highScoreButton.interactable = false;
	}
	
	/// <summary>
	/// With clicked true the saved flag flips: any value other than 1, including a missing key read
	/// as 0, becomes 1, and 1 becomes 0. With clicked false only the label is updated to match. The
	/// label names the action the next click will take.
	/// </summary>
	public void ToggleColorBlindAssist(bool clicked)
	{
		if (clicked == true)
		{
			print ("clicked is true, checking PP value");
			if (PlayerPrefs.GetInt("ColorBlindAssist") != 1)
			{
				print ("clicked is true, PP value is not 1");
				PlayerPrefs.SetInt("ColorBlindAssist", 1);
				ColorBlindAssistToggle.text = "Turn Color Blind Assistance Off";
				print ("Set CBA value to 1.");
			}
			
			else if (PlayerPrefs.GetInt("ColorBlindAssist") == 1)
			{
				print ("clicked is true, PP value IS 1");
				PlayerPrefs.SetInt("ColorBlindAssist", 0);
				ColorBlindAssistToggle.text = "Turn Color Blind Assistance On";
				print ("Set CBA value to 0.");
			}		
		}
		
		else
		{
			print ("clicked is false, checking PP value");
			if (PlayerPrefs.GetInt("ColorBlindAssist") != 1)
			{
				print ("clicked is false, PP value is not 1");
				ColorBlindAssistToggle.text = "Turn Color Blind Assistance On";
			}
			
			else if (PlayerPrefs.GetInt("ColorBlindAssist") == 1)
			{
				print ("clicked is false, PP value IS 1");
				ColorBlindAssistToggle.text = "Turn Color Blind Assistance Off";
			}		
		}
	}
}
