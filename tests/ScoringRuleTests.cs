/*
 * Tests the scoring rules of a single level in isolation. Each test first resets or starts a level
 * through the Game helper, then writes the static fields of PuzzleMovement and MenuAndStats
 * directly before calling the method under test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the Level's jobs rest on: colours, moves, matches, score, combo, targets and saved scores.</summary>
public class ScoringRuleTests
{
	[Theory, InlineData(1, 5, true), InlineData(6, 6, false)]
	public void ColourMappingAllowsOneRepeatOnlyBelowLevelSix(int level, int fewestColours, bool repeats)
	{
		// The single-repeat case is random, so 300 mappings are drawn to make it appear at level
		// one. Every colour must stay within 1 to 6, and at level six all six colours must differ.
		Game.Reset();
		GamePieceScript piece = new GameObject().AddComponent<GamePieceScript>();
		MenuAndStats.levelNumber = level;
		PuzzleMovement.levelColorCount = 6;
		var counts = Enumerable.Range(0, 300).Select(i => { piece.CreateColorMapping(); return piece.orientation; })
			.Select(o => { Assert.All(o, c => Assert.InRange(c, 1, 6)); return o.Distinct().Count(); }).ToList();
		Assert.True(counts.Min() >= fewestColours);
		Assert.Equal(repeats, counts.Contains(5));
	}

	[Fact]
	public void OnlyAPieceOneStepFromTheEmptySlotAlongOneAxisMoves()
	{
		PuzzleMovement puzzle = Game.StartLevel();
		// Each accepted name differs from 3-3-3 by one in a single coordinate. The rejected names
		// differ in two coordinates or by two steps.
		Assert.All(new[] { "2-3-3", "3-2-3", "3-3-2" }, n => Assert.True(puzzle.CheckCubeIsMoveable(GameObject.Find(n))));
		Assert.All(new[] { "2-2-3", "1-3-3", "3-1-1" }, n => Assert.False(puzzle.CheckCubeIsMoveable(GameObject.Find(n))));
	}

	[Fact]
	public void TheFloodFillTakesOneTouchingGroupAndLeavesTheRest()
	{
		Game.Reset();
		CreateNewLevel level = new GameObject().AddComponent<CreateNewLevel>();
		// Each object is named after its coordinates, so the groups can be compared by sorted name
		// whatever order they come back in.
		GameObject At(float x, float y) { var g = new GameObject(x + "," + y); g.transform.localPosition = new Vector3(x, y, 0); return g; }
		var bend = new[] { At(0, 0), At(1, 0), At(1, 1) };
		var apart = new[] { At(3, 3), At(3, 5) };
		var pieces = bend.Concat(apart).ToList();
		List<GameObject> group = level.CheckForMatches(pieces, new List<GameObject>());
		Assert.Equal(bend.OrderBy(g => g.name), group.OrderBy(g => g.name));
		// The found group is removed from the input list. The two leftovers sit two units apart in
		// y, so the next call returns only one of them.
		Assert.Equal(apart, pieces);
		Assert.Single(level.CheckForMatches(pieces, new List<GameObject>()));
	}

	[Fact]
	public void AMatchScoresTenPlusFiveForEachEarlierPieceTimesComboAndMultiplier()
	{
		PuzzleMovement puzzle = Game.StartLevel();
		var three = new List<GameObject> { GameObject.Find("1-1-1"), GameObject.Find("1-1-2"), GameObject.Find("1-1-3") };
		puzzle.UpdateScore(three);
		// The three pieces are worth 10, 15 and 20 at combo 1 and multiplier 1, which gives 45.
		Assert.Equal(45, PuzzleMovement.currentScore);
		PuzzleMovement.comboCount = 2;
		puzzle.UpdateScore(three, 2);
		// With combo 2 and multiplier 2, each value is multiplied by 4: 40 + 60 + 80 adds 180, for
		// 225 in all. The newest floating text shows only the 180 gained.
		Assert.Equal(45 + 40 + 60 + 80, PuzzleMovement.currentScore);
		Assert.Equal("Score: 225", Game.Text("ScoreText").text);
		Transform floating = GameObject.Find("World_Canvas").transform;
		Assert.Equal("180", floating.GetChild(floating.childCount - 1).GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void TheComboFallsBackToOneAfterSixSecondsWithoutAMatch()
	{
		Game.StartLevel();
		PuzzleMovement.comboCount = 2;
		PuzzleMovement.timeOfLastMatch = Time.time;
		// At 5.5 seconds the combo still holds; one more second takes it past six and it drops to
		// 1.
		Game.Run("wait 5.5");
		Assert.Equal(2, PuzzleMovement.comboCount);
		Game.Run("wait 1");
		Assert.Equal(1, PuzzleMovement.comboCount);
		Assert.Equal("1.0x", Game.Text("ComboText").text);
	}

	[Theory]
	[InlineData(1, 2, 3499, false), InlineData(1, 2, 3500, true), InlineData(3, 1, 500, true), InlineData(3, 1, 499, false), InlineData(2, 1, 100000, false)]
	public void TheLevelTargetGrowsWithTheLevelInChallengeAndIsTheLevelDataInStory(int mode, int level, int score, bool complete)
	{
		PuzzleMovement puzzle = Game.StartLevel();
		MenuAndStats.gameMode = mode;
		MenuAndStats.levelNumber = level;
		PuzzleMovement.levelScoreNeeded = 500;
		puzzle.levelScore = score;
		puzzle.CheckLevelComplete();
		Assert.Equal(complete, MenuAndStats.IsLevelComplete);
		if (mode == 3 && complete) Assert.Equal("Level 1 Complete!", Game.Text("LevelCompleteText").text);
	}

	[Theory]
	[InlineData(2, 4, 9, 5), InlineData(2, 5, 5, 6), InlineData(2, 7, 5, 7), InlineData(2, 11, 5, 8), InlineData(2, 19, 5, 9), InlineData(1, 4, 6, 6), InlineData(1, 5, 5, 6)]
	public void ACompletedLevelSetsTheColourCountByTheLevelReached(int mode, int level, int coloursBefore, int coloursAfter)
	{
		PuzzleMovement puzzle = Game.StartLevel();
		MenuAndStats.gameMode = mode;
		MenuAndStats.levelNumber = level;
		PuzzleMovement.levelColorCount = coloursBefore;
		puzzle.LevelCompleted();
		Assert.Equal(coloursAfter, PuzzleMovement.levelColorCount);
		Assert.Equal((level + 1).ToString(), Game.Text("LevelNumber").text);
	}

	[Theory, InlineData(1, "Challenge", "Levels"), InlineData(2, "Levels", "Challenge")]
	public void NewHighScoresAreSavedUnderTheModesKeysAndTheLastGameAlways(int mode, string keys, string otherKeys)
	{
		PuzzleMovement puzzle = Game.StartLevel();
		MenuAndStats.gameMode = mode;
		MenuAndStats.cubeCount = 7;
		PuzzleMovement.currentScore = 100;
		// The second call has a lower score and cube count, so only the last-game keys take its
		// values. The other mode's cube count keys stay unset.
		puzzle.CheckNewHighScore();
		PuzzleMovement.currentScore = 60;
		MenuAndStats.cubeCount = 3;
		puzzle.CheckNewHighScore();
		Assert.Equal(100, PlayerPrefs.GetInt("HighScore" + keys));
		Assert.Equal(60, PlayerPrefs.GetInt("LastGameScore" + keys));
		Assert.Equal(7, PlayerPrefs.GetInt("HighCubeCount" + keys));
		Assert.Equal(3, PlayerPrefs.GetInt("LastGameCubeCount" + keys));
		Assert.False(PlayerPrefs.HasKey("HighCubeCount" + otherKeys) || PlayerPrefs.HasKey("LastGameCubeCount" + otherKeys));
	}
}
