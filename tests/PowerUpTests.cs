/*
 * Tests power-ups, blockers and the bomb button in a live level. They build runs with Game.Board
 * on the front slot and clear them by tapping a piece into the empty slot. Power-ups are added by
 * instantiating the level's power-up prefab under a chosen piece. Tier, blocker and scoring rules
 * are also tested directly through CreateNewLevel, PuzzleMovement and BombManager methods.
 * Orientations snapshots taken before and after show which pieces were rerolled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Power-ups, blockers and the bomb button, then the rules they rest on.</summary>
public class PowerUpTests
{
	const int FrontFace = 3;

	/// <summary>
	/// Looked up on each use, so it always refers to the canvas of the current scene.
	/// </summary>
	static UI Ui => GameObject.Find("UI_Canvas").GetComponent<UI>();

	static PowerUp PowerUpOn(string piece)
	{
		// Only makes and parents the power-up; the caller chooses its tier and kind.
		PowerUp power = Object.Instantiate(Camera.main.GetComponent<CreateNewLevel>().powerUp).GetComponent<PowerUp>();
		power.transform.parent = GameObject.Find(piece).transform;
		return power;
	}

	static PuzzleMovement Recentered()
	{
		PuzzleMovement puzzle = Game.StartLevel();
		Game.Run("press RecenterButton");
		Game.Run("wait 1");
		return puzzle;
	}

	[Theory, InlineData(0), InlineData(1), InlineData(2)]
	public void EachBombDoesItsWorkAndTheButtonHides(int bomb)
	{
		Recentered();
		Ui.bombButton.sprite = Ui.bombTextures[bomb];
		Ui.timer.fillAmount = 0.5f;
		string[] before = Game.Orientations();
		Game.Run("press BombButton");
		// The third bomb waits for a target; 2-2-3 is a face centre with four shell neighbours.
		if (bomb == 2) Game.Run("tap 2-2-3");
		Game.Run("wait 3");
		int rerolled = Game.Orientations().Where((o, i) => o != before[i]).Count();
		if (bomb == 0) Assert.Equal(before.Length, rerolled);
		if (bomb == 1) Assert.InRange(Ui.timer.fillAmount, 0.7f, 0.76f);
		// Five pieces rerolled, scored double: 2 × (10 + 15 + 20 + 25 + 30) = 200.
		if (bomb == 2) Assert.Equal((5, 200), (rerolled, PuzzleMovement.currentScore));
		Assert.False(Ui.bombButton.gameObject.activeSelf);
		// The bomb button hides itself, while its Button component stays enabled.
		Assert.True(Ui.bombButtonButton.enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ARunOfFourFromTheMovedPieceLeavesAPowerUpThatFiresWhenCleared()
	{
		Recentered();
		Ui.bombButton.gameObject.SetActive(false);
		// A run of four that includes the moved piece 3-2-3 leaves it a power-up.
		Game.Board(FrontFace, "1-2-3", "1-3-3", "2-3-3", "3-2-3");
		Game.Run("tap 3-2-3");
		Game.Run("wait 0.2");
		Transform power = GameObject.Find("3-2-3").transform.Find("PowerUp(Clone)");
		Assert.Contains(power.tag, new[] { "Timer", "PlusSection" });
		Game.Run("wait 2");
		Ui.timer.fillAmount = 0.5f;
		Game.Board(FrontFace, "3-2-3", "2-3-3", "1-3-3");
		// A second run including the powered piece fires it; its name shows, then hides after
		// three seconds.
		Game.Run("tap 2-2-3");
		Game.Run("wait 1");
		Image name = GameObject.Find("PowerUpName").GetComponent<Image>();
		Assert.True(name.enabled);
		Assert.Null(GameObject.Find("3-2-3").transform.Find("PowerUp(Clone)"));
		Game.Run("wait 3");
		Assert.False(name.enabled);
	}

	[Fact]
	public void FromLevelSixAClearedPieceMayTurnToSteelOrBrick()
	{
		Recentered();
		MenuAndStats.levelNumber = 100;
		Game.Board(FrontFace, "1-3-3", "2-3-3", "3-2-3");
		Game.Run("tap 3-2-3");
		Game.Run("wait 1");
		int blockers = GameObject.FindGameObjectsWithTag("SteelCube").Length + GameObject.FindGameObjectsWithTag("BrickCube").Length;
		Assert.Equal(1, blockers);
	}

	[Fact]
	public void TierOneGivesATimerOrPlusSectionFrameAndTierTwoARandomizer()
	{
		Game.StartLevel();
		GamePieceScript piece = Game.Piece("1-1-1");
		var tags = new HashSet<string>();
		for (int i = 0; i < 20; i++)
		{
			PowerUp power = PowerUpOn("1-1-1");
			// Even rolls use tier 1 and odd rolls tier 2. Twenty rolls collect every tag that
			// shows up. Each call turns on panning and puts frame texture 1 on material 6.
			power.AssignTexture(i % 2 == 0 ? 1 : 2, 3, 2);
			tags.Add((i % 2 == 0 ? "1:" : "2:") + power.tag);
			Assert.True(piece.panTexture);
			Assert.Equal(piece.frameTextures[1], piece.thisRenderer.materials[6].mainTexture);
		}
		Assert.Equal(new[] { "1:PlusSection", "1:Timer", "2:Randomizer" }, tags.OrderBy(t => t));
	}

	[Fact]
	public void ClearingARandomizerScramblesTheWholeCubeAndShowsItsName()
	{
		Recentered();
		PowerUpOn("2-3-3").AssignTierTwoPowerUp(0, 1);
		Game.Board(FrontFace, "1-3-3", "2-3-3", "3-2-3");
		string[] before = Game.Orientations();
		Game.Run("tap 3-2-3");
		Game.Run("wait 1");
		Image name = GameObject.Find("PowerUpName").GetComponent<Image>();
		Assert.Equal((true, Camera.main.GetComponent<CreateNewLevel>().PowerUpNameTextures[2]), (name.enabled, name.sprite));
		Game.Run("wait 3");
		Assert.Equal(before.Length, Game.Orientations().Where((o, i) => o != before[i]).Count());
	}

	[Fact]
	public void TheTimerPowerUpAddsAQuarterButNeverPastFull()
	{
		Game.StartLevel();
		CreateNewLevel level = Camera.main.GetComponent<CreateNewLevel>();
		Ui.timer.fillAmount = 0.9f;
		level.FireTimerPowerup();
		Game.Run("wait 0.5");
		// 0.9 plus a quarter is capped at full instead of reaching 1.15.
		Assert.InRange(Ui.timer.fillAmount, 0.99f, 1f);
		Ui.timer.fillAmount = 0.2f;
		level.FireTimerPowerup();
		Game.Run("wait 1");
		// 0.2 + 0.25 = 0.45; the range allows for the timer draining during the wait.
		Assert.InRange(Ui.timer.fillAmount, 0.44f, 0.462f);
	}

	[Fact]
	public void ClearingAPlusSectionSpinsEveryPieceOnTheThreeLinesThroughIt()
	{
		Recentered();
		PowerUpOn("2-3-3").AssignTierOnePowerUp(1);
		Game.Board(FrontFace, "1-3-3", "2-3-3", "3-2-3");
		Game.Run("tap 3-2-3");
		Game.Run("wait 0.9");
		// 3-2-3 counts because the tap slid it into the slot at 3,3,3, which lies on the x line
		// through 2-3-3.
		var spun = PuzzleMovement.allPuzzleCubes.Where(p => p.transform.Find("PlusSignParticle(Clone)") != null).Select(p => p.name).OrderBy(n => n);
		// The trigger sits at 2-3-3: its lines are x = 1..3, y = 1..3 and z = 1..3 through it.
		Assert.Equal(new[] { "1-3-3", "2-1-3", "2-2-3", "2-3-1", "2-3-2", "2-3-3", "3-2-3" }, spun);
	}

	/// <summary>
	/// 25 pieces allow at most a quarter, 6.25. With 6 blockers already placed, a seventh would
	/// pass that, so none is added; at level 0 none comes either.
	/// </summary>
	[Theory, InlineData(0, 0, 0), InlineData(100, 0, 1), InlineData(100, 6, 0)]
	public void ABlockerComesAtTheLevelsChanceAndNeverPastAQuarterOfThePieces(int level, int blockersBefore, int added)
	{
		PuzzleMovement puzzle = Game.StartLevel();
		MenuAndStats.levelNumber = level;
		foreach (GameObject p in PuzzleMovement.allPuzzleCubes.Take(blockersBefore)) p.tag = "SteelCube";
		var matched = PuzzleMovement.allPuzzleCubes.Skip(10).Take(3).ToList();
		puzzle.CreateBlocker(matched);
		Assert.Equal(blockersBefore + added, GameObject.FindGameObjectsWithTag("SteelCube").Length + GameObject.FindGameObjectsWithTag("BrickCube").Length);
	}

	[Fact]
	public void ABrickBesideAClearingCracksOnceAPassThenBreaksBackIntoAPiece()
	{
		Game.StartLevel();
		CreateNewLevel level = Camera.main.GetComponent<CreateNewLevel>();
		GameObject brick = GameObject.Find("1-1-1");
		brick.tag = "BrickCube";
		var cleared = new List<GameObject> { GameObject.Find("2-1-1") };
		level.CheckBrick(new[] { brick }, cleared);
		Assert.Equal("BrokenBrickCube", brick.tag);
		// A crack sets the tag and shows blocker texture 2.
		Assert.Equal(brick.GetComponent<GamePieceScript>().blockerTextureList[2], brick.GetComponent<Renderer>().material.mainTexture);
		// A clearing away from the brick leaves it unchanged; the next one beside it turns it back
		// into a puzzle piece.
		level.CheckBrick(new[] { brick }, new List<GameObject> { GameObject.Find("3-3-3") });
		Assert.Equal("BrokenBrickCube", brick.tag);
		level.CheckBrick(new[] { brick }, cleared);
		Assert.Equal("PuzzlePiece", brick.tag);
	}

	[Fact]
	public void PositionsSnapToTheNearestHalf()
	{
		Game.StartLevel();
		var bombs = GameObject.Find("BombManager").GetComponent<BombManager>();
		var level = Camera.main.GetComponent<CreateNewLevel>();
		// Rounding to the nearest half: 1.26 → 1.5, 1.24 → 1.0, 1.4999 → 1.5.
		Assert.Equal(new[] { 1.5f, 1f, -1.5f, 1.5f }, new[] { bombs.numberCleanUp(1.26f), bombs.numberCleanUp(1.24f), level.numberCleanUp(-1.5f * 1.3f / 1.3f), level.numberCleanUp(1.4999f) });
	}

	[Fact]
	public void TheBombTargetAndItsNeighboursScoreDoubleAndNoTargetScoresNothing()
	{
		PuzzleMovement puzzle = Game.StartLevel();
		PuzzleMovement.currentBombTarget = null;
		// With no target, nothing is returned and nothing is scored.
		Assert.Null(puzzle.GetSurroundingPieces());
		Assert.Equal(0, PuzzleMovement.currentScore);
		PuzzleMovement.currentBombTarget = GameObject.Find("1-1-1");
		puzzle.GetSurroundingPieces();
		// Corner 1-1-1 and its three shell neighbours score 10, 15, 20 and 25, doubled, which is
		// 140.
		Assert.Equal(2 * (10 + 15 + 20 + 25), PuzzleMovement.currentScore);
	}

	[Fact]
	public void AfterAMoveTheAreaBombRerollsThePiecesTouchingItsTargetNowAndNeverTheEmptySlot()
	{
		Recentered();
		// With no pieces named, every colour is 0, so any nonzero colour afterwards marks a
		// rerolled piece.
		Game.Board(FrontFace);
		Game.Run("tap 3-2-3");
		Game.Run("wait 1");
		Ui.bombButton.sprite = Ui.bombTextures[2];
		Game.Run("press BombButton");
		Game.Run("tap 2-3-3");
		Game.Run("wait 3");
		string[] rerolled = PuzzleMovement.allPuzzleCubes.Where(p => p.GetComponent<GamePieceScript>().orientation.Any(c => c != 0)).Select(p => p.name).ToArray();
		// Neighbours are found by where pieces are now: 3-2-3, moved to 3,3,3, touches the target
		// and is rerolled.
		Assert.Equal(new[] { "1-3-3", "2-2-3", "2-3-2", "2-3-3", "3-2-3" }, rerolled.OrderBy(n => n));
		Assert.Empty(Host.Errors);
	}
}
