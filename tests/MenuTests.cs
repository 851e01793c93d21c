/*
 * Checks the pause menu inside a level, the options panel, the Menu's panels and colour-blind
 * assist end to end through button presses, keys and waits. MenuRuleTests then sets MenuScript and
 * game flags directly and calls MenuScript methods to pin down the rules underneath. Panels count
 * as shown or hidden by their x position, 0 or 1500. Waits of 0.5 s let a panel finish moving
 * before it is read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Pause in a level, options, the Menu's panels and colour-blind assist, then the rules they rest on.</summary>
public class MenuTests
{
	const float OnScreen = 0, OffScreen = 1500;

	[Fact]
	public void EscapeWalksThePauseMenusAndTimeStopsWhilePaused()
	{
		Game.StartLevel();
		Image timer = GameObject.Find("Timer").GetComponent<Image>();
		Game.Run("key escape");
		Game.Run("wait 0.5");
		// The first Escape pauses: time stops and the Pause panel comes on.
		Assert.Equal((0f, "Pause", OnScreen), (Time.timeScale, MenuScript.activeMenuPanel, Game.PanelX("PausePanel")));
		float held = timer.fillAmount;
		Game.Run("key escape");
		Game.Run("wait 0.5");
		// Escape on Pause asks to confirm leaving; Escape on Confirm returns to Pause.
		Assert.Equal(("Confirm", OnScreen, OffScreen), (MenuScript.activeMenuPanel, Game.PanelX("ConfirmPromptPanel"), Game.PanelX("PausePanel")));
		Game.Run("key escape");
		Game.Run("wait 0.5");
		Assert.Equal(("Pause", OnScreen, OffScreen), (MenuScript.activeMenuPanel, Game.PanelX("PausePanel"), Game.PanelX("ConfirmPromptPanel")));
		// The timer holds its fill for as long as the game is paused.
		Assert.Equal(held, timer.fillAmount);
		Game.Run("press ResumeButton");
		Game.Run("wait 0.5");
		Assert.Equal((1f, ""), (Time.timeScale, MenuScript.activeMenuPanel));
		Assert.True(timer.fillAmount < held);
		Game.Run("pause");
		Assert.Equal((0f, "Pause"), (Time.timeScale, MenuScript.activeMenuPanel));
	}

	[Fact]
	public void OptionsSlidersSaveTheVolumesMuteTogglesSwapIconsAndTracksStep()
	{
		Game.Start();
		Game.Run("press OptionsButton");
		Game.Run("wait 0.5");
		Game.Run("slide SoundEffectVolumeSlider 0.3");
		Game.Run("slide MusicVolumeSlider 0.4");
		// Each slider writes its volume to PlayerPrefs; the music slider also sets the playing
		// source.
		Assert.Equal((0.3f, 0.4f, 0.4f), (PlayerPrefs.GetFloat("SoundEffectVolume"), PlayerPrefs.GetFloat("MusicVolume"), AudioManager.musicAudioSource.volume));
		MenuScript menu = Camera.main.GetComponent<MenuScript>();
		Game.Run("press MusicToggleMute");
		Assert.Equal((0f, menu.toggleMuteImage), (AudioManager.musicVolume, MenuScript.musicToggleImage.sprite));
		Game.Run("press MusicToggleMute");
		// Unmuting sets music volume to 0.15 and swaps the icon back.
		Assert.Equal((0.15f, menu.toggleUnMuteImage), (AudioManager.musicVolume, MenuScript.musicToggleImage.sprite));
		Game.Run("press SoundToggleMute");
		Assert.Equal((0f, menu.toggleMuteImage), (PlayerPrefs.GetFloat("SoundEffectVolume"), MenuScript.soundToggleImage.sprite));
		Game.Run("press NextTrackButton");
		Assert.Contains("TrackNumber: Track 2\n", Game.Run("show"));
		Assert.True(AudioManager.musicAudioSource.isPlaying);
		Game.Run("press PreviousTrackButton");
		Game.Run("press PreviousTrackButton");
		// Next goes from track 1 to 2. Two Previous presses go 2 → 1 → 3, so stepping back past
		// track 1 wraps to track 3.
		Assert.Contains("TrackNumber: Track 3\n", Game.Run("show"));
	}

	[Fact]
	public void MenuPanelsShowSavedScoresAndTabsAndEscapeHidesThemThenAsksToQuit()
	{
		Game.Start();
		PlayerPrefs.SetInt("HighScoreChallenge", 1234);
		// Stored after the Menu is up; the panel reads them when it opens.
		PlayerPrefs.SetFloat("HighComboChallenge", 2.4567f);
		PlayerPrefs.SetInt("HighScoreLevels", 567);
		PlayerPrefs.SetInt("LastGameLevelLevels", 3);
		PlayerPrefs.SetFloat("LastGameComboLevels", 1.34f);
		Game.Run("press HighScoresButton");
		Game.Run("wait 0.5");
		string shown = Game.Run("show");
		Assert.Contains("ChallengeHighScoreText: Score: 1234\n", shown);
		// Multipliers show one decimal: 2.4567 as 2.5 and 1.34 as 1.3.
		Assert.Contains("ChallengeHighComboText: Max Multiplier: 2.5\n", shown);
		Assert.Contains("LevelsHighScoreText: Score: 567\n", shown);
		Assert.Contains("LevelsLastLevelText: Level: 3\n", shown);
		Assert.Contains("LevelsLastComboText: Max Multiplier: 1.3\n", shown);
		Assert.Null(GameObject.Find("ChallengeButton"));
		Game.Run("press StatsTabButton");
		Assert.Null(GameObject.Find("HighScores"));
		// The chosen tab's button is disabled and the other section is hidden.
		Assert.False(GameObject.Find("StatsTabButton").GetComponent<Button>().interactable);
		Game.Run("press HighScoresTabButton");
		Assert.Null(GameObject.Find("Stats"));
		Game.Run("key escape");
		Game.Run("wait 0.5");
		Assert.Equal(OffScreen, Game.PanelX("HighScorePanel"));
		Assert.NotNull(GameObject.Find("ChallengeButton"));
		Game.Run("press InfoButton");
		Game.Run("wait 0.5");
		Game.Run("press TermsButton");
		// The Terms button disables itself and hides Credits.
		Assert.Equal((false, true), (GameObject.Find("TermsButton").GetComponent<Button>().interactable, GameObject.Find("Credits") == null));
		Game.Run("press InfoBackButton");
		Game.Run("press AchievementsButton");
		Game.Run("wait 0.5");
		Assert.Equal(OnScreen, Game.PanelX("AchievementsPanel"));
		Game.Run("key escape");
		Game.Run("wait 0.5");
		// The first Escape closes Achievements; the second, with no panel open, asks to quit.
		Game.Run("key escape");
		Game.Run("wait 0.5");
		Assert.Equal(OnScreen, Game.PanelX("ConfirmPromptPanel"));
		Game.Run("press QuitButton");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void ColourBlindAssistFlipsItsLabelAndTheNextCubeUsesTheAssistedPiece()
	{
		Game.Start();
		Game.Run("press ColorBlindAssistButton");
		Assert.Equal((1, "Turn Color Blind Assistance Off"), (PlayerPrefs.GetInt("ColorBlindAssist"), Game.Text("ColorBlindAssistText").text));
		PlayerPrefs.SetInt("CompletedTutorial", 1);
		Game.Run("press LevelsButton");
		Game.Run("wait 1");
		GamePieceScript piece = Game.Piece("1-1-1");
		// The piece uses the assisted texture for its colour, indexed colour minus one; colour 4
		// would use CBATextures[3].
		Assert.Equal(piece.CBATextures[piece.orientation[0] - 1], piece.GetComponent<Renderer>().materials[2].mainTexture);
		Game.Run("press PauseButton");
		Game.Run("press PauseMenuButton");
		Game.Run("wait 0.5");
		Assert.Equal("Turn Color Blind Assistance Off", Game.Text("ColorBlindAssistText").text);
		Game.Run("press ColorBlindAssistButton");
		Assert.Equal((0, "Turn Color Blind Assistance On"), (PlayerPrefs.GetInt("ColorBlindAssist"), Game.Text("ColorBlindAssistText").text));
	}
}

/// <summary>The rules under the menus: the Escape chain, pausing and time, panel positions and the main buttons.</summary>
public class MenuRuleTests
{
	/// <summary>
	/// Escape's target depends on the open panel and the flags: Options goes to Pause; GameOver or
	/// LevelComplete goes to Confirm; Confirm returns to whichever of GameOver or LevelComplete is
	/// set.
	/// </summary>
	[Theory]
	[InlineData("Options", false, false, "Pause"), InlineData("GameOver", true, false, "Confirm"), InlineData("LevelComplete", false, true, "Confirm"),
	 InlineData("Confirm", true, false, "GameOver"), InlineData("Confirm", false, true, "LevelComplete")]
	public void EscapeInALevelMovesBetweenPanelsAsTheGameStands(string open, bool gameOver, bool levelComplete, string next)
	{
		Game.StartLevel();
		MenuScript.activeMenuPanel = open;
		PuzzleMovement.gameOver = gameOver;
		MenuScript.levelComplete = levelComplete;
		Game.Run("key escape");
		Assert.Equal(next, MenuScript.activeMenuPanel);
	}

	[Fact]
	public void OnlyAPauseWithToggleTimeStopsAndRestartsTimeAndNoneAfterGameOver()
	{
		Game.StartLevel();
		MenuScript menu = Camera.main.GetComponent<MenuScript>();
		// Without its toggle flag, showing or hiding the pause panel leaves the time scale as it
		// finds it.
		menu.ShowPauseMenu(false);
		Game.Run("wait 0.5");
		Assert.Equal((1f, 0f), (Time.timeScale, Game.PanelX("PausePanel")));
		Time.timeScale = 0;
		menu.HidePauseMenu(false);
		Game.Run("wait 0.5");
		Assert.Equal((0f, 1500f), (Time.timeScale, Game.PanelX("PausePanel")));
		MenuAndStats.gameOver = true;
		// Once the game is over, ShowPauseMenu does not bring the panel on.
		menu.ShowPauseMenu(true);
		Game.Run("wait 0.5");
		Assert.Equal(1500f, Game.PanelX("PausePanel"));
	}

	[Fact]
	public void APanelAlreadyShownOrHiddenIgnoresTheSameCallAndTheMainButtonsFlipWithEachChange()
	{
		Game.Start();
		MenuScript menu = Camera.main.GetComponent<MenuScript>();
		menu.HideInfoPanel();
		Assert.NotNull(GameObject.Find("LevelsButton"));
		menu.ShowInfoPanel();
		Game.Run("wait 0.5");
		// A second ShowInfoPanel is ignored; otherwise the main buttons would flip back on.
		menu.ShowInfoPanel();
		Assert.Null(GameObject.Find("LevelsButton"));
		menu.ToggleMainMenuButtons();
		// ToggleMainMenuButtons turns every main button back on.
		Assert.All(menu.mainScreenButtons, b => Assert.True(b.activeSelf));
	}
}
