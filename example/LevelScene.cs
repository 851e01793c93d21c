// Scene data for the Level scene: the camera with the level scripts, the canvases, the HUD the
// scripts find by name, the tutorial, the panels off screen with their buttons, and the prefabs
// CreateNewLevel and GamePieceScript index, as blank placeholders of the sizes the code reads.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
	static void Level()
	{
		// The three level scripts share the main camera's object, and the buttons below are wired
		// straight to these instances.
		Camera camera = Build.MainCamera(typeof(FacebookManager), typeof(MenuScript), typeof(CreateNewLevel));
		MenuScript menu = camera.GetComponent<MenuScript>();
		CreateNewLevel level = camera.GetComponent<CreateNewLevel>();
		FacebookManager facebook = camera.GetComponent<FacebookManager>();
		Build.EventSystem();
		Build.Obj("World_Canvas");
		GameObject canvas = Build.Ui("UI_Canvas", null, typeof(UI));
		UI ui = canvas.GetComponent<UI>();
		Transform hud = canvas.transform;
		// Runs before the HUD so that menu.optionsMenuPanel and menu.confirmPromptPanel exist when
		// they are copied onto ui further down.
		SharedPanels(menu, hud);

		// Not kept in any field; it exists only as an object named CubeCount under the HUD.
		Build.Label("CubeCount", hud, "Cubes: 0");
		ui.scoreText = Build.Label("ScoreText", hud, "Score: 0");
		ui.comboCountText = Build.Label("ComboText", hud, "1.0x");
		ui.levelNumberText = Build.Label("LevelNumber", hud, "1");
		ui.timer = Build.Picture("Timer", hud);
		TimerColorChange timerColour = ui.timer.gameObject.AddComponent<TimerColorChange>();
		timerColour.colors = new[] { Color.green, Color.yellow, Color.red };
		timerColour.changeTime = 0.5f;
		// timerParent is the timer image's own object, not a separate parent.
		ui.timerParent = ui.timer.gameObject;
		ui.levelProgress = Build.Picture("LevelProgress", hud);
		ui.bombTextures = Enumerable.Range(0, 4).Select(i => Build.Blank("Bomb" + i)).ToArray();
		// UnityEngine.Random.Range with ints excludes its maximum, so the starting sprite is
		// Bomb0, Bomb1 or Bomb2 and never bombTextures[3].
		ui.bombButton = Build.Picture("BombButton", hud, ui.bombTextures[Random.Range(0, 3)]);
		ui.bombButtonButton = ui.bombButton.gameObject.AddComponent<Button>();
		ui.bombButtonText = Build.Label("BombButtonText", ui.bombButton.transform);
		// BombManager is its own root object; the click lambda captures it and hands over the bomb
		// button's Image.
		BombManager bombs = Build.Obj("BombManager", null, typeof(BombManager)).GetComponent<BombManager>();
		ui.bombButtonButton.onClick.AddListener(() => bombs.ActivateBomb(ui.bombButton));
		ui.optionsMenuParent = menu.optionsMenuPanel;
		ui.confirmPromptParent = menu.confirmPromptPanel;
		Build.Button("PauseButton", hud, () => menu.ShowPauseMenu(true));
		Build.Button("RecenterButton", hud, level.recenterCube);

		// The assignment stores the new panel in menu.pauseMenuPanel and yields it, so its
		// transform parents the buttons below.
		Transform pause = (menu.pauseMenuPanel = Build.Panel("PausePanel", hud, OffScreenX)).transform;
		Build.Button("ResumeButton", pause, () => menu.HidePauseMenu(true));
		Build.Button("PauseOptionsButton", pause, menu.ShowOptionsPanel);
		Build.Button("PauseInfoButton", pause, menu.ShowInfoPanel);
		Build.Button("PauseAchievementsButton", pause, menu.ShowAchievementsPanel);
		// MainPuzzle is not built here; it is looked up by name each time the button is clicked.
		Build.Button("RestartButton", pause, () => GameObject.Find("MainPuzzle").GetComponent<PuzzleMovement>().RestartLevel());
		Build.Button("PauseMenuButton", pause, () => ui.LoadLevel("Menu"));

		// One panel serves as both ui.GameOverParent and menu.gameOverPanel through the chained
		// assignment.
		Transform over = (ui.GameOverParent = menu.gameOverPanel = Build.Panel("GameOverPanel", hud, OffScreenX)).transform;
		menu.GameOverScore = Build.Label("GameOverScore", over);
		menu.GameOverCubes = Build.Label("GameOverCubes", over);
		menu.GameOverMultiplier = Build.Label("GameOverMultiplier", over);
		Build.Button("RetryButton", over, ui.Retry);
		Build.Button("GameOverMenuButton", over, () => ui.LoadLevel("Menu"));
		Build.Button("GameOverShareButton", over, facebook.Share);

		// As with game over, the UI script and the menu hold the same level-complete panel.
		Transform complete = (ui.levelCompleteParent = menu.levelCompletePanel = Build.Panel("LevelCompletePanel", hud, OffScreenX)).transform;
		menu.levelCompleteText = Build.Label("LevelCompleteText", complete);
		Build.Button("NextButton", complete, ui.StartNextLevel);
		Build.Button("LevelCompleteRetryButton", complete, ui.Retry);
		Build.Button("LevelCompleteMenuButton", complete, () => ui.LoadLevel("Menu"));

		// The background is built first, stored on the level and passed in; TutorialPanel then
		// hides both it and the panel.
		level.TutorialPanel = TutorialPanel(hud, level.TutorialPanelBackground = Build.Ui("TutorialPanelBackground", hud));
		level.powerUpName = Build.Picture("PowerUpName", hud);
		// The power-up name image starts disabled, with a FadeOutObject added on the same object.
		level.powerUpName.enabled = false;
		level.powerUpNameFadeScript = level.powerUpName.gameObject.AddComponent<FadeOutObject>();
		// Three name sprites in the order Timer, PlusSection, Randomizer.
		level.PowerUpNameTextures = new[] { Build.Blank("TimerName"), Build.Blank("PlusSectionName"), Build.Blank("RandomizerName") };
		// Copied from Scenes.mobile, which Program.Start sets before any scene is built.
		level.buildForMobile = mobile;
		// The inspector's level data, kept past the last level in TestJSON.json: that last level again.
		level.currentGameLevelData = new CreateNewLevel.GameSetting(8, 2200, 0.00042f, 7, 10, 5);

		// The lambda builds the prefabs and keeps them through its assignments to level, bombs and
		// power, so it returns null.
		Host.Asset(() =>
		{
			level.numberedCubePrefab = Piece("NumberedCube");
			level.numberedCubeCBAPrefab = Piece("NumberedCubeCBA");
			// The empty cube has no BoxCollider, unlike the numbered pieces, but carries a
			// GamePieceScript and FadeObjectInandOut.
			level.emptyCube = Build.Obj("EmptyCube", null, typeof(MeshRenderer), typeof(GamePieceScript), typeof(FadeObjectInandOut));
			level.emptyCube.GetComponent<MeshRenderer>().materials = Materials(7);
			level.emptyCube.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			// The Core cube has a renderer and collider but no script.
			level.steelCube = Build.Obj("Core", null, typeof(MeshRenderer), typeof(BoxCollider));
			level.plusSignParticle = Particle("PlusSignParticle");
			level.randomizerParticle = Particle("RandomizerParticle");
			bombs.areaBomb = Build.Obj("AreaBomb", null, typeof(BoxCollider), typeof(Rigidbody), typeof(AreaBomb));
			// Layer 2 is Unity's built-in Ignore Raycast layer.
			bombs.areaBomb.layer = 2;
			bombs.areaBomb.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			bombs.areaBomb.GetComponent<AreaBomb>().explosionParticle = Particle("BombExplosion");
			level.powerUp = Build.Obj("PowerUp", null, typeof(PowerUp));
			PowerUp power = level.powerUp.GetComponent<PowerUp>();
			// Tier one textures are Timer and PlusSection, tier two are Randomizer and
			// ColorZapper.
			power.tierOnePowerUp = new[] { Build.Texture("Timer"), Build.Texture("PlusSection") };
			power.tierTwoPowerUp = new[] { Build.Texture("Randomizer"), Build.Texture("ColorZapper") };
			power.colors = Build.Colors(8);
			return null;
		});
	}

	/// <summary>
	/// Each entry is its own new Material; both piece prefabs and the empty cube get seven.
	/// </summary>
	static Material[] Materials(int count) => Enumerable.Range(0, count).Select(i => new Material()).ToArray();

	/// <summary>
	/// Every particle prefab pairs a ParticleSystem with DestroyParticle and has no parent.
	/// </summary>
	static GameObject Particle(string name) => Build.Obj(name, null, typeof(ParticleSystem), typeof(DestroyParticle));

	/// <summary>A puzzle piece: ten colours, nine assisted textures, three blocker and three frame
	/// textures, eight power-up colours, seven materials (six sides, the frame last), a box, scale 0.5.</summary>
	static GameObject Piece(string name)
	{
		GameObject piece = Build.Obj(name, null, typeof(MeshRenderer), typeof(BoxCollider), typeof(GamePieceScript));
		// Both NumberedCube and NumberedCubeCBA come through here, so they differ only in name.
		piece.tag = "PuzzlePiece";
		piece.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		piece.GetComponent<MeshRenderer>().materials = Materials(7);
		GamePieceScript script = piece.GetComponent<GamePieceScript>();
		script.colorValues = Build.Colors(10);
		// Assist1 to Assist9, built as Texture2D objects rather than sprites.
		script.CBATextures = Enumerable.Range(1, 9).Select(i => Build.Texture("Assist" + i)).ToArray();
		script.blockerTextureList = new[] { Build.Texture("Steel"), Build.Texture("Brick"), Build.Texture("CrackedBrick") };
		script.frameTextures = new[] { Build.Texture("Frame"), Build.Texture("TierOneFrame"), Build.Texture("TierTwoFrame") };
		script.powerUpColors = Build.Colors(8);
		// Each call builds its own ExplodingCube and DustParticle, so the two piece prefabs do not
		// share them.
		script.explosionParticle = ExplodingCube();
		script.dustParticle = Particle("DustParticle");
		return piece;
	}

	static GameObject ExplodingCube()
	{
		GameObject cube = Build.Obj("ExplodingCube", null, typeof(ExplodingCube));
		ExplodingCube script = cube.GetComponent<ExplodingCube>();
		// Six sides named Side1 to Side6 are children of the exploding cube, each with its own
		// Rigidbody and MeshRenderer.
		script.sides = Enumerable.Range(1, 6).Select(i => Build.Obj("Side" + i, cube.transform, typeof(Rigidbody), typeof(MeshRenderer))).ToArray();
		script.explosionRotationRange = new Vector2(-200, 200);
		script.colorTextures = Build.Colors(8);
		return cube;
	}

	static GameObject TutorialPanel(Transform hud, GameObject background)
	{
		GameObject panel = Build.Ui("TutorialPanel", hud, typeof(Tutorial));
		Tutorial tutorial = panel.GetComponent<Tutorial>();
		Transform t = panel.transform;
		tutorial.background = background;
		tutorial.tutorialTextures = new[] { Build.Blank("FingerUp"), Build.Blank("FingerDown"), Build.Blank("FingerDrag") };
		// Four fingers, all starting on the FingerUp sprite at tutorialTextures[0].
		tutorial.fingers = Enumerable.Range(1, 4).Select(i => Build.Picture("Finger" + i, t, tutorial.tutorialTextures[0]).gameObject).ToArray();
		// fingerPointers[i] is the Image on fingers[i].
		tutorial.fingerPointers = tutorial.fingers.Select(f => f.GetComponent<Image>()).ToArray();
		// Seven positions stepping 40 along x at y = -100: i = 0 gives (0, -100, 0), i = 6 gives
		// (240, -100, 0).
		tutorial.fingerPositions = Enumerable.Range(0, 7).Select(i => new Vector3(i * 40, -100, 0)).ToArray();
		tutorial.bombButtons = new[] { Build.Picture("TutorialBomb1", t), Build.Picture("TutorialBomb2", t) };
		tutorial.backgroundImages = Enumerable.Range(1, 7).Select(i => Build.Blank("TutorialImage" + i)).ToArray();
		tutorial.tutorialTextBackground = Build.Picture("TutorialTextBackground", t);
		tutorial.tutorialImageBackground = Build.Picture("TutorialImage", t);
		tutorial.tutorialTextValues = new[] {
			"Tap a piece next to the empty slot to slide it in.",
			"Drag anywhere off the cube to turn it.",
			"Line up three or more of one colour on a face to clear them.",
			"Clearing quickly raises your multiplier.",
			"Clear four from the piece you moved to earn a power-up.",
			"Use the bomb button once a level.",
			"Steel and brick blockers appear in later levels.",
			"Beat the clock to reach the next level.",
		};
		// The text opens on the first of the eight tutorialTextValues.
		tutorial.tutorialText = Build.Label("TutorialText", t, tutorial.tutorialTextValues[0]);
		tutorial.pageNumber = Build.Label("TutorialPageNumber", t);
		// Next and previous change the step by +1 and -1.
		tutorial.nextStepButton = Build.Button("TutorialNextButton", t, () => tutorial.ChangeTutorialStep(1)).gameObject;
		tutorial.previousStepButton = Build.Button("TutorialPreviousButton", t, () => tutorial.ChangeTutorialStep(-1)).gameObject;
		tutorial.playButton = Build.Button("TutorialPlayButton", t, tutorial.CompleteTutorial).gameObject;
		// Everything starts hidden: the play button, the background and the panel, which is
		// returned inactive.
		tutorial.playButton.SetActive(false);
		background.SetActive(false);
		panel.SetActive(false);
		return panel;
	}
}
