/*
 * Builds a cube puzzle from colored shell pieces and runs the loop that finds, scores and clears
 * matches on its six outer faces. Start optionally loads story-mode settings from a JSON file,
 * lays out the pieces under a new MainPuzzle object with loadCube, attaches PuzzleMovement and
 * then runs RandomizePuzzle. RandomizePuzzle scans every face once per color and flood-fills
 * touching same-color pieces into groups. Groups of three or more are scored and fire any
 * power-ups attached to them, and the method calls itself until a pass finds no match. Most state
 * sits in static fields shared with PuzzleMovement, GamePieceScript and MenuAndStats, so these
 * methods read and write values those classes also use.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using SimpleJSON;
using System.IO;



[Serializable]
public class CreateNewLevel : MonoBehaviour
{	
	/// <summary>
	/// Filled in RandomizePuzzle from the pieces tagged BrickCube and BrokenBrickCube, and handed
	/// to CheckBrick.
	/// </summary>
	[NonSerialized]
	public static GameObject[] brickBlockers;

	[NonSerialized]
	public  static GameObject[] crackedBrickBlockers;

	/// <summary>
	/// Gets the first piece of each matched group that held a Randomizer child; RandomizePuzzle
	/// only tests whether the list is non-empty and then empties it.
	/// </summary>
	[NonSerialized]
	public  static List<GameObject> RandomizerPieces = new List<GameObject>();

	/// <summary>
	/// Working list reused by CheckSideForSingleColor for each color; CheckForMatches removes
	/// pieces from it as they join a group.
	/// </summary>
	[NonSerialized]
	public  static List<GameObject> colorPieces;

	/// <summary>
	/// Each color whose matched group held a ColorZapper child is appended here; nothing in this
	/// class reads or clears the list.
	/// </summary>
	[NonSerialized]
	public static List<int> colorZapperColors = new List<int>();

	[NonSerialized]
	public static MenuAndStats StatTrackerScript;

	/// <summary>
	/// Pieces whose matched group held a PlusSection child; the next RandomizePuzzle pass spins the
	/// three axis lines through each of them and then empties the list.
	/// </summary>
	[NonSerialized]
	public  static List<GameObject> PlusSectionPieces = new List<GameObject>();

	/// <summary>
	/// Root object created in Start; every piece and the steel core are parented to it, so the cube
	/// rotates and moves as one.
	/// </summary>
	[NonSerialized]
	public  static GameObject mainPuzzle;

	[NonSerialized]
	public static PuzzleMovement PuzzleMovementScript;

	[NonSerialized]
	public static FadeObjectInandOut FadeObjectInandOutScript;

	[NonSerialized]
	public static UI UIScript;

	[NonSerialized]
	public static MenuScript menuScript;

	public GameObject TutorialPanel;
	public GameObject TutorialPanelBackground;

	[NonSerialized]
	public static Tutorial tutorialScript;
	
	/// <summary>
	/// Every matched piece on all six faces for the current pass; it is rebuilt after each pass
	/// that found matches.
	/// </summary>
	[NonSerialized]
	public static List<GameObject> matchesForCube;
	
	/// <summary>
	/// Matches for the face being scanned; CheckSideForColors moves them into matchesForCube and
	/// starts a new list.
	/// </summary>
	[NonSerialized]
	public static List<GameObject> matchesForSide;
	
	/// <summary>
	/// Size of each matched group found in a pass; RandomizePuzzle uses the largest to decide the
	/// power-up type, then starts a new list.
	/// </summary>
	[NonSerialized]
	public static List<int> matchLengthList;
	
	[NonSerialized]
	public static int totalMatches;
	
	[NonSerialized]
	public static int matchedColor;
	
	/// <summary>
	/// Set to the group size when a group of four or more is seeded at the active piece;
	/// RandomizePuzzle resets it to 0 after each pass that found matches.
	/// </summary>
	[NonSerialized]
	public static int powerUpLevel;	
	
	public GameObject plusSignParticle;
	public GameObject randomizerParticle;
	public GameObject powerUp;
	public GameObject numberedCubePrefab;
	public GameObject numberedCubeCBAPrefab;
	public GameObject emptyCube;
	public GameObject steelCube;
	public int factor = 1;
	public int x_start;
	public int y_start;
	public int z_start;
	public float corePieceScaleFactor = .1f;
	public int extraRandom = 3;
	public Material emptyCubeMat;
	public bool buildForMobile;
	public UnityEngine.UI.Image powerUpName;
	public Sprite[] PowerUpNameTextures;
	
	/// <summary>
	/// Guards RandomizerBomb so a second trigger does nothing while one is running. It also stops
	/// combo gains in RandomizePuzzle.
	/// </summary>
	[NonSerialized]
	public static bool randomizing = false;
	
	[NonSerialized]
	public static GameObject puzzleCore;

	public FadeOutObject powerUpNameFadeScript;		

	/// <summary>
	/// Read from Application.streamingAssetsPath in story mode.
	/// </summary>
	public string gameDataFileName = "TestJSON.json";
		public List<GameSetting> gameLevelData;
		public GameSetting currentGameLevelData;		
		
		/// <summary>
		/// One level entry from the gameSettings array of the JSON file, copied into PuzzleMovement
		/// and MenuAndStats by SetVariables.
		/// </summary>
		[Serializable]
		public class GameSetting{
			public int levelNumber;
			public int levelScoreNeeded;
			public float timerDecrement;
			public int levelColorCount;
			public int movesRemaining;
			public int cubeSize;

			public GameSetting(int levelNumber_, int levelScoreNeeded_,
			 float timerDecrement_, int levelColorCount_, int movesRemaining_, int cubeSize_){
				levelNumber = levelNumber_;
				levelScoreNeeded = levelScoreNeeded_;
				timerDecrement = timerDecrement_;
				levelColorCount = levelColorCount_;
				movesRemaining = movesRemaining_;
				cubeSize = cubeSize_;
			}
		}

	public virtual IEnumerator Start ()
	{	
		// These lookups must run first, because later steps and other methods reach the UI and
		// stats through the static references.
		menuScript = Camera.main.GetComponent("MenuScript") as MenuScript;
		MenuScript.activeMenuPanel = string.Empty;
		menuScript.FindVolumeUI();
		StatTrackerScript = GameObject.Find("StatTracker").GetComponent("MenuAndStats") as MenuAndStats;
		UIScript = GameObject.Find("UI_Canvas").GetComponent("UI") as UI;
		int curStoryLevel = MenuAndStats.storyLevel;
		print("storyLevel:   " + curStoryLevel);
		print("mode:   " + MenuAndStats.gameMode);
		// Story mode (game mode 3) with a valid level index loads the level table. The table is
		// read once; its else branch logs an error whenever the list already holds entries or the
		// file is missing.
		if(MenuAndStats.gameMode == 3 && curStoryLevel >= 0){
			var jsonFile = Path.Combine(Application.streamingAssetsPath, gameDataFileName);
			if(gameLevelData.Count == 0 && File.Exists(jsonFile))
			{
				print("getting story levels.");
				string dataAsJson = File.ReadAllText(jsonFile);
				JSONNode json = JSON.Parse(dataAsJson);           
				gameLevelData = new List<GameSetting>();
				// Missing keys in an entry read as 0 through SimpleJSON's AsInt and AsFloat.
				for(int n=0; n< json["gameSettings"].Count; n++){
					gameLevelData.Add(new GameSetting(json["gameSettings"][n]["levelNumber"].AsInt,
						json["gameSettings"][n]["levelScoreNeeded"].AsInt,
						json["gameSettings"][n]["timerDecrement"].AsFloat,
						json["gameSettings"][n]["levelColorCount"].AsInt,
						json["gameSettings"][n]["movesRemaining"].AsInt,
						json["gameSettings"][n]["cubeSize"].AsInt)); 
				}
				
			} else {
				Debug.LogError("Cannot load game data!");
			}
			print("story levels retrieved: " + gameLevelData.Count);
             //set values
			if(gameLevelData.Count > 0 && gameLevelData.Count > curStoryLevel){
				print("setting story level. ");
				currentGameLevelData = gameLevelData[curStoryLevel];
			}
		}

		AdHandler.playedRewardAd = false;
		
		matchLengthList = new List<int>();
		
		// Created before loadCube, which parents every piece to it.
		mainPuzzle = new GameObject();
		mainPuzzle.name = "MainPuzzle";
		
		colorPieces = new List<GameObject>();
		
		matchesForSide = new List<GameObject>();
		
		matchesForCube = new List<GameObject>();	
		
		// The tutorial opens only until the CompletedTutorial key exists in PlayerPrefs.
		if(!PlayerPrefs.HasKey("CompletedTutorial"))
		{
			MenuScript.activeMenuPanel = string.Empty;
			TutorialPanel.SetActive(true);
			TutorialPanelBackground.SetActive(true);
			tutorialScript = GameObject.Find("TutorialPanel").GetComponent("Tutorial") as Tutorial;
			tutorialScript.StartTutorial();
		}
		
		PlayerPrefs.SetFloat("LastGameComboLevels", 0);

		// Runs before loadCube because it sets MenuAndStats.PuzzleSize, which gives the cube size
		// to build.
		if(MenuAndStats.gameMode == 3) //story mode
			SetVariables();
		
		yield return StartCoroutine(loadCube(MenuAndStats.PuzzleSize));
			
		mainPuzzle.transform.position = new Vector3(0, 0, 0);
		
		// PuzzleMovement is added only after the pieces exist, and its Start is called directly,
		// so it runs at once rather than on the next frame.
		PuzzleMovementScript = mainPuzzle.AddComponent<PuzzleMovement>();	
		
		PuzzleMovementScript.Start();
		
		// This first pass clears any matches the random layout produced. SetGameAsStarted comes
		// after it, so play begins on a board with no open match.
		yield return StartCoroutine(RandomizePuzzle());
		
		PuzzleMovementScript.SetGameAsStarted();

	}
	
	/// <summary>
	/// Copies the selected story level into the static settings used by PuzzleMovement and
	/// MenuAndStats. If no level was selected, it copies the inspector values of
	/// currentGameLevelData.
	/// </summary>
	public virtual void SetVariables(){
		
		
		PuzzleMovement.levelColorCount = currentGameLevelData.levelColorCount;
		PuzzleMovement.levelScoreNeeded = currentGameLevelData.levelScoreNeeded;
		PuzzleMovement.movesRemaining = currentGameLevelData.movesRemaining;
		PuzzleMovement.timerDecrement = currentGameLevelData.timerDecrement;
		MenuAndStats.levelNumber = currentGameLevelData.levelNumber;
		MenuAndStats.PuzzleSize = currentGameLevelData.cubeSize;
	}

	public virtual void Update() 
	{
		
		// Pressing the E key fires the randomizer bomb directly.
		if(Input.GetKeyDown("e") == true)
		{
			StartCoroutine(RandomizerBomb());
		}
	}
	
	public virtual IEnumerator DelayRandom()
	{
		yield return new WaitForSeconds(.5f);
		StartCoroutine(RandomizePuzzle());
	}

	/// <summary>
	/// Marks the next pass as caused by the player, so its matches can raise the combo and spawn a
	/// power-up.
	/// </summary>
	public virtual void RandomizePuzzleAfterMove()
	{
		PuzzleMovementScript.TogglePlayerAction(true);
		StartCoroutine(RandomizePuzzle());
	}
	
	/// <summary>
	/// Scans all six faces, handles the matches found and repeats until a pass finds none. On that
	/// pass it turns player action off, sets the game active and clears
	/// MenuAndStats.CheckingPuzzle.
	/// </summary>
	public virtual IEnumerator RandomizePuzzle()
	{
		//set up randomized colored sides results order
		MenuAndStats.CheckingPuzzle = true;
		
		// Maps each face to the orientation slot that holds its color. The loop visits faces in
		// the order x=1, x=size, y=1, y=size, z=1, z=size, so these get slots 4, 2, 0, 5, 1 and 3.
		int[] sideResultOrder = { 4, 2, 0, 5, 1, 3 };
			
		int orientationOrderValue = 0;	
		
		for(int x = 0; x < 3; x++)
		{
			RandomizeSide(x, 1, sideResultOrder[orientationOrderValue]);
			orientationOrderValue++;
			
			RandomizeSide(x, MenuAndStats.PuzzleSize, sideResultOrder[orientationOrderValue]);
			orientationOrderValue++;
		}

		// Counts broken cubes only while the game is active, so matches cleared before play starts
		// are not counted.
		for(int m = 0; m < matchesForCube.Count; m++)
		{
			if(PuzzleMovement.isGameActive == true)
			{
				PuzzleMovement.cubesBroken++;
				CreateNewLevel.PuzzleMovementScript.cubeCountText.text = "Cubes: " + PuzzleMovement.cubesBroken.ToString();
				MenuAndStats.cubeCount = PuzzleMovement.cubesBroken;
			}
			
			GamePieceScript matchGamePieceScript = matchesForCube[m].GetComponent("GamePieceScript") as GamePieceScript;
			if(GamePieceScript.scalingCube == false)
				StartCoroutine(matchGamePieceScript.rotateGamePiece());
			GamePieceScript.matchedcolor = matchedColor;
			matchGamePieceScript.CreateExplosion(matchesForCube[m].transform.position);
		}
		
		int longestMatch = 0;
		
		// Example: groups of 3 and 5 in one pass give longestMatch 5.
		for(int x = 0; x < matchLengthList.Count; x++)
			if(matchLengthList[x] > longestMatch)
				longestMatch = matchLengthList[x];
	
			
		matchLengthList = new List<int>();
		
		if(matchesForCube.Count > 0)
		{	
			// A run of 4 spawns power-up type 1. A longer run spawns type 2 with a colour from
			// 1 to levelColorCount.
			if(PuzzleMovement.isGameActive == true && longestMatch >= 4)
			{
				if(PuzzleMovement.playerAction == true)
				{
					if((UIScript.bombButton.transform).gameObject.activeSelf == false)
					{
						if(PuzzleMovement.CurrentActivePiece != null)
						{
							GameObject powerUpObject = Instantiate(powerUp, PuzzleMovement.CurrentActivePiece.gameObject.transform.position, Quaternion.identity);
							powerUpObject.transform.parent = (PuzzleMovement.CurrentActivePiece.transform);
							
							powerUpObject.transform.localPosition = new Vector3(0,0,0);
							powerUpObject.transform.localRotation = Quaternion.identity;
							
							PowerUp powerUpScript = powerUpObject.GetComponent("PowerUp") as PowerUp;
							
							if(longestMatch == 4)
								powerUpScript.AssignTexture(1, 0, MenuAndStats.gameMode);
							if(longestMatch > 4)
								powerUpScript.AssignTexture(2, UnityEngine.Random.Range(1, PuzzleMovement.levelColorCount + 1), MenuAndStats.gameMode);
						}
					}
				}
			}
			
			// Scoring, brick cracking, blocker creation and combo gains need at least three
			// matched pieces in the whole pass while the game is active.
			if(PuzzleMovement.isGameActive == true && matchesForCube.Count >= 3)
			{
				PuzzleMovementScript.ResetLevelTimer();
				PuzzleMovementScript.UpdateScore(matchesForCube);
				
				GameObject[] brickBlockersBricks = GameObject.FindGameObjectsWithTag("BrickCube");
				
				GameObject[] brickBlockersCracked = GameObject.FindGameObjectsWithTag("BrokenBrickCube");
				
				// Joins intact and cracked bricks so CheckBrick can advance each of them one
				// stage.
				brickBlockers = brickBlockersBricks.Concat(brickBlockersCracked).ToArray();
				
				if(brickBlockers.Length > 0)  //any brick cubes?
					CheckBrick(brickBlockers, matchesForCube);
				
				// New blockers appear only past level 5.
				if(MenuAndStats.levelNumber > 5)
					PuzzleMovementScript.CreateBlocker(matchesForCube);

				// The combo rises by 0.1 per scoring pass from a player action and stops rising
				// once it reaches 10. Example: 9.95 becomes 10.05, and later passes leave it
				// there.
				if(PuzzleMovement.comboCount < 10 && PuzzleMovement.playerAction == true && !randomizing)
				{
					PuzzleMovement.comboCount += .1f;
					
					if(MenuAndStats.gameMode == 1)  //challenge
					{
						if(PuzzleMovement.comboCount > PlayerPrefs.GetFloat("HighComboChallenge"))
							PlayerPrefs.SetFloat("HighComboChallenge", PuzzleMovement.comboCount);
						
						if(PuzzleMovement.comboCount > PlayerPrefs.GetFloat("LastGameComboChallenge"))	
							PlayerPrefs.SetFloat("LastGameComboChallenge", PuzzleMovement.comboCount);
					}	

					else if(MenuAndStats.gameMode == 2)  //levels
					{
						if(PuzzleMovement.comboCount > PlayerPrefs.GetFloat("HighComboLevels"))
							PlayerPrefs.SetFloat("HighComboLevels", PuzzleMovement.comboCount);
						
						if(PuzzleMovement.comboCount > PlayerPrefs.GetFloat("LastGameComboLevels"))	
							PlayerPrefs.SetFloat("LastGameComboLevels", PuzzleMovement.comboCount);
					}					
					
					PuzzleMovementScript.RefreshScoreUI();
				}		

				PuzzleMovement.timeOfLastMatch = Time.time;
			}
		
			powerUpLevel = 0;
			
			totalMatches = 0;
			
			// Cleared here so the cascade passes that follow count as automatic rather than as
			// player moves.
			PuzzleMovementScript.TogglePlayerAction(false);

			// The half-second pause only happens during active play, so the first pass in Start
			// runs without delay.
			if(PuzzleMovement.isGameActive == true)
				yield return new WaitForSeconds(.5f);
			
			matchesForCube = new List<GameObject>();		
			
			// The bomb is started without waiting for it, so plus-section handling and the next
			// pass go on at the same time.
			if(RandomizerPieces.Count > 0)
			{
				RandomizerPieces = new List<GameObject>();
				ShowPowerUpName(3);
				StartCoroutine(RandomizerBomb());
			}
			
			if(PlusSectionPieces.Count > 0)
			{
				PuzzleMovement.audioManagerScript.PlaySoundEffect(1);
				yield return new WaitForSeconds(.2f);
				
				// For each plus piece, collects every cube sharing at least two coordinates with
				// it. These are the three axis lines through the piece. Example: a piece at
				// (2,1,3) takes all cubes at (x,1,3), (2,y,3) and (2,1,z).
				List<GameObject> CubesToSpin = new List<GameObject>();
				
				for(int x = 0; x < PlusSectionPieces.Count(); x++)
				{
					
					GamePieceScript psPiece1 = PlusSectionPieces[x].GetComponent("GamePieceScript") as GamePieceScript;
					
					int compx1 = psPiece1.position[0];
					int compy1 = psPiece1.position[1];
					int compz1 = psPiece1.position[2];
					
					for(int y = 0; y < PuzzleMovement.allPuzzleCubes.Count(); y++)
					{
						int match = 0;
						GamePieceScript psPiece2 = PuzzleMovement.allPuzzleCubes[y].GetComponent("GamePieceScript") as GamePieceScript;					
						
						if(psPiece2.position[0] == compx1)
							match += 1;
						
						if(psPiece2.position[1] == compy1)
							match += 1;
						
						if(psPiece2.position[2] == compz1)
							match += 1;
						
						if(match >= 2)
							CubesToSpin.Add(PuzzleMovement.allPuzzleCubes[y]);
					}
				}
				
				ShowPowerUpName(2);

				for(int x = 0; x < CubesToSpin.Count(); x++)
				{
					GameObject plusObj = Instantiate(plusSignParticle, CubesToSpin[x].gameObject.transform.position, Quaternion.identity);
					plusObj.transform.parent = (CubesToSpin[x].gameObject.transform);
				}
				yield return new WaitForSeconds(.5f);

				for(int x = 0; x < CubesToSpin.Count(); x++)
				{
					GamePieceScript psPiece1 = CubesToSpin[x].GetComponent("GamePieceScript") as GamePieceScript;
					if(GamePieceScript.scalingCube == false)
						StartCoroutine(psPiece1.rotateGamePiece());
				}
				
				PlusSectionPieces = new List<GameObject>();
			}
			
			// Pieces may have changed after rotation, so the whole board is checked again; the
			// recursion ends on a pass with no matches.
			yield return StartCoroutine(RandomizePuzzle()); //process again in case we got a new set of matches
		
		} else {
			
			//player action done, start timer
			PuzzleMovementScript.TogglePlayerAction(false);
			PuzzleMovementScript.ToggleGameActive(true);
			MenuAndStats.CheckingPuzzle = false;
		}
		
	}
	
	/// <summary>
	/// Shows one of three name sprites: 1 for the timer power-up, 2 for the plus section and 3 for
	/// the randomizer. Other values keep the current sprite. Alpha is set to 1 so the fade starts
	/// from fully visible.
	/// </summary>
	public virtual void ShowPowerUpName(int powerUp)
	{
		powerUpName.enabled = true;
		
		switch(powerUp)
		{
			case 1:
				powerUpName.sprite = PowerUpNameTextures[0];
			break;
			case 2: 
				powerUpName.sprite = PowerUpNameTextures[1];
			break;
			case 3: 
				powerUpName.sprite = PowerUpNameTextures[2];
			break;
		}
		
		powerUpName.color = new Color(powerUpName.color.r, powerUpName.color.g, powerUpName.color.b, 1);
		StartCoroutine(powerUpNameFadeScript.FadeOut(true, true));
	}
	
	/// <summary>
	/// Advances each brick that touches any matched piece by one stage. An intact brick is
	/// re-tagged as cracked and converted to blocker type 2; a cracked brick spins and explodes.
	/// needToBreakCube stops further matches from changing the same brick in this call.
	/// </summary>
	public virtual void CheckBrick(GameObject[] brickBlockers, List<GameObject> matchesForCube)
	{
		GamePieceScript bScript = null;
		
		foreach(GameObject b in brickBlockers)   //for each brick blocker
		{
			bScript = b.GetComponent("GamePieceScript") as GamePieceScript;
			
			if(bScript == null)  //is it null? skip
				continue;
			
			// Cleared for every brick at the start of each check, including bricks no match
			// touches.
			bScript.blockerCrackedThisTurn = false;
			
			bool needToBreakCube = false;
			
			foreach(GameObject m in matchesForCube)  //for each match count
			{
				if(needToBreakCube == true)
					break;
				
				if(CheckCubesAreTouching(b, m))    //does blocker touch cube?
				{
					if(b.gameObject.tag == "BrokenBrickCube")  //cracked cube - break complete block
					{
						if(needToBreakCube == true)
							break;
						
						needToBreakCube = true;
						
						if(GamePieceScript.scalingCube == false)
							StartCoroutine(bScript.rotateGamePiece());
						
						bScript.CreateExplosion(b.transform.position);
						
					}
					
					else if(b.gameObject.tag == "BrickCube")   //normal brick cube  

					{		
						if(needToBreakCube == true)
							break;
						
						needToBreakCube = true;
						
						b.gameObject.tag = "BrokenBrickCube";
						
						bScript.ConvertPieceToBlocker(2);
					}
				}
			}
		}
	}
    
	/// <summary>
	/// Collects the pieces whose 1-based position has the given value on the given axis. Example:
	/// axis 0 with value 1 gives the x=1 face. It then checks that face using the orientation slot
	/// for that face.
	/// </summary>
	public virtual void RandomizeSide(int positionArrayIndex, int positionArrayValue, int colorOrientation)
	{		
		List<GameObject> sidePieces = new List<GameObject>();
		
		for(int x = 0; x < PuzzleMovement.allPuzzleCubes.Length; x++)
		{
			GamePieceScript pieceScript = PuzzleMovement.allPuzzleCubes[x].GetComponent("GamePieceScript") as GamePieceScript;
			
			if(pieceScript.position[positionArrayIndex] == positionArrayValue)   //to find side, compare 'position' array to cube values
				sidePieces.Add(PuzzleMovement.allPuzzleCubes[x]);
		}
		
		CheckSideForColors(sidePieces, colorOrientation);
	}
	
   
	public virtual void CheckSideForColors(List<GameObject> sidePieces, int colorOrientation)
	{

		// Color IDs start at 1, so the loop runs up to and including levelColorCount.
		for(int x = 1; x <= PuzzleMovement.levelColorCount; x++)   //checking for first color, so <=, colorID not array value
			CheckSideForSingleColor(x, colorOrientation, sidePieces);
		
		totalMatches += matchesForSide.Count;
		
		matchesForCube.AddRange(matchesForSide);
		matchesForSide = new List<GameObject>();
	}
	
	/// <summary>
	/// Splits the face's pieces of one color into connected groups and keeps those of three or
	/// more. Each pass of the loop starts a group from the first remaining piece and removes every
	/// member from colorPieces, so at least one piece is used up per pass. The 25-pass cap covers a
	/// 5x5 face.
	/// </summary>
	public virtual void CheckSideForSingleColor(int colorID, int colorOrientation, List<GameObject> sidePieces)
	{
		colorPieces.Clear();
		//get GameObjects list with only one color
		for(int x = 0; x < sidePieces.Count; x++)
		{
			GamePieceScript pieceScript = sidePieces[x].GetComponent("GamePieceScript") as GamePieceScript;
			
			if(pieceScript.orientation[colorOrientation] == colorID)
				colorPieces.Add(sidePieces[x]);
		}
		
		if(colorPieces.Count < 3)   //at least three touching blocks needed to make a match
			return;
		
		List<GameObject> colorMatches = new List<GameObject>();

		for(int y = 0; colorPieces.Count > 0 && y < 25; y++)  
		{
			
			colorMatches = CheckForMatches(colorPieces, colorMatches);
			colorMatches = CheckForMatches(colorPieces, colorMatches);

			if(colorMatches.Count >= 3)
			{
				for(int x = 0; x < colorMatches.Count; x++)
				{
					
					// Only the group's first piece is compared with the active piece, so the
					// power-up level is set when the flood fill started there.
					if(colorMatches[0].gameObject == PuzzleMovement.CurrentActivePiece && colorMatches.Count >= 4)
						powerUpLevel = colorMatches.Count;
					
					foreach(Transform child in colorMatches[x].gameObject.transform)
					{
						if(child.gameObject.tag == "Randomizer")
						{
							// The group's first piece is recorded, not the piece that held the
							// Randomizer child.
							RandomizerPieces.Add(colorMatches[0].gameObject);
							Destroy(child.gameObject);
						}
						
						if(child.gameObject.tag == "Timer")
						{
							FireTimerPowerup();
							Destroy(child.gameObject);
						}
							
						if(child.gameObject.tag == "PlusSection")
						{
							PlusSectionPieces.Add(colorMatches[x].gameObject);
							Destroy(child.gameObject);
						}
							
						if(child.gameObject.tag == "ColorZapper")
						{
							colorZapperColors.Add(colorID);
							Destroy(child.gameObject);
						}
					}
					
					
				}
				// Match lengths feed longestMatch in RandomizePuzzle, which decides whether a power-up
				// is spawned.
				matchLengthList.Add(colorMatches.Count);
				matchesForSide.AddRange(colorMatches);
				matchedColor = colorID;
			}
			colorMatches = new List<GameObject>();
		}
	}
	 
	/// <summary>
	/// Grows matches in place into the group of colorPieces connected to it, and removes each added
	/// piece from colorPieces. An empty matches list is seeded with colorPieces[0]. If the seed was
	/// the last piece left, a group of fewer than three is replaced by an empty list. The recursive
	/// call's result is discarded because it adds to the same list.
	/// </summary>
	public virtual List<GameObject> CheckForMatches(List<GameObject> colorPieces, List<GameObject> matches)
	{
		List<GameObject> checkedpieces = new List<GameObject>();
		
		if(colorPieces.Count == 0)
			return matches;
		
		if(matches.Count == 0)
		{
			matches.Add(colorPieces[0]);
			colorPieces.RemoveAt(0);
		}

		if(colorPieces.Count == 0)
			if(matches.Count >= 3)
				return matches;
			else
				return new List<GameObject>();
		for(int x = 0; x < matches.Count; x++)
			for(int y = 0; y < colorPieces.Count; y++)
			if(CheckCubesAreTouching(matches[x], colorPieces[y]))
				if(!checkedpieces.Contains(colorPieces[y]))
					checkedpieces.Add(colorPieces[y]);
		
		// No neighbor found means the group is complete, even if it has fewer than three pieces;
		// the caller applies the size check.
		if(checkedpieces.Count == 0)
			return matches;
		
		matches.AddRange(checkedpieces);
		
		foreach(GameObject cp in checkedpieces)
			for(int i = colorPieces.Count - 1; i >= 0; i--)
				if(colorPieces[i] == cp)
					colorPieces.RemoveAt(i);
		
		if(colorPieces.Count > 0)
			CheckForMatches(colorPieces, matches);
		
		return matches;
		
	}
	
	/// <summary>
	/// True when two pieces sit one unit apart on exactly one axis and level on the other two,
	/// using exact float comparison of local positions. This depends on loadCube's half-unit grid
	/// and on CollapseCube snapping pieces back to it. Example: (0.5,1.5,-0.5) and (0.5,0.5,-0.5)
	/// touch.
	/// </summary>
	public virtual bool CheckCubesAreTouching(GameObject cube1, GameObject cube2)
	{
		if(cube1.transform.localPosition.x == cube2.transform.localPosition.x + 1 || cube1.transform.localPosition.x == cube2.transform.localPosition.x - 1)
		{
			if(cube1.transform.localPosition.y == cube2.transform.localPosition.y)
				if(cube1.transform.localPosition.z == cube2.transform.localPosition.z)
					return true;
		}
		else if(cube1.transform.localPosition.y == cube2.transform.localPosition.y + 1 || cube1.transform.localPosition.y == cube2.transform.localPosition.y - 1)
		{
			if(cube1.transform.localPosition.x == cube2.transform.localPosition.x)
				if(cube1.transform.localPosition.z == cube2.transform.localPosition.z)
					return true;
		}   
		else if(cube1.transform.localPosition.z == cube2.transform.localPosition.z + 1 || cube1.transform.localPosition.z == cube2.transform.localPosition.z - 1)
		{
			if(cube1.transform.localPosition.x == cube2.transform.localPosition.x)
				if(cube1.transform.localPosition.y == cube2.transform.localPosition.y)
					return true;
		} 
		
		else
			return false;
		
		
		return false;
	}
	
	/// <summary>
	/// Pauses timer tracking while AddTime refills the timer bar by a quarter of its length.
	/// </summary>
	public virtual void FireTimerPowerup()
	{	
		PuzzleMovement.audioManagerScript.PlaySoundEffect(0);
		
		ShowPowerUpName(1);
		
		float currentTimeAmount = UIScript.timer.fillAmount;
		
		PuzzleMovementScript.trackingTime = false;
		
		StartCoroutine(AddTime(currentTimeAmount + .25f, currentTimeAmount));	
	}
	
	public virtual IEnumerator AddTime(float targetTime, float currentTime)
	{
		// Caps the target at a full bar. Example: a fill of 0.8 targets 1.05, which is cut to 1.0,
		// then filled in steps of 0.01.
		targetTime = targetTime <= 1 ? targetTime : 1f;
		
		while(currentTime < targetTime)
		{
			UIScript.timer.fillAmount = currentTime + .01f;    

			currentTime += .01f;
			
			yield return new WaitForSeconds(.01f);

		}

		PuzzleMovementScript.trackingTime = true;
	}
		
	/// <summary>
	/// Spreads the cube apart, spins every piece to new colors, pulls the cube back together,
	/// resets scale and runs a new match check. randomizing is cleared only after
	/// RandomizePuzzleAfterMove returns. The first match pass reads the flag before its first
	/// yield, so its matches add no combo.
	/// </summary>
	public virtual IEnumerator RandomizerBomb()
	{
		
		if(randomizing == false)
		{
			
			PuzzleMovementScript.trackingTime = false;
			randomizing = true;
			
			PuzzleMovement.audioManagerScript.PlaySoundEffect(2);
			
			GameObject particleObj = Instantiate(randomizerParticle, mainPuzzle.transform.position, mainPuzzle.transform.rotation);
			particleObj.transform.parent = mainPuzzle.transform;
			particleObj.transform.localPosition = new Vector3(0,0,0);
			
			yield return StartCoroutine(BreakCube());
			
			
			// The pause values differ by cube size; each still yields at least one frame.
			float randomIntervalMax = MenuAndStats.PuzzleSize >= 5 ? .0010f : .0000015f;
			
			
			float randomInterval = MenuAndStats.PuzzleSize >= 5 ? .00001f : .0000005f;
			
			for(int x = 0; x < PuzzleMovement.allPuzzleCubes.Length; x++)
			{	
				yield return new WaitForSeconds(randomInterval);
				
				GamePieceScript pieceScript = PuzzleMovement.allPuzzleCubes[x].GetComponent("GamePieceScript") as GamePieceScript;
				
				if(GamePieceScript.scalingCube == false)
					StartCoroutine(pieceScript.rotateGamePiece());
				
				// Plays the second sound effect a little past the halfway piece. Example: with 26
				// pieces it plays at index 17.
				if(x == (PuzzleMovement.allPuzzleCubes.Length / 2) + 4)
					PuzzleMovement.audioManagerScript.PlaySoundEffect(3);
			}
			
			yield return new WaitForSeconds(randomIntervalMax);
			
			yield return StartCoroutine(CollapseCube());
			
			yield return new WaitForSeconds(randomIntervalMax);
			
			// Puts back the 0.5 scale on any piece left at another scale by its rotation.
			for(int x = 0; x < PuzzleMovement.allPuzzleCubes.Length; x++)
				if(PuzzleMovement.allPuzzleCubes[x].transform.localScale != new Vector3(.5f, .5f, .5f))
					PuzzleMovement.allPuzzleCubes[x].transform.localScale = new Vector3(.5f, .5f, .5f);
			
			PuzzleMovementScript.trackingTime = true;
			PuzzleMovement.timeOfLastMatch = Time.time;
			
			RandomizePuzzleAfterMove();
			
			randomizing = false;
			
		}
		
	}

	/// <summary>
	/// Pushes each piece outward from the cube center by a factor of 1.3, one piece per frame.
	/// Example: 1.5 becomes 1.95.
	/// </summary>
	public virtual IEnumerator BreakCube()
	{
		int x = 0;
		GameObject[] allCubes = PuzzleMovement.allPuzzleCubes;
		
		int count = allCubes.Length;
		while (x < count)
		{
			allCubes[x].transform.localPosition = new Vector3(
				allCubes[x].transform.localPosition.x * 1.3f,
				allCubes[x].transform.localPosition.y * 1.3f, 
				allCubes[x].transform.localPosition.z * 1.3f
				);
			yield return null;

			x++;

		}
	}
	
	/// <summary>
	/// Undoes BreakCube one piece per frame. Each coordinate is divided by 1.3 and snapped to the
	/// half-unit grid so that exact adjacency checks keep working.
	/// </summary>
	public virtual IEnumerator CollapseCube()
	{
		int x = 0;
		GameObject[] allCubes = PuzzleMovement.allPuzzleCubes;
		
		int count = allCubes.Length;
		while (x < count)
		{
			allCubes[x].transform.localPosition = new Vector3(
				numberCleanUp(allCubes[x].transform.localPosition.x / 1.3f),
				numberCleanUp(allCubes[x].transform.localPosition.y / 1.3f), 
				numberCleanUp(allCubes[x].transform.localPosition.z / 1.3f)
				);
			yield return null;

			x++;

		}
	}
	
	/// <summary>
	/// Rounds to the nearest multiple of 0.5. Example: 1.4999 doubles to 2.9998, rounds to 3 and
	/// halves to 1.5.
	/// </summary>
	public virtual float numberCleanUp(float value)
	{
		return Mathf.Round(value * 2.0f) / 2.0f;
	}
    
	
	/// <summary>
	/// Turns the cube to one of six preset angles chosen by the face the empty space cube sits on.
	/// The checks are tried in order, and index 0 is used when none of them apply.
	/// </summary>
	public virtual void recenterCube()
	{
		int[] xValue = {-78, -178, 92, 10, -100, -98};
		int[] yValue = {88, -3, -82, -3, -71, 98};
		int[] zValue = {-89, 3, -85, 3, -16, -8};
		
		int puzzleSize = MenuAndStats.PuzzleSize;
		GameObject emptySpaceCube = PuzzleMovement.emptySpaceCube;

		GamePieceScript emptyPieceScript = emptySpaceCube.GetComponent("GamePieceScript") as GamePieceScript;		
		int[] position = emptyPieceScript.position;
		
		int rotationIndex = 0;
		
		if(position[2] == puzzleSize)
			rotationIndex = 1;
		else if(position[1] == 1) 
			rotationIndex = 2;  //down
		else if(position[2] == 1 ) 
			rotationIndex = 3;
		else if(position[0] == 1) 
			rotationIndex = 4;
		else if(position[0] == puzzleSize)   //back
			rotationIndex = 5;
		
		
		iTween.RotateTo(mainPuzzle, new Hashtable { {"x", xValue[rotationIndex]}, {"y", yValue[rotationIndex]}, {"z", zValue[rotationIndex]}, {"speed", 240}, {"easetype", "linear"}, {"ignoretimescale", true} });
	}
	
	/// <summary>
	/// Places the camera for sizes 3 to 5 and builds the pieces on the outer shell of a size-cubed
	/// grid centered on the origin. The corner cell at (size,size,size) becomes the empty space
	/// cube, and the steel core fills the hollow interior.
	/// </summary>
	public virtual IEnumerator loadCube(float size)
	{
		if(size == 3)
			Camera.main.transform.position = new Vector3(0, .06f, -6.39f);
		else if(size == 4)
			Camera.main.transform.position = new Vector3(-.13f, .17f, -8.61f);
		else if(size == 5)
			Camera.main.transform.position = new Vector3(-.21f, .01f, -10.07f);

		// A local that hides the factor field; it centers the grid. Example: size 4 gives 1.5, so
		// coordinates run -1.5, -0.5, 0.5 and 1.5.
		var factor = size/2 - 0.5f;  
		
		puzzleCore = Instantiate(steelCube, new Vector3(0.0f,0.0f,0.0f), Quaternion.identity);
		puzzleCore.transform.parent = mainPuzzle.transform;
		puzzleCore.transform.localPosition = new Vector3(0, 0, 0);
		// Example: size 3 gives a core scale of 0.5 and size 5 gives 1.5.
		float coreScale = (size * .5f) - 1;
		puzzleCore.transform.localScale = new Vector3(coreScale, coreScale, coreScale);
		// Layer 2 is Unity's Ignore Raycast layer, so raycasts pass through the core.
		puzzleCore.layer = 2;
		
		for (var x = 0; x < size; x++) 
		{	
			float x_new = x - factor;
			
			for (var y = 0; y < size; y++) 
			{	
				float y_new = y - factor;
				
				for (var z = 0; z < size; z++) 
				{

					float z_new = z - factor;
					
					
					// Checked before the shell test because this corner also lies on the shell and
					// must not get a colored piece.
					if((x + 1 == size) && (y + 1 == size) && (z + 1 == size))
					{
						GameObject emptyPiece = Instantiate(emptyCube, new Vector3(x_new, y_new, z_new), Quaternion.identity);
						emptyPiece.transform.parent = mainPuzzle.transform;
						emptyPiece.name = (x + 1) + "-" + (y + 1) + "-" + (z + 1);
						
						GamePieceScript emptyGamePieceScript = emptyPiece.GetComponent("GamePieceScript") as GamePieceScript;
						
						// Stored 1-based, which is how RandomizeSide, recenterCube and the
						// plus-section search compare faces against 1 and the puzzle size.
						emptyGamePieceScript.position = new int[3] {x + 1, y + 1, z + 1};
						
						GamePieceScript.puzzleSize = (int)size;
						
						FadeObjectInandOut fadeInandOutScript = emptyPiece.GetComponent("FadeObjectInandOut") as FadeObjectInandOut;
						fadeInandOutScript.Start();
						
						PuzzleMovement.emptySpaceCube = emptyPiece;
					}
					
					//PIECE IN LAYER
					else if(Mathf.Abs(x_new) == factor || Mathf.Abs(y_new) == factor || Mathf.Abs(z_new) == factor)
					{	
						GameObject newPiece = null;
						
						//instantiate without color
						if(PlayerPrefs.GetInt("ColorBlindAssist") != 1)
							newPiece  = Instantiate(numberedCubePrefab, new Vector3(x_new, y_new, z_new), Quaternion.identity);
						else if(PlayerPrefs.GetInt("ColorBlindAssist") == 1)
							newPiece  = Instantiate(numberedCubeCBAPrefab, new Vector3(x_new, y_new, z_new), Quaternion.identity);					

						newPiece.transform.parent = mainPuzzle.transform;
						newPiece.name = (x + 1) + "-" + (y + 1) + "-" + (z + 1);
						
						GamePieceScript gamePieceScript = newPiece.GetComponent("GamePieceScript") as GamePieceScript;
						
						// Colors are set up before the position is stored; both are needed before
						// RandomizePuzzle reads orientation and position.
						gamePieceScript.CreateColorMapping();
						gamePieceScript.AssignColorsToSides();
						
						gamePieceScript.position = new int[3] {x + 1, y + 1, z + 1};
						
						GamePieceScript.puzzleSize = (int)size;
					}
				}
			}
		}
		
		// Sets the starting view angle after all pieces are placed under the root.
		mainPuzzle.transform.eulerAngles = new Vector3(305, 170, 228);
		
		// Resets the last-game combo and score records for both modes at the start of each new
		// cube.
		PlayerPrefs.SetFloat("LastGameComboLevels", 0);
		PlayerPrefs.SetFloat("LastGameComboChallenge", 0);
		PlayerPrefs.SetInt("LastGameScoreChallenge", 0);
		PlayerPrefs.SetInt("LastGameScoreLevels", 0);

		yield return null;
	}
}
