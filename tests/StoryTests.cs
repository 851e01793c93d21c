/*
 * Drives story mode, game mode 3, through the Game helper's text commands and direct calls. The
 * tests cover level select, the level data each start applies, level completion, restarting after
 * a game over and cube growth between levels. Starting or restarting a story game spends a life,
 * seen as LivesRemaining falling below six.
 */
using UnityEngine;
using Xunit;

/// <summary>Story mode: level select, the level data and level complete, then the rules they rest on.</summary>
public class StoryTests
{
	[Fact]
	public void AStoryLevelStartsFromLevelSelectAppliesItsDataAndCompletesAtItsTarget()
	{
		Game.Start();
		PlayerPrefs.SetInt("CompletedTutorial", 1);
		Game.Run("key l");
		Assert.Contains("CurrentLevel: 1\n", Game.Run("show"));
		// Level 3 is two past the shown current level 1, so pressing it stays on LevelSelect;
		// pressing level 1 then starts it.
		Game.Run("press 3");
		Assert.Equal("LevelSelect", Host.ActiveScene);
		Game.Run("press 1");
		Game.Run("wait 1");
		Assert.Equal(3, MenuAndStats.gameMode);
		Assert.Equal(5, PlayerPrefs.GetInt("LivesRemaining"));
		Assert.Equal(300, PuzzleMovement.levelScoreNeeded);
		Assert.Equal(5, PuzzleMovement.levelColorCount);
		Game.Run("press RecenterButton");
		Game.Run("wait 1");
		Game.Board(3, "1-3-3", "2-3-3", "3-2-3");
		// Three pieces are laid out and the score is set ten short of the 300 target, so the match
		// made by the tap completes the level.
		GameObject.Find("MainPuzzle").GetComponent<PuzzleMovement>().levelScore = 290;
		Game.Run("tap 3-2-3");
		Game.Run("wait 2");
		Assert.Contains("LevelCompleteText: Level 1 Complete!\n", Game.Run("show"));
		Assert.Equal(0, Game.PanelX("LevelCompletePanel"));
		Game.Run("press NextButton");
		Game.Run("wait 1");
		// The next level's data raises the target to 500 and the label to 2. After the transition,
		// the score and the completion text are cleared.
		Assert.Equal(500, PuzzleMovement.levelScoreNeeded);
		Assert.Equal("2", Game.Text("LevelNumber").text);
		Game.Run("wait 2");
		string shown = Game.Run("show");
		Assert.Contains("ScoreText: Score: 0\n", shown);
		Assert.Contains("LevelCompleteText: \n", shown);
		Game.Run("key escape");
		Game.Run("key escape");
		Game.Run("key escape");
		Assert.Equal("Pause", MenuScript.activeMenuPanel);
	}

	[Theory, InlineData("2", "Level"), InlineData("3", "LevelSelect")]
	public void ALevelStartsOnlyWhenAtMostOnePastTheShownCurrentLevel(string button, string scene)
	{
		Game.Start();
		Game.Run("key l");
		Game.Run("press " + button);
		Assert.Equal(scene, Host.ActiveScene);
		// storyLevel is set to the pressed number minus one even when the level is refused.
		Assert.Equal(int.Parse(button) - 1, MenuAndStats.storyLevel);
	}

	[Fact]
	public void PastTheLastLevelInTheFileTheLastLevelPlaysAgain()
	{
		Game.Start();
		PlayerPrefs.SetInt("CompletedTutorial", 1);
		MenuAndStats.storyLevel = 8;
		GameObject.Find("StatTracker").GetComponent<MenuAndStats>().StartStoryGame();
		Game.Run("wait 1");
		// storyLevel 8 loads level 8 with a 2200 target on a size-5 cube.
		Assert.Equal((8, 2200, 5), (MenuAndStats.levelNumber, PuzzleMovement.levelScoreNeeded, MenuAndStats.PuzzleSize));
	}

	[Fact]
	public void AStoryGameAfterAGameOverPausesAndRestartReplaysItsLevelForALife()
	{
		Game.Start();
		PlayerPrefs.SetInt("CompletedTutorial", 1);
		// All game-over flags are left set before the new story game, which must still pause and
		// restart normally.
		PuzzleMovement.gameOver = MenuAndStats.gameOver = PuzzleMovement.breakingPuzzle = PuzzleMovement.readyToShowGameOver = true;
		MenuAndStats.storyLevel = 2;
		GameObject.Find("StatTracker").GetComponent<MenuAndStats>().StartStoryGame();
		Game.Run("wait 1");
		Game.Run("key escape");
		Game.Run("wait 0.5");
		Assert.Equal((0f, "Pause", 0f), (Time.timeScale, MenuScript.activeMenuPanel, Game.PanelX("PausePanel")));
		Game.Run("press RestartButton");
		Game.Run("wait 1");
		// Lives fall to 5 on the start and to 4 on the restart, and storyLevel 2 is level 3 with a
		// 700 target.
		Assert.Equal((1f, 4, 3, 700), (Time.timeScale, PlayerPrefs.GetInt("LivesRemaining"), MenuAndStats.levelNumber, PuzzleMovement.levelScoreNeeded));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LimitedMovesStartsTheStoryModeAndSpendsALife()
	{
		Game.Start();
		GameObject.Find("StatTracker").GetComponent<MenuAndStats>().StartLimitedMovesGame();
		Game.Run("wait 0.5");
		Assert.Equal("Level", Host.ActiveScene);
		Assert.Equal(3, MenuAndStats.gameMode);
		Assert.Equal(5, PlayerPrefs.GetInt("LivesRemaining"));
	}

	[Fact]
	public void SetVariablesAppliesTheLevelsSizeColoursTargetAndTimer()
	{
		Game.Reset();
		CreateNewLevel level = new GameObject().AddComponent<CreateNewLevel>();
		// The arguments are, in order, level number, target, timer decrement, colour count, moves
		// and puzzle size, the same order the assertion reads them back in.
		level.currentGameLevelData = new CreateNewLevel.GameSetting(7, 1800, 0.0004f, 7, 12, 4);
		level.SetVariables();
		Assert.Equal((7, 1800, 0.0004f, 7, 12f, 4), (MenuAndStats.levelNumber, PuzzleMovement.levelScoreNeeded, PuzzleMovement.timerDecrement,
			PuzzleMovement.levelColorCount, PuzzleMovement.movesRemaining, MenuAndStats.PuzzleSize));
	}

	[Theory]
	[InlineData(2, 5, 3), InlineData(2, 6, 4), InlineData(3, 11, 4), InlineData(3, 12, 5), InlineData(1, 12, 3)]
	public void TheNextLevelGrowsTheCubeFromLevelsSixAndTwelve(int mode, int level, int size)
	{
		PuzzleMovement puzzle = Game.StartLevel();
		MenuAndStats.gameMode = mode;
		MenuAndStats.levelNumber = level;
		MenuAndStats.PuzzleSize = 3;
		GameObject.Find("UI_Canvas").GetComponent<UI>().StartNextLevel();
		Assert.Equal(size, MenuAndStats.PuzzleSize);
		if (mode == 3) Assert.Equal(level - 1, MenuAndStats.storyLevel);
	}
}
