/*
 * Handles in-game UI button actions: pausing through the time scale, toggling the confirm and
 * options panels, forwarding audio requests, and restarting or advancing levels. Start waits half
 * a second, then finds the puzzle, stats, audio, menu and ad components by object name. It stores
 * them in static fields that the other methods use. LoadLevel resets the shared score, combo,
 * level and color count before loading a scene. Retry and StartNextLevel both end by loading the
 * "Level" scene, with the puzzle size chosen from the game mode and level number.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]

public class UI : MonoBehaviour {

    public Sprite[] bombTextures;

    public GameObject timerParent;
    public GameObject levelCompleteParent;
    public GameObject GameOverParent;
    public Image bombButton;
    public Text bombButtonText;
    public Text scoreText;
    public Text levelNumberText;
    public Text comboCountText;
    public Image levelProgress;
    public Image timer;
    public GameObject confirmPromptParent;
    public GameObject optionsMenuParent;
    public Button bombButtonButton;

    [System.NonSerialized]
    public static PuzzleMovement puzzleMovementScript;

    [System.NonSerialized]
    public static MenuAndStats statTrackingScript;

    [System.NonSerialized]
    public static AudioManager AudioManagerScript;

    [System.NonSerialized]
    public static MenuScript menuScript;

    [System.NonSerialized]
    public static AdHandler adHandlerScript;

    /// <summary>
    /// Runs as a coroutine, so the static references stay unset for the first 0.5 seconds and
    /// handlers called sooner find them empty.
    /// </summary>
    public IEnumerator Start () {
        yield return new WaitForSeconds(0.5f);
        puzzleMovementScript = GameObject.Find("MainPuzzle").GetComponent<PuzzleMovement>();
        statTrackingScript = (MenuAndStats)GameObject.Find("StatTracker").GetComponent("MenuAndStats");
        AudioManagerScript = (AudioManager)GameObject.Find("AudioManager").GetComponent("AudioManager");
        menuScript = (MenuScript)Camera.main.GetComponent("MenuScript");
        adHandlerScript = (AdHandler)GameObject.Find("AdHandler").GetComponent("AdHandler");
    }

    public void Update () {

	}

    public void TogglePauseMenu () {
        // Any nonzero scale, slow values included, counts as running and drops to 0. A scale of 0
        // always returns to 1, not to the earlier value.
        if (Time.timeScale != 0)
            Time.timeScale = 0;
        else
            Time.timeScale = 1;
    }

    public void PlaySound(int soundIndex) {
        AudioManagerScript.PlayClip(soundIndex);
    }

    public void GetSoundEffectVolume() {
        AudioManagerScript.GetSoundEffectVolume();
    }

    public void GetMusicVolume() {
        AudioManagerScript.GetMusicVolume();
    }

    public void ChangeSongIndex(int index) {
        // Only the sign matters: 1 or 5 moves to the next track, while 0 or -1 moves to the
        // previous one.
        if (index > 0)
            AudioManagerScript.NextMusicTrack();
        else
            AudioManagerScript.PrevMusicTrack();
    }

    public void ToggleConfirmPrompt() {
        if (confirmPromptParent.activeSelf == false)
        {
            confirmPromptParent.SetActive(true);
        }
        else
        {
            confirmPromptParent.SetActive(false);
        }
    }

    public void ToggleOptionsMenu()
    {
        if (optionsMenuParent.activeSelf == false)
        {
            optionsMenuParent.SetActive(true);
            // Sliders are refreshed only when the menu is being shown, not when it is hidden.
            AudioManagerScript.SetSliders();
        }
        else
        {
            optionsMenuParent.SetActive(false);
        }
    }

    public void LoadLevel(string level) {
        // Resets shared static progress so the new scene starts at combo 1, level 1, score 0 and
        // six colors. The instance fields below need puzzleMovementScript, which Start assigns.
        PuzzleMovement.comboCount = 1;
        MenuAndStats.levelNumber = 1;
        PuzzleMovement.currentScore = 0;
        puzzleMovementScript.levelProgressPercentage = 0;
        puzzleMovementScript.levelScore = 0;
        // Time.timeScale carries across scene loads, so a game paused at 0 would otherwise stay
        // frozen.
        Time.timeScale = 1;
        MenuScript.activeMenuPanel = string.Empty;
        PuzzleMovement.levelColorCount = 6;
        SceneManager.LoadScene(level);
    }

    public void Retry() { 

        // With no lives left, the game over panel is swapped for the earn-lives panel and no level
        // loads.
        if (MenuAndStats.livesRemaining < 1)
        { 
            menuScript.HideGameOver();
            menuScript.ShowEarnMoreLivesPanel();
        }
        else { 
            print("Test");
            menuScript.HideGameOver();
            statTrackingScript.DecrementLives();
            MenuAndStats.startingNewGame = true;
            adHandlerScript.ShowInsterstitialAd();
            
            // Modes 2 and 3 restart at size 3, the lowest size tier that StartNextLevel grows
            // from.
            if (MenuAndStats.gameMode == 2 || MenuAndStats.gameMode == 3) { 
                MenuAndStats.PuzzleSize = 3; 
            }

            LoadLevel("Level");
        } 
    }

    public void StartNextLevel() {
       
        MenuScript.activeMenuPanel = string.Empty;
        if (MenuAndStats.gameMode == 2 || MenuAndStats.gameMode == 3)
        {
            // Levels 1–5 keep the current size, 6–11 use 4, and 12 and up use 5. For example,
            // level 12 gives 5.
            if (MenuAndStats.levelNumber >= 6 && MenuAndStats.levelNumber < 12) { MenuAndStats.PuzzleSize = 4; }
            else if (MenuAndStats.levelNumber >= 12) { MenuAndStats.PuzzleSize = 5; }
            // Story mode reads its level data at storyLevel, the 0-based index of the level reached.
            if (MenuAndStats.gameMode == 3) { MenuAndStats.storyLevel = MenuAndStats.levelNumber - 1; }
            
            // Set to false here and to true in Retry, so the loaded level can tell a continuation
            // from a restart.
            MenuAndStats.startingNewGame = false;
            SceneManager.LoadScene("Level");
        }

        else
        {
            // Other modes reload the scene without changing the puzzle size or startingNewGame.
            SceneManager.LoadScene("Level");
        }
    }
}
