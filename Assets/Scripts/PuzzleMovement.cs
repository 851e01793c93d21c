/*
 * Runs the in-game loop of a sliding-cube puzzle through static state shared with the menu, level,
 * stats and UI scripts. Start resets or keeps that state by game mode. FixedUpdate then drains the
 * timer, and Update turns touches or clicks into cube moves, area-bomb aiming or rotation of the
 * whole puzzle. A cube moves only into the face-adjacent empty slot, and CreateNewLevel takes over
 * when the tween ends. Scores pass through UpdateScore into CheckLevelComplete, which raises a
 * flag that Update consumes. When the timer empties, BreakPuzzle scatters the cubes and
 * FixedUpdate shows game over and stores results in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PuzzleMovement : MonoBehaviour
{
	/// <summary>
	/// Multiplier applied by UpdateScore; FixedUpdate drops it back to 1 once more than six seconds
	/// pass since timeOfLastMatch.
	/// </summary>
	public static float comboCount = 1;
	/// <summary>
	/// Cached once in Start from objects tagged PuzzlePiece; PieceAt scans this array, so an object
	/// that gets the tag later is not in it.
	/// </summary>
	public static GameObject[] allPuzzleCubes;
	public static AudioManager audioManagerScript;
	public static int blockerCount;
	public static float cameraStartingZPosition;
	public static bool checkingMatches;
	public static CreateNewLevel createNewLevelScript;
	public static List<GameObject> cubesToDelete;
	public static GameObject currentBombTarget;
	public static int currentScore;
	public static int cubesBroken;
	public Text cubeCountText;
	/// <summary>
	/// Added to localScale on each ScaleCubeUp step; 0.125 takes a cube from 0 to 1 in eight steps.
	/// </summary>
	public Vector3 cubeScaleSpeed = new Vector3(0.125f, 0.125f, 0.125f);
	public static Vector3 emptyCubePosition;
	/// <summary>
	/// The empty slot: CheckCubeIsMoveable measures adjacency against its local position, and
	/// MoveChosenCube swaps places with it.
	/// </summary>
	public static GameObject emptySpaceCube;
	public GameObject dustParticle;
	public static bool draggingFinger;
	public GameObject explosionParticle;
	public Vector2 initialTouchPosition;
	public static RaycastHit hit;
	public static List<GameObject> inactiveCubes;
	public bool laserGunActive;
	public Image levelProgress;
	public float levelProgressPercentage;
	public static int levelColorCount = 6;
	public float levelScore;
	public static int levelScoreNeeded = 500;
	public static List<GameObject> matchingCubes;
	public static bool isGameActive;
	public static float movesRemaining = 10;
	public static bool objectIsMoveable;
	public static bool playerAction;
	public GameObject points;
	public static GameObject pointsCanvas;
	public float repositionCubesSpeed = 15;
	public static float rotSpeed = 1300;
	public static int scoreToAdd;
	public Text scoreText;
	public static Vector3 selectedCubePosition;
	public Material[] sideColors;
	public static MenuAndStats statTrackingScript;
	public static MenuScript menuScript;
	public Image timer;
	/// <summary>
	/// Taken off the timer fill each fixed step; at 0.00028 a full bar (1.0) lasts about 3572
	/// steps.
	/// </summary>
	public static float timerDecrement = 0.00028f;
	public float timerSpeed = 0.00001f;
	/// <summary>
	/// Start of the current combo window; FixedUpdate compares Time.time against it.
	/// </summary>
	public static float timeOfLastMatch;
	public static float timeSinceLastMatch;
	public Vector2 touchPositionChange;
	public bool trackingTime;
	public static UI UIScript;
	public static bool usingBomb;
	public Text comboCountText;
	public static BombManager bombManagerScript;
	/// <summary>
	/// Set once the game over panel is shown, so FixedUpdate does not fill it in again.
	/// </summary>
	public static bool gameOver;
	public static bool touchingPiece;
	public static GameObject CurrentActivePiece;
	/// <summary>
	/// Set by BreakPuzzle after the scattered cubes are destroyed; FixedUpdate waits for it before
	/// showing game over.
	/// </summary>
	public static bool readyToShowGameOver;
	/// <summary>
	/// Set as BreakPuzzle starts, so FixedUpdate starts the break only once per run.
	/// </summary>
	public static bool breakingPuzzle;
	public static FacebookManager fbManager;

	public void Awake()
	{
		// Each lookup needs the named object or component to be in the scene; the GameObject.Find
		// chains throw at once if the object is missing.
		fbManager = Camera.main.GetComponent("FacebookManager") as FacebookManager;
		statTrackingScript = GameObject.Find("StatTracker").GetComponent("MenuAndStats") as MenuAndStats;
		menuScript = Camera.main.GetComponent("MenuScript") as MenuScript;
		audioManagerScript = GameObject.Find("AudioManager").GetComponent("AudioManager") as AudioManager;
		createNewLevelScript = Camera.main.GetComponent<CreateNewLevel>();
		pointsCanvas = GameObject.Find("World_Canvas");
		points = (GameObject)Resources.Load("Points");
		cubeCountText = GameObject.Find("CubeCount").GetComponent<Text>();
		scoreText = GameObject.Find("ScoreText").GetComponent<Text>();
		timer = GameObject.Find("Timer").GetComponent<Image>();
		comboCountText = GameObject.Find("ComboText").GetComponent<Text>();
	}

	public void OnApplicationPause(bool pauseStatus)
	{
		// Pausing opens the pause menu unless its panel already sits at or left of the on-screen
		// x. Resuming after an interstitial clears that flag and calls ShowPauseMenu(false), with
		// no active panel name.
		if (pauseStatus)
		{
			if (!(menuScript.pauseMenuPanel.transform.localPosition.x <= menuScript.menuPanelOnScreenPosition.x))
			{
				menuScript.ShowPauseMenu(true);
				MenuScript.activeMenuPanel = "Pause";
			}
		}
		else
		{
			if (AdHandler.playingInterstitial)
			{
				AdHandler.playingInterstitial = false;
				menuScript.ShowPauseMenu(false);
				// An empty panel name lets Update process puzzle input again.
				MenuScript.activeMenuPanel = string.Empty;
			}
		}
	}

	public void Start()
	{
		// Mode 3 keeps the level data that CreateNewLevel set; only the ended game's flags and score are cleared.
		if (MenuAndStats.gameMode != 3)
		{
			ResetVariables();
		}
		else
		{
			isGameActive = false;
			currentScore = 0;
			ClearGameOverFlags();
		}
		// Scaled time drives WaitForSeconds and the timed tweens, so it is reset to normal speed
		// here.
		Time.timeScale = 1;
		timeSinceLastMatch = Time.time;
		// Modes 1 and 2 both run the countdown at the same drain rate; other modes leave
		// trackingTime as it was.
		if (MenuAndStats.gameMode == 1)
		{
			timerDecrement = 0.00028f;
			trackingTime = true;
		}
		else
		{
			if (MenuAndStats.gameMode == 2)
			{
				timerDecrement = 0.00028f;
				trackingTime = true;
			}
		}
		allPuzzleCubes = GameObject.FindGameObjectsWithTag("PuzzlePiece");
		matchingCubes = new List<GameObject>();
		cubesToDelete = new List<GameObject>();
		inactiveCubes = new List<GameObject>();
		blockerCount = 0;
		RefreshScoreUI();
		cameraStartingZPosition = Camera.main.transform.position.z;
		UIScript = GameObject.Find("UI_Canvas").GetComponent("UI") as UI;

		// The same UI component is stored both here and on MenuAndStats.
		MenuAndStats.UIScript = GameObject.Find("UI_Canvas").GetComponent("UI") as UI;
		UIScript.levelNumberText.text = MenuAndStats.levelNumber.ToString();
	}

	public void GameSetup()
	{
		// Refreshes the labels and restarts the match clock without touching any game flags.
		RefreshScoreUI();
		timeSinceLastMatch = Time.time;
	}

	public void SetGameAsStarted()
	{
		trackingTime = true;
		checkingMatches = false;
		objectIsMoveable = true;
		comboCount = 1;

		// Score and broken-cube count reset only on level 1, so later levels carry the running
		// total forward.
		if (MenuAndStats.levelNumber == 1)
		{
			currentScore = 0;
			cubesBroken = 0;
		}
		timeSinceLastMatch = Time.time;
		// With timeOfLastMatch at 0, FixedUpdate's six-second check fires on its next step once
		// Time.time is past 6, and resets the combo.
		timeOfLastMatch = 0;
		ToggleGameActive(true);
	}

	public void ToggleGameActive(bool active)
	{
		isGameActive = active;
	}

	public void TogglePlayerAction(bool active)
	{
		playerAction = active;
	}

	public void CheckNewHighScore()
	{
		// Best and last score and cube count are kept under separate keys for mode 1 and mode 2;
		// other modes store nothing. GetInt returns 0 for a missing key, so the first positive
		// result becomes the record.
		if (MenuAndStats.gameMode == 1)
		{
			if (currentScore > PlayerPrefs.GetInt("HighScoreChallenge"))
			{
				PlayerPrefs.SetInt("HighScoreChallenge", currentScore);
			}
			if (MenuAndStats.cubeCount > PlayerPrefs.GetInt("HighCubeCountChallenge"))
			{
				PlayerPrefs.SetInt("HighCubeCountChallenge", MenuAndStats.cubeCount);
			}
			PlayerPrefs.SetInt("LastGameScoreChallenge", currentScore);
			PlayerPrefs.SetInt("LastGameCubeCountChallenge", MenuAndStats.cubeCount);
		}
		else
		{
			if (MenuAndStats.gameMode == 2)
			{
				if (currentScore > PlayerPrefs.GetInt("HighScoreLevels"))
				{
					PlayerPrefs.SetInt("HighScoreLevels", currentScore);
				}
				if (MenuAndStats.cubeCount > PlayerPrefs.GetInt("HighCubeCountLevels"))
				{
					PlayerPrefs.SetInt("HighCubeCountLevels", MenuAndStats.cubeCount);
				}
				PlayerPrefs.SetInt("LastGameScoreLevels", currentScore);
				PlayerPrefs.SetInt("LastGameCubeCountLevels", MenuAndStats.cubeCount);
			}
		}
	}

	public void FixedUpdate()
	{
		// The countdown pauses while the tutorial panel is visible.
		if (trackingTime && isGameActive && (!createNewLevelScript.TutorialPanel.activeSelf))
		{
			// Image.fillAmount clamps to 0..1, so repeated subtraction settles on exactly 0, which
			// the equality test below relies on.
			timer.fillAmount -= timerDecrement;
			if (timer.fillAmount == 0)
			{
				// The first step at zero starts the break and returns. Later steps wait until
				// BreakPuzzle reports the cubes are gone.
				if (!breakingPuzzle)
				{
					StartCoroutine(BreakPuzzle());
					return;
				}
				else
				{
					if (readyToShowGameOver && !gameOver)
					{
						// Skipped while the game over panel is already on screen; setting gameOver
						// stops this block from running again.
						if (!(menuScript.gameOverPanel.transform.localPosition.x <= menuScript.menuPanelOnScreenPosition.x))
						{
							menuScript.ShowGameOver();
							MenuScript.activeMenuPanel = "GameOver";
							gameOver = true;
							MenuAndStats.gameOver = true;
							menuScript.GameOverScore.text = "Score: " + currentScore;
							menuScript.GameOverCubes.text = "Cubes Broken: " + MenuAndStats.cubeCount;
							// The max multiplier is read from the prefs key for the current mode
							// and rounded to one decimal.
							menuScript.GameOverMultiplier.text = "Max Multiplier: " + Math.Round(PlayerPrefs.GetFloat(MenuAndStats.gameMode == 2 ? "LastGameComboLevels" : "LastGameComboChallenge"), 1);
							// Unlike CheckNewHighScore, this records the level reached instead of
							// the cube count, under each mode's own keys.
							if (MenuAndStats.gameMode == 1)
							{
								PlayerPrefs.SetInt("LastGameMode", 1);
								if (currentScore > PlayerPrefs.GetInt("HighScoreChallenge"))
								{
									PlayerPrefs.SetInt("HighScoreChallenge", currentScore);
								}
								if (MenuAndStats.levelNumber > PlayerPrefs.GetInt("HighLevelChallenge"))
								{
									PlayerPrefs.SetInt("HighLevelChallenge", MenuAndStats.levelNumber);
								}
								PlayerPrefs.SetInt("LastGameScoreChallenge", currentScore);
								PlayerPrefs.SetInt("LastGameLevelChallenge", MenuAndStats.levelNumber);
							}
							else
							{
								if (MenuAndStats.gameMode == 2)
								{
									PlayerPrefs.SetInt("LastGameMode", 2);
									if (currentScore > PlayerPrefs.GetInt("HighScoreLevels"))
									{
										PlayerPrefs.SetInt("HighScoreLevels", currentScore);
									}
									if (MenuAndStats.levelNumber > PlayerPrefs.GetInt("HighLevelLevels"))
									{
										PlayerPrefs.SetInt("HighLevelLevels", MenuAndStats.levelNumber);
									}
									PlayerPrefs.SetInt("LastGameScoreLevels", currentScore);
									PlayerPrefs.SetInt("LastGameLevelLevels", MenuAndStats.levelNumber);
								}
							}
							fbManager.CheckHighScore();
						}
					}
				}
			}
		}
		if (isGameActive && (!CreateNewLevel.randomizing))
		{

			// Combo window: after more than six seconds without a new timeOfLastMatch, the
			// multiplier falls back to 1 and a new window starts.
			if ((Time.time - timeOfLastMatch) > 6)
			{
				timeOfLastMatch = Time.time;
				comboCount = 1;
				RefreshScoreUI();
			}
		}
	}

	public void Update()
	{
		if (MenuAndStats.IsLevelComplete && !MenuAndStats.CheckingPuzzle && isGameActive)
		{

			// The flag is cleared before LevelCompleted runs, so completion is handled once.
			// CheckingPuzzle or an inactive game defers it to a later frame.
			MenuAndStats.IsLevelComplete = false;
			LevelCompleted();
		}
		// Puzzle input is read only while no menu panel name is set; the Escape handling below
		// runs either way.
		if (MenuScript.activeMenuPanel == string.Empty)
		{
			if (createNewLevelScript.buildForMobile)
			{
				foreach (Touch touch in Input.touches)
				{
					Ray ray = Camera.main.ScreenPointToRay(touch.position);
					if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId))
					{
						// A touch counts only if it is off the UI, the level complete panel is off
						// screen, the ray hits within 4500 units and the game is active.
						if (!(menuScript.levelCompletePanel.transform.localPosition.x <= menuScript.menuPanelOnScreenPosition.x) && Physics.Raycast(ray, out hit, 4500) && isGameActive)
						{
							// A piece is moved only when the touch ends, and only if it sits next
							// to the empty slot. touchingPiece blocks rotation while the finger
							// rests on it.
							if (hit.collider.gameObject.tag == "PuzzlePiece" && !CreateNewLevel.randomizing)
							{
								CurrentActivePiece = hit.collider.gameObject;
								touchingPiece = true;
								if (touch.phase == TouchPhase.Ended)
								{
									AimAreaBomb(hit.collider.gameObject);
									if (CheckCubeIsMoveable(hit.collider.gameObject))
									{
										MoveChosenCube(hit.collider.gameObject);
									}
									else
									{
										print("Ah ah ah, you didn't say the magic word!");
									}
								}
							}
							else
							{
								// This branch catches pieces hit while the puzzle is randomizing
								// and, with the laser active, blockers. Both can be aimed at but
								// not moved.
								if (hit.collider.gameObject.tag == "PuzzlePiece" || laserGunActive && (hit.collider.gameObject.tag == "SteelCube" || hit.collider.gameObject.tag == "BrickCube" || hit.collider.gameObject.tag == "BrokenBrickCube"))
								{
									touchingPiece = true;
									playerAction = true;
									if (touch.phase == TouchPhase.Ended) AimAreaBomb(hit.collider.gameObject);
								}
							}
							// Touches that hit the puzzle skip the drag flag; any other touch
							// clears touchingPiece and starts a drag.
							continue;
						}
					}
					touchingPiece = false;
					draggingFinger = true;
				}
				if (Input.touches.Length > 0 && draggingFinger && isGameActive && !touchingPiece && !breakingPuzzle)
				{
					// The first touch's delta as a share of screen size, times rotSpeed, is
					// treated as degrees. Example: 10 px on a 1000 px screen gives 0.01 × 1300 ×
					// 0.01745 × 2.5 ≈ 0.567 radians.
					float rotX = (Input.touches[0].deltaPosition.x / Screen.width) * rotSpeed * Mathf.Deg2Rad * 2.5f;
					float rotY = (Input.touches[0].deltaPosition.y / Screen.height) * rotSpeed * Mathf.Deg2Rad * 2.5f;
					// Turns the object this component is on about the world up and right axes
					// through its position.
					gameObject.transform.RotateAround(Vector3.up, -rotX);
					gameObject.transform.RotateAround(Vector3.right, rotY);
				}
				if (Input.touchCount == 0)
				{
					touchingPiece = false;
					if (draggingFinger == true)
					{
						draggingFinger = false;
					}
				}
			}
			else
			{
				if (Input.GetMouseButtonDown(0))
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit = default(RaycastHit);
					// The press point is recorded only when no drag is already running.
					if (!draggingFinger)
					{
						initialTouchPosition = Input.mousePosition;
					}
					if (!EventSystem.current.IsPointerOverGameObject() && !(menuScript.levelCompletePanel.transform.localPosition.x <= menuScript.menuPanelOnScreenPosition.x) && Physics.Raycast(ray, out hit, 4500) && isGameActive)
					{
						if (hit.collider.gameObject.tag == "PuzzlePiece" && !CreateNewLevel.randomizing)
						{
							CurrentActivePiece = hit.collider.gameObject;
							if (CheckCubeIsMoveable(hit.collider.gameObject))
							{
								MoveChosenCube(hit.collider.gameObject);
							}
							else
							{
								print("Ah ah ah, you didn't say the magic word!");
							}
						}
						// A clicked piece reaches this block too, so it is both moved above (if
						// adjacent) and aimed at here.
						if (hit.collider.gameObject.tag == "PuzzlePiece" || laserGunActive && (hit.collider.gameObject.tag == "SteelCube" || hit.collider.gameObject.tag == "BrickCube" || hit.collider.gameObject.tag == "BrokenBrickCube"))
						{
							playerAction = true;
							AimAreaBomb(hit.collider.gameObject);
						}
					}
					else
					{
						// A click on UI, on empty space or while play is blocked starts a drag.
						draggingFinger = true;
					}
				}
				// On the desktop path this sets the game active on every frame it runs, so the
				// drag check below passes whenever a drag is on.
				isGameActive = true;
				if (draggingFinger && isGameActive && !breakingPuzzle)
				{
					// Example: a mouse axis value of 1 on a 1000 px wide screen gives 1/1000 ×
					// 1300 × 10 = 13 degrees, about 0.227 radians.
					float rotX = (((Input.GetAxis("Mouse X") / Screen.width) * rotSpeed) * 10) * Mathf.Deg2Rad;
					float rotY = (((Input.GetAxis("Mouse Y") / Screen.height) * rotSpeed) * 10) * Mathf.Deg2Rad;
					gameObject.transform.RotateAround(Vector3.up, -rotX);
					gameObject.transform.RotateAround(Vector3.right, rotY);
				}
				if (Input.GetMouseButtonUp(0))
				{
					if (draggingFinger == true)
					{
						draggingFinger = false;
					}
				}
			}
		}
		// Escape walks a small panel state machine. Empty opens Pause; Pause, GameOver and
		// LevelComplete go to Confirm; Options returns to Pause. Confirm goes back to GameOver,
		// LevelComplete or Pause, depending on which flag is set.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			string openWindow = MenuScript.activeMenuPanel;
			if (openWindow == string.Empty)
			{
				menuScript.ShowPauseMenu(true);
				MenuScript.activeMenuPanel = "Pause";
			}
			else
			{
				if (openWindow == "Pause")
				{
					menuScript.HidePauseMenu(false);
					menuScript.ShowConfirmPrompt();
					MenuScript.activeMenuPanel = "Confirm";
				}
				else
				{
					if (openWindow == "Options")
					{
						menuScript.HideOptionsPanel();
						menuScript.ShowPauseMenu(false);
						MenuScript.activeMenuPanel = "Pause";
					}
					else
					{
						if (openWindow == "Confirm")
						{
							if (gameOver)
							{
								menuScript.HideConfirmPrompt();
								menuScript.ShowGameOver();
								MenuScript.activeMenuPanel = "GameOver";
							}
							else
							{
								if (MenuScript.levelComplete)
								{
									menuScript.HideConfirmPrompt();
									menuScript.ShowLevelComplete();
									MenuScript.activeMenuPanel = "LevelComplete";
								}
								else
								{
									menuScript.HideConfirmPrompt();
									menuScript.ShowPauseMenu(false);
									MenuScript.activeMenuPanel = "Pause";
								}
							}
						}
						else
						{
							if (openWindow == "GameOver")
							{
								menuScript.HideGameOver();
								menuScript.ShowConfirmPrompt();
								MenuScript.activeMenuPanel = "Confirm";
							}
							else
							{
								if (openWindow == "LevelComplete")
								{
									menuScript.HideLevelComplete();
									menuScript.ShowConfirmPrompt();
									MenuScript.activeMenuPanel = "Confirm";
								}
							}
						}
					}
				}
			}
		}
	}

	public IEnumerator BreakPuzzle()
	{
		breakingPuzzle = true;
		GameObject explosionSource = CreateNewLevel.puzzleCore;
		foreach (Transform cube in CreateNewLevel.mainPuzzle.transform)
		{
			// Every child gets a Rigidbody. Only children with a BoxCollider become triggers and
			// are pushed, with force 160, from the core within radius 15.
			Rigidbody cubeRigid = cube.gameObject.AddComponent<Rigidbody>();
			BoxCollider cubeCol = cube.GetComponent("BoxCollider") as BoxCollider;
			if (cubeCol != null)
			{
				cubeCol.isTrigger = true;
				cubeRigid.AddExplosionForce(160, explosionSource.transform.position, 15);
			}
		}
		yield return new WaitForSeconds(2);
		// Destroy is deferred to the end of the frame, so this loop still visits every child.
		foreach (Transform cube in CreateNewLevel.mainPuzzle.transform)
		{
			Destroy(cube.gameObject);
		}
		// FixedUpdate shows game over only after this is set.
		readyToShowGameOver = true;
	}

	/// <summary>
	/// While the area bomb is armed, the piece or blocker hit becomes its target, and the bomb starts
	/// on the line through it.
	/// </summary>
	public void AimAreaBomb(GameObject target)
	{
		if (laserGunActive)
		{
			currentBombTarget = target;
			bombManagerScript.CreateAreaBomb(target.transform.position);
		}
	}

	public List<GameObject> GetSurroundingPieces()
	{
		// No target means no scan; the method returns null in either path.
		if (currentBombTarget == null)
		{
			return null;
		}
		// Pieces keep the names they were built with when they move; position follows them.
		int[] targetPosition = (currentBombTarget.GetComponent("GamePieceScript") as GamePieceScript).position;
		List<GameObject> surroundingPieces = new List<GameObject>();
		// The target plus up to six face neighbours, looked up by grid position.
		surroundingPieces.Add(currentBombTarget);
		int x = targetPosition[0];
		int y = targetPosition[1];
		int z = targetPosition[2];
		GameObject cube = PieceAt(x + 1, y, z);
		if (cube != null)
		{
			surroundingPieces.Add(cube);
		}
		cube = PieceAt(x, y + 1, z);
		if (cube != null)
		{
			surroundingPieces.Add(cube);
		}
		cube = PieceAt(x, y, z + 1);
		if (cube != null)
		{
			surroundingPieces.Add(cube);
		}
		cube = PieceAt(x - 1, y, z);
		if (cube != null)
		{
			surroundingPieces.Add(cube);
		}
		cube = PieceAt(x, y - 1, z);
		if (cube != null)
		{
			surroundingPieces.Add(cube);
		}
		cube = PieceAt(x, y, z - 1);
		if (cube != null)
		{
			surroundingPieces.Add(cube);
		}
		// The scan is scored at double value. With all six neighbours and combo 1, seven cubes
		// give 20, 50, 90, 140, 200, 270, 350.
		UpdateScore(surroundingPieces, 2);
		int a = 0;
		while (a < surroundingPieces.Count)
		{
			GamePieceScript gps = surroundingPieces[a].GetComponent("GamePieceScript") as GamePieceScript;
			// Each scanned piece runs its own rotation coroutine, then CreateNewLevel runs its
			// post-move step.
			StartCoroutine(gps.rotateGamePiece());
			++a;
		}
		createNewLevelScript.RandomizePuzzleAfterMove();
		return null;
	}

	/// <summary>The piece standing at x-y-z now, never the empty slot (allPuzzleCubes holds the pieces only).</summary>
	public GameObject PieceAt(int x, int y, int z)
	{
		// A linear scan of the cached array, repeated for each of the six neighbour lookups.
		foreach (GameObject piece in allPuzzleCubes)
		{
			int[] position = (piece.GetComponent("GamePieceScript") as GamePieceScript).position;
			if (position[0] == x && position[1] == y && position[2] == z) return piece;
		}
		return null;
	}

	public bool CheckCubeIsMoveable(GameObject CubeToCheck)
	{
		// Adjacency uses exact float equality in local space: the cube must be exactly one unit
		// from the empty slot on one axis and equal on the other two. Example: empty at (0,0,0)
		// accepts (1,0,0) and rejects (1,1,0).
		if (CubeToCheck.transform.localPosition.x == emptySpaceCube.transform.localPosition.x + 1 || CubeToCheck.transform.localPosition.x == emptySpaceCube.transform.localPosition.x - 1)
		{
			if (CubeToCheck.transform.localPosition.y == emptySpaceCube.transform.localPosition.y && CubeToCheck.transform.localPosition.z == emptySpaceCube.transform.localPosition.z)
			{
				return true;
			}
		}
		else
		{
			if (CubeToCheck.transform.localPosition.y == emptySpaceCube.transform.localPosition.y + 1 || CubeToCheck.transform.localPosition.y == emptySpaceCube.transform.localPosition.y - 1)
			{
				if (CubeToCheck.transform.localPosition.x == emptySpaceCube.transform.localPosition.x && CubeToCheck.transform.localPosition.z == emptySpaceCube.transform.localPosition.z)
				{
					return true;
				}
			}
			else
			{
				if (CubeToCheck.transform.localPosition.z == emptySpaceCube.transform.localPosition.z + 1 || CubeToCheck.transform.localPosition.z == emptySpaceCube.transform.localPosition.z - 1)
				{
					if (CubeToCheck.transform.localPosition.x == emptySpaceCube.transform.localPosition.x && CubeToCheck.transform.localPosition.y == emptySpaceCube.transform.localPosition.y)
					{
						return true;
					}
				}
				else
				{
					return false;
				}
			}
		}
		// Reached when one axis is off by one but the other two do not match.
		return false;
	}

	public IEnumerator DestroyCubes(List<GameObject> matchingCubes)
	{
		// After one second, each listed cube's material is set to white with alpha 1 of 255;
		// reading .material gives each renderer its own material instance.
		yield return new WaitForSeconds(1);
		foreach (GameObject matches in matchingCubes)
		{
			matches.GetComponent<Renderer>().material.color = new Color32(255, 255, 255, 1);
		}
	}

	public void RefreshScoreUI()
	{
		scoreText.text = "Score: " + currentScore.ToString();
		// F1 always shows one decimal: a combo of 1 reads "1.0x".
		comboCountText.text = comboCount.ToString("F1") + "x";
	}

	public void MoveChosenCube(GameObject cubeToMove)
	{
		audioManagerScript.PlayClip(2);
		// The two position arrays change owners, so any array reference taken earlier now
		// describes the other cube.
		int[] prevPosition = cubeToMove.GetComponent<GamePieceScript>().position;
		int[] emptyPosition = emptySpaceCube.GetComponent<GamePieceScript>().position;
		cubeToMove.GetComponent<GamePieceScript>().position = emptyPosition;
		emptySpaceCube.GetComponent<GamePieceScript>().position = prevPosition;
		// Both objects tween linearly at repositionCubesSpeed to each other's local position. Only
		// the moved cube's tween calls RandomizePuzzleAfterMove on the main camera object when it
		// ends.
		iTween.MoveTo(emptySpaceCube, iTween.Hash("x", cubeToMove.transform.localPosition.x, "y", cubeToMove.transform.localPosition.y, "z", cubeToMove.transform.localPosition.z, "speed", repositionCubesSpeed, "easetype", "linear", "islocal", true));
		iTween.MoveTo(cubeToMove, iTween.Hash("x", emptySpaceCube.transform.localPosition.x, "y", emptySpaceCube.transform.localPosition.y, "z", emptySpaceCube.transform.localPosition.z, "speed", repositionCubesSpeed, "easetype", "linear", "islocal", true, "oncomplete", "RandomizePuzzleAfterMove", "oncompletetarget", Camera.main.gameObject));
	}

	public void AddToDeleteList()
	{
		// The hide step is skipped while the level complete panel is on screen.
		if (cubesToDelete.Count > 0)
		{
			if (!(menuScript.levelCompletePanel.transform.localPosition.x <= menuScript.menuPanelOnScreenPosition.x))
			{
				HideCubes();
			}
		}
		// ResetDeleteList runs 0.1 s later. If the list still holds cubes then, it is replaced
		// with a new empty list after another 0.1 s.
		StartCoroutine(ShowCubes(0.1f));
	}

	public void UpdateScore(List<GameObject> cubesInMatch)
	{
		UpdateScore(cubesInMatch, 1);
	}

	public void UpdateScore(List<GameObject> cubesInMatch, int multiplier)
	{

		scoreToAdd = 0;
		int count = cubesInMatch.Count;
		for (int i = 0; i < count; i++)
		{
			// Each cube adds 10 + 5i, scaled by combo and multiplier, and the int cast truncates
			// the running total at every step. Example at combo 1.5: 15, then 37.5 becomes 37.
			scoreToAdd = (int)(scoreToAdd + (10 + (i * 5)) * comboCount * multiplier);
			// The total is awarded once, at the last index, and only if that object still exists;
			// Unity's bool conversion is false for a destroyed object. An empty list adds nothing
			// but still checks for completion.
			if (i == (count - 1) && cubesInMatch[i])
			{
				ShowPoints(scoreToAdd, cubesInMatch[i].gameObject.transform.position);
				currentScore += scoreToAdd;
				levelScore += scoreToAdd;
				CheckNewHighScore();
				RefreshScoreUI();
			}
		}
		CheckLevelComplete();
	}

	public void ShowPoints(int scoreToShow, Vector3 position)
	{
		if (isGameActive)
		{
			// The popup is spawned only during active play and placed at z = -4 before it is
			// parented to the world canvas.
			GameObject spawnPoints = Instantiate<GameObject>(points, new Vector3(position.x, position.y, 0), Quaternion.identity);
			spawnPoints.transform.position = new Vector3(spawnPoints.transform.position.x, spawnPoints.transform.position.y, -4);
			spawnPoints.transform.SetParent(pointsCanvas.transform);
			Points newPoints = spawnPoints.GetComponent("Points") as Points;
			newPoints.PositionPoints(scoreToShow);
		}
	}

	public void CheckLevelComplete()
	{

		if (MenuAndStats.gameMode == 1)
		{
			// Mode 1 threshold: 3 × level × levelScoreNeeded + 500. With the default 500 that is
			// 2000 at level 1 and 3500 at level 2.
			if (levelScore >= ((((3 * MenuAndStats.levelNumber) * levelScoreNeeded) + 500)))
			{
				MenuAndStats.IsLevelComplete = true;
			}
		}
		else
		{
			// Mode 3 compares against levelScoreNeeded directly; mode 2 never completes a level
			// here.
			if (MenuAndStats.gameMode == 3)
			{
				if (levelScore >= levelScoreNeeded)
				{
					print("levelScore= " + levelScore + "      Needed = " + levelScoreNeeded);
					MenuAndStats.IsLevelComplete = true;
					MenuScript.levelComplete = true;
					menuScript.levelCompleteText.text = "Level " + MenuAndStats.levelNumber.ToString() + " Complete!";
				}
			}
		}
	}

	public void ResetLevelTimer()
	{
		// Only timed mode 1 play gains 0.015 fill, capped at 1, which is about 54 fixed steps of
		// drain. The sound plays in every mode.
		if (trackingTime && MenuAndStats.gameMode == 1)
		{

			UIScript.timer.fillAmount += 0.015f;
			if (!(UIScript.timer.fillAmount <= 1))
			{
				UIScript.timer.fillAmount = 1;
			}
		}
		audioManagerScript.PlayClip(3);
	}

	public void LevelCompleted()
	{
		// Both branches advance the level and record scores; only modes other than 1 stop play and
		// show the level complete panel.
		if (MenuAndStats.gameMode != 1)
		{

			trackingTime = false;
			isGameActive = false;

			menuScript.ShowLevelComplete();
			MenuScript.activeMenuPanel = "LevelComplete";


			MenuAndStats.levelNumber += 1;
			print("Level Numbe = " + MenuAndStats.levelNumber);
			CheckNewHighScore();
			// The colour count starts at 5 here; the ladder then raises it to 6, 7, 8 and 9 at
			// levels 6, 8, 12 and 20, so level 8 gives 7. The mode 1 branch has no floor, so below
			// level 6 it keeps its previous count.
			levelColorCount = 5;
			if (MenuAndStats.levelNumber >= 20)
			{
				levelColorCount = 9;
			}
			else
			{
				if (MenuAndStats.levelNumber >= 12)
				{
					levelColorCount = 8;
				}
				else
				{
					if (MenuAndStats.levelNumber >= 8)
					{
						levelColorCount = 7;
					}
					else
					{
						if (MenuAndStats.levelNumber >= 6)
						{
							levelColorCount = 6;
						}
					}
				}
			}
			levelScore = 0;
			UIScript.levelNumberText.text = MenuAndStats.levelNumber.ToString();
		}
		else
		{
			MenuAndStats.levelNumber += 1;
			CheckNewHighScore();
			if (MenuAndStats.levelNumber >= 20)
			{
				levelColorCount = 9;
			}
			else
			{
				if (MenuAndStats.levelNumber >= 12)
				{
					levelColorCount = 8;
				}
				else
				{
					if (MenuAndStats.levelNumber >= 8)
					{
						levelColorCount = 7;
					}
					else
					{
						if (MenuAndStats.levelNumber >= 6)
						{
							levelColorCount = 6;
						}
					}
				}
			}
			levelScore = 0;
			UIScript.levelNumberText.text = MenuAndStats.levelNumber.ToString();
			// Mode 1 keeps playing, so the score labels are refreshed instead of a panel being
			// shown.
			RefreshScoreUI();
		}
	}

	public void HideCubes()
	{
	}

	public void CreateBlocker(List<GameObject> cubes)
	{
		// Blocker share is tested with the new blocker counted. With 20 pieces, 4 blockers give
		// 5/20 = 0.25 and are allowed, while 5 give 0.3 and are refused. With no pieces, the ratio
		// is infinite and refused.
		int cubeCount = GameObject.FindGameObjectsWithTag("PuzzlePiece").Length;
		int steelCount = GameObject.FindGameObjectsWithTag("SteelCube").Length;
		int brickCount = GameObject.FindGameObjectsWithTag("BrickCube").Length;
		int brokenBrickCount = GameObject.FindGameObjectsWithTag("BrokenBrickCube").Length;
		bool tooManyBlockers = (float)(steelCount + brickCount + brokenBrickCount + 1) / cubeCount > 0.25f;
		// Range(0, 100) yields 0–99, so the chance in percent equals the level number: 5% at level
		// 5, and certain from level 100.
		int randomNum = UnityEngine.Random.Range(0, 100);
		if (!tooManyBlockers && randomNum < MenuAndStats.levelNumber)
		{
			int randomType = UnityEngine.Random.Range(0, 2);
			if (randomType == 0)
			{
				// The list must hold at least one cube; with an empty list, Range(0, 0) gives
				// index 0 and the lookup throws.
				StartCoroutine(MakeSteelCube(cubes[UnityEngine.Random.Range(0, cubes.Count)]));
			}
			else
			{
				StartCoroutine(MakeBrickCube(cubes[UnityEngine.Random.Range(0, cubes.Count)]));
			}
		}
	}

	public IEnumerator MakeSteelCube(GameObject cube)
	{
		// The tag changes at once, so tag counts and input treat the cube as a blocker during the
		// shrink-and-grow animation that ends at scale 0.5.
		cube.tag = "SteelCube";
		GamePieceScript matchGamePieceScript = cube.GetComponent("GamePieceScript") as GamePieceScript;

		iTween.ScaleTo(cube, iTween.Hash("scale", new Vector3(0, 0, 0), "time", GamePieceScript.scaleSpeed));
		matchGamePieceScript.ConvertPieceToBlocker(0);
		yield return new WaitForSeconds(GamePieceScript.scaleSpeed);
		iTween.ScaleTo(cube, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", GamePieceScript.scaleSpeed));
	}

	public IEnumerator MakeBrickCube(GameObject cube)
	{
		cube.tag = "BrickCube";
		GamePieceScript matchGamePieceScript = cube.GetComponent("GamePieceScript") as GamePieceScript;

		iTween.ScaleTo(cube, iTween.Hash("scale", new Vector3(0, 0, 0), "time", GamePieceScript.scaleSpeed));
		matchGamePieceScript.ConvertPieceToBlocker(1);
		yield return new WaitForSeconds(GamePieceScript.scaleSpeed);
		iTween.ScaleTo(cube, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", GamePieceScript.scaleSpeed));
	}

	public void MakeBrokenBrickCube(GameObject cube)
	{

		// This is retagged and converted with the same blocker type as a brick, but without any
		// scale animation.
		cube.tag = "BrokenBrickCube";
		GamePieceScript matchGamePieceScript = cube.GetComponent("GamePieceScript") as GamePieceScript;
		matchGamePieceScript.ConvertPieceToBlocker(1);
	}

	public void MakeIntoGamePiece(GameObject cube)
	{
	}

	public void HideCubesForAreaBomb()
	{
	}

	public IEnumerator ShowCubes(float yieldTime)
	{
		yield return new WaitForSeconds(yieldTime);
		StartCoroutine(ResetDeleteList());
	}

	public IEnumerator ResetDeleteList()
	{
		if (cubesToDelete.Count > 0)
		{
			yield return new WaitForSeconds(0.1f);
			cubesToDelete = new List<GameObject>();
		}
	}

	public IEnumerator ScaleCubeUp(GameObject cubeToScale)
	{
		// Grows in steps of at least one frame each until the x scale reaches 1; starting from 0
		// that takes eight steps.
		while (cubeToScale.transform.localScale.x < 1)
		{
			cubeToScale.transform.localScale += cubeScaleSpeed;
			yield return new WaitForSeconds(0.01f);
		}
	}

	public void CheckIfHitObjectIsMoveable(GameObject gameObjectHit)
	{
	}

	public void LoadLevel(string level)
	{
		// LoadScene completes on the next frame, so the resets below still run first.
		SceneManager.LoadScene(level);
		comboCount = 1;
		currentScore = 0;
		cubesBroken = 0;
		levelProgressPercentage = 0;
		levelScore = 0;
	}

	public void RestartLevel()
	{
		// Counters and colour count are restored to level 1 values, then the start routine for the
		// current mode is called; other modes start nothing.
		MenuAndStats.levelNumber = 1;
		currentScore = 0;
		cubesBroken = 0;
		MenuAndStats.cubeCount = 0;
		levelColorCount = 6;
		if (MenuAndStats.gameMode == 1)
		{
			statTrackingScript.StartEndlessGame();
		}
		else
		{
			if (MenuAndStats.gameMode == 2)
			{
				statTrackingScript.StartTimedGame();
			}
			else
			{
				if (MenuAndStats.gameMode == 3)
				{
					statTrackingScript.StartStoryGame();
				}
			}
		}
	}

	public void ResetVariables()
	{

		// Input and play are always switched off, but the full reset runs only while
		// startingNewGame is set. The flag is consumed here, so a second call resets nothing more.
		TogglePlayerAction(false);
		isGameActive = false;
		if (!MenuAndStats.startingNewGame)
		{
			return;
		}
		MenuAndStats.startingNewGame = false;
		blockerCount = 0;
		checkingMatches = false;
		comboCount = 1;
		currentScore = 0;
		cubesBroken = 0;
		MenuAndStats.cubeCount = 0;
		draggingFinger = false;
		levelScoreNeeded = 500;
		MenuAndStats.levelNumber = 1;
		movesRemaining = 10;
		objectIsMoveable = false;
		playerAction = false;
		scoreToAdd = 0;
		timeOfLastMatch = 0;
		timeSinceLastMatch = 0;
		timerDecrement = 0.00028f;
		usingBomb = false;
		ClearGameOverFlags();
	}

	public void ClearGameOverFlags()
	{
		// Clearing breakingPuzzle and readyToShowGameOver re-arms the timer-out path in
		// FixedUpdate for the next run.
		gameOver = false;
		MenuAndStats.gameOver = false;
		MenuScript.levelComplete = false;
		readyToShowGameOver = false;
		breakingPuzzle = false;
	}
}
