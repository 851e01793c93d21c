/*
 * Exercises the Level scene from the Menu: Game.StartLevel enters Levels mode or, by button name,
 * Challenge. Tests that need a known run press Recenter and wait a second. Game.Board then clears
 * every piece's colours and gives colour 1 on one face slot to the named pieces, so tapping a
 * piece beside the empty slot completes a run of known size. Results are read back through the
 * "show" command output, PlayerPrefs, static fields of MenuAndStats and PuzzleMovement, and panel
 * x positions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the Level scene, through the example's start and commands.</summary>
public class LevelTests
{
	/// <summary>
	/// The x positions PanelX reads for a panel on screen and off it.
	/// </summary>
	const float OnScreen = 0, OffScreen = 1500;
	/// <summary>
	/// The orientation slot the runs are laid on: the face the named pieces share at the third
	/// coordinate's outer layer.
	/// </summary>
	const int FrontFace = 3;

	[Fact]
	public void EachGameSpendsALifeThatComesBackAfterFifteenMinutes()
	{
		Game.StartLevel();
		// Entering a level leaves five lives saved.
		Assert.Equal(5, PlayerPrefs.GetInt("LivesRemaining"));
		Game.Run("press PauseButton");
		Game.Run("press PauseMenuButton");
		Game.Run("wait 0.5");
		// The countdown to the next life reads between 14:00 and 15:59.
		Assert.Matches("LifeTimer: Lives: 5    Next Life: 1[45]:[0-5][0-9]\n", Game.Run("show"));
		// Backdating the last free life by 15 minutes makes the next check award a sixth life.
		PlayerPrefs.SetString("LastFreeLife", DateTime.UtcNow.AddMinutes(-15).ToString());
		Game.Run("wait 0.1");
		Assert.Contains("LifeTimer: Lives: 6\n", Game.Run("show"));
	}

	[Fact]
	public void WithNoLivesLeftTheStartButtonsOpenEarnMoreLivesAndEscapeHidesIt()
	{
		Game.Start();
		// Zero lives is set after the Menu has loaded, and the short wait lets the Menu see it
		// before Levels is pressed.
		PlayerPrefs.SetInt("LivesRemaining", 0);
		Game.Run("wait 0.1");
		Game.Run("press LevelsButton");
		Game.Run("wait 0.5");
		Assert.Equal("Menu", Host.ActiveScene);
		Assert.Equal(OnScreen, Game.PanelX("EarnMoreLivesPanel"));
		Assert.Equal("EarnMoreLives", MenuScript.activeMenuPanel);
		Game.Run("key escape");
		Game.Run("wait 0.5");
		Assert.Equal((OffScreen, OffScreen), (Game.PanelX("EarnMoreLivesPanel"), Game.PanelX("ConfirmPromptPanel")));
	}

	[Fact]
	public void ChallengeClearingAddsTimeRaisesTheLevelSilentlyAndSavesTheScore()
	{
		PuzzleMovement puzzle = Game.StartLevel("ChallengeButton");
		Assert.Equal(4, MenuAndStats.PuzzleSize);
		// A size-4 shell: 64 slots minus the 8 inner ones minus the empty slot gives 55 pieces.
		Assert.Equal(4 * 4 * 4 - 2 * 2 * 2 - 1, PuzzleMovement.allPuzzleCubes.Length);
		Game.Run("press RecenterButton");
		Game.Run("wait 1");
		Game.Board(FrontFace, "2-4-4", "3-4-4", "4-3-4");
		Image timer = Game.Text("ScoreText").transform.parent.Find("Timer").GetComponent<Image>();
		timer.fillAmount = 0.5f;
		// A high level score, so this clear's points push the level number to 2 without the
		// LevelCompletePanel coming on screen.
		puzzle.levelScore = 1999;
		Game.Run("tap 4-3-4");
		Game.Run("wait 0.2");
		// Clearing adds a little time: 0.5 rises to between 0.505 and 0.515.
		Assert.InRange(timer.fillAmount, 0.505f, 0.515f);
		Assert.Equal(45, PlayerPrefs.GetInt("HighScoreChallenge"));
		Game.Run("wait 1.5");
		Assert.Equal("2", Game.Text("LevelNumber").text);
		Assert.Equal(OffScreen, Game.PanelX("LevelCompletePanel"));
	}

	[Fact]
	public void LevelsGameIsSizeThreeWithATimerRunningDownAndSavesItsScore()
	{
		Game.StartLevel();
		Assert.Equal(2, MenuAndStats.gameMode);
		Assert.Equal(3, MenuAndStats.PuzzleSize);
		Image timer = GameObject.Find("Timer").GetComponent<Image>();
		float before = timer.fillAmount;
		Game.Run("press RecenterButton");
		Game.Run("wait 1");
		// During the one-second recenter the timer drains between 0.01 and 0.02 of its fill.
		Assert.InRange(before - timer.fillAmount, 0.01f, 0.02f);
		Game.Board(FrontFace, "1-3-3", "2-3-3", "3-2-3");
		Game.Run("tap 3-2-3");
		Game.Run("wait 0.2");
		// The run is worth 10 + 15 + 20 = 45, saved both as the best and as the last score.
		Assert.Equal(45, PlayerPrefs.GetInt("HighScoreLevels"));
		Assert.Equal(45, PlayerPrefs.GetInt("LastGameScoreLevels"));
	}

	[Fact]
	public void TheCubeIsAShellOfNamedPiecesWithTheEmptyCornerAndNoRunLeft()
	{
		Game.StartLevel();
		var names = PuzzleMovement.allPuzzleCubes.Select(p => p.name).ToList();
		// A 3×3×3 shell has 26 pieces; the empty slot makes it 25.
		Assert.Equal(26 - 1, names.Count);
		// Every piece lies on the outside, so some coordinate is 1 or 3.
		Assert.All(names, n => Assert.Contains(n.Split('-'), c => c == "1" || c == "3"));
		Assert.Equal(names.Count, names.Distinct().Count());
		Assert.Equal("3-3-3", PuzzleMovement.emptySpaceCube.name);
		Assert.Equal(new Vector3(1, 1, 1), PuzzleMovement.emptySpaceCube.transform.localPosition);
		Assert.All(PuzzleMovement.allPuzzleCubes, p => Assert.All(p.GetComponent<GamePieceScript>().orientation, c => Assert.InRange(c, 1, 6)));
		CreateNewLevel level = Camera.main.GetComponent<CreateNewLevel>();
		// Face slot for each axis and outer layer: layer 1 then layer 3 of x, y and z, for example
		// axis 0 uses slot 4 for layer 1 and slot 2 for layer 3. RandomizeSide on every outer
		// layer must leave no matches behind.
		int[] faceSlots = { 4, 2, 0, 5, 1, 3 };
		for (int axis = 0; axis < 3; axis++) { level.RandomizeSide(axis, 1, faceSlots[2 * axis]); level.RandomizeSide(axis, 3, faceSlots[2 * axis + 1]); }
		Assert.Empty(CreateNewLevel.matchesForCube);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void APieceNextToTheEmptySlotSlidesInAndOthersStay(bool mobile)
	{
		Game.StartLevel(mobile: mobile);
		Game.Run("press RecenterButton");
		Game.Run("wait 1");
		Vector3 slot = PuzzleMovement.emptySpaceCube.transform.localPosition;
		Vector3 diagonal = GameObject.Find("2-2-3").transform.localPosition;
		// 2-2-3 sits diagonal to the empty slot, so its tap does nothing. 2-3-3 is beside the slot
		// and swaps with it.
		Game.Run("tap 2-2-3");
		Game.Run("tap 2-3-3");
		Game.Run("wait 0.5");
		Assert.Equal(diagonal, GameObject.Find("2-2-3").transform.localPosition);
		Assert.Equal(slot, GameObject.Find("2-3-3").transform.localPosition);
		// Pieces keep their names when they move: 2-3-3 now holds position [3,3,3], and the empty
		// slot takes [2,3,3].
		Assert.Equal(new[] { 3, 3, 3 }, Game.Piece("2-3-3").position);
		Assert.Equal(new[] { 2, 3, 3 }, PuzzleMovement.emptySpaceCube.GetComponent<GamePieceScript>().position);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void ADragTurnsTheCubeAndRecenterTurnsTheEmptyFaceToTheCamera(bool mobile)
	{
		Game.StartLevel(mobile: mobile);
		Transform cube = GameObject.Find("MainPuzzle").transform;
		Quaternion before = cube.rotation;
		Game.Run("drag 100 0");
		Assert.NotEqual(before.eulerAngles, cube.rotation.eulerAngles);
		Game.Run("press RecenterButton");
		Game.Run("wait 1");
		// After recentering, the cube's forward points almost exactly away from world forward (dot
		// below −0.99).
		Assert.True(Vector3.Dot(cube.rotation * Vector3.forward, Vector3.forward) < -0.99f);
	}

	[Fact]
	public void ARunClearsAndScoresTenPlusFiveAPieceWithTheComboRisingAndPointsFloatingUp()
	{
		Game.StartLevel();
		Game.Run("press RecenterButton");
		Game.Run("wait 1");
		Game.Board(FrontFace, "1-3-3", "2-3-3", "3-2-3");
		Game.Run("tap 3-2-3");
		Game.Run("wait 0.2");
		string shown = Game.Run("show");
		// Three pieces score 10, 15 and 20, which is 45.
		Assert.Contains("ScoreText: Score: 45\n", shown);
		Assert.Contains("ComboText: 1.1x\n", shown);
		Assert.Contains("CubeCount: Cubes: 3\n", shown);
		Assert.Equal("45", GameObject.Find("World_Canvas").transform.GetChild(0).GetComponent<Text>().text.Substring(0, 2));
		Game.Run("wait 3");
		Assert.Equal(0, GameObject.Find("World_Canvas").transform.childCount);
		// The cleared pieces are recoloured, so the three front colours can no longer all be 1 (a
		// product of 1).
		Assert.NotEqual(1, Game.Piece("1-3-3").orientation[FrontFace] * Game.Piece("2-3-3").orientation[FrontFace] * Game.Piece("3-2-3").orientation[FrontFace]);
		Assert.False(MenuAndStats.CheckingPuzzle);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WhenTheTimerEmptiesTheCubeBreaksAndGameOverShowsAndSavesThenRetrySpendsALife()
	{
		Game.StartLevel();
		Game.Run("press RecenterButton");
		Game.Run("wait 1");
		Game.Board(FrontFace, "1-3-3", "2-3-3", "3-2-3");
		Game.Run("tap 3-2-3");
		// 71 s empties the timer, and the cube breaks: every piece has a Rigidbody.
		Game.Run("wait 71");
		Assert.All(PuzzleMovement.allPuzzleCubes, p => Assert.NotNull(p.GetComponent<Rigidbody>()));
		Game.Run("wait 3");
		Assert.Equal(OnScreen, Game.PanelX("GameOverPanel"));
		string shown = Game.Run("show");
		Assert.Contains("GameOverScore: Score: 45\n", shown);
		Assert.Contains("GameOverCubes: Cubes Broken: 3\n", shown);
		Assert.Contains("GameOverMultiplier: Max Multiplier: 1.1\n", shown);
		Assert.Equal(45, PlayerPrefs.GetInt("HighScoreLevels"));
		Assert.Equal(2, PlayerPrefs.GetInt("LastGameMode"));
		Game.Run("press RetryButton");
		Game.Run("wait 1");
		// Retry spends a life: 5 becomes 4, and time runs again.
		Assert.Equal(4, PlayerPrefs.GetInt("LivesRemaining"));
		Assert.Equal(OffScreen, Game.PanelX("GameOverPanel"));
		Assert.Equal(1, Time.timeScale);
		Game.Run("wait 75");
		// The new game's timer runs out with nothing cleared, so the counters start again from
		// zero.
		Assert.Contains("GameOverCubes: Cubes Broken: 0\n", Game.Run("show"));
	}

	[Fact]
	public void TheTutorialPagesHoldTheTimerUntilPlaySavesItIsDone()
	{
		Game.StartLevel(tutorial: true);
		Assert.Contains("TutorialPageNumber: 1/8\n", Game.Run("show"));
		Assert.Null(GameObject.Find("TutorialPreviousButton"));
		Game.Run("press TutorialNextButton");
		Assert.Contains("TutorialPageNumber: 2/8\n", Game.Run("show"));
		Game.Run("press TutorialPreviousButton");
		Assert.Contains("TutorialText: " + GameObject.Find("TutorialPanel").GetComponent<Tutorial>().tutorialTextValues[0], Game.Run("show"));
		// From page 2 back to 1, seven Next presses reach page 8, where Next is gone.
		for (int i = 0; i < 7; i++) Game.Run("press TutorialNextButton");
		Assert.Null(GameObject.Find("TutorialNextButton"));
		Game.Run("wait 2");
		// The timer stays full while any tutorial page is open.
		Assert.Equal(1, GameObject.Find("Timer").GetComponent<Image>().fillAmount);
		Game.Run("press TutorialPlayButton");
		Assert.Equal(1, PlayerPrefs.GetInt("CompletedTutorial"));
		Assert.Null(GameObject.Find("TutorialPanel"));
		Game.Run("wait 1");
		Assert.True(GameObject.Find("Timer").GetComponent<Image>().fillAmount < 1);
	}

	[Fact]
	public void RestartSpendsALifeAndStartsOverAndMenuLeavesTheLevel()
	{
		Game.StartLevel("ChallengeButton");
		// Raised values that Restart must put back to level 1 and six colours.
		MenuAndStats.levelNumber = 8;
		PuzzleMovement.levelColorCount = 7;
		Game.Run("press PauseButton");
		Game.Run("press RestartButton");
		Game.Run("wait 1");
		// Restart also spends a life, 5 becoming 4.
		Assert.Equal(("Level", 4, 1, 6), (Host.ActiveScene, PlayerPrefs.GetInt("LivesRemaining"), MenuAndStats.levelNumber, PuzzleMovement.levelColorCount));
		Game.Run("press PauseButton");
		Game.Run("press PauseMenuButton");
		Assert.Equal(("Menu", 1f, ""), (Host.ActiveScene, Time.timeScale, MenuScript.activeMenuPanel));
	}
}
