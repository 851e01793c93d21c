/*
 * Runs the three bomb power-ups from the bomb button, choosing one by the sprite the button
 * currently shows. The clock bomb refills the timer image, the laser bomb only turns on
 * PuzzleMovement's laser-gun mode, and the randomizer bomb scatters, spins and regathers every
 * puzzle piece before re-randomizing the puzzle. The clock and randomizer bombs pause
 * PuzzleMovement.trackingTime and disable the button while they animate. When they finish, they
 * resume tracking, re-enable the button and hide its object. CreateAreaBomb spawns the AreaBomb
 * that carries out the laser path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class BombManager : MonoBehaviour {

    public static PuzzleMovement puzzleMovementScript;
    public static CreateNewLevel createNewLevelScript;
    public static MenuAndStats StatTrackerScript;
    public static UI UIScript;
    public GameObject areaBomb;
    public static int bombVectorScale = 10;
    public static Vector3 startPoint;

    public IEnumerator Start()
    {
        // CreateNewLevel adds MainPuzzle's PuzzleMovement only after the cube is built, so the
        // look-ups wait as UI.Start does.
        yield return new WaitForSeconds(0.5f);
        PuzzleMovement.bombManagerScript = this;
        puzzleMovementScript = GameObject.Find ("MainPuzzle").GetComponent ("PuzzleMovement") as PuzzleMovement;
        createNewLevelScript = Camera.main.GetComponent ("CreateNewLevel") as CreateNewLevel;
        UIScript = GameObject.Find ("UI_Canvas").GetComponent ("UI") as UI;
        StatTrackerScript = GameObject.Find ("StatTracker").GetComponent ("MenuAndStats") as MenuAndStats;
    }

    public void Update()
    {
    }

    /// <summary>
    /// Sprite index 1 selects the clock bomb and index 2 the laser bomb; any other sprite falls
    /// through to the randomizer.
    /// </summary>
    public void ActivateBomb( Image buttonImage )
    {
        Sprite buttonImageSprite = buttonImage.sprite;

        if ( buttonImageSprite == UIScript.bombTextures[1] )
            ClockBomb();
        else if ( buttonImageSprite == UIScript.bombTextures[2] )
        {
            puzzleMovementScript.laserGunActive = true;
        }
        else
        {
            puzzleMovementScript.trackingTime = false;
            StartCoroutine (RandomizerBomb());
        }
    }

    public void ClockBomb()
    {
        Image bombButton = UIScript.bombButton;
        Image timerImage = UIScript.timer;

        bombButton.sprite = UIScript.bombTextures[3];
        // Keeps the button from starting a second bomb while AddTime runs.
        UIScript.bombButtonButton.enabled = false;

        float timerValue = timerImage.fillAmount;

        puzzleMovementScript.trackingTime = false;

        // Game mode 1 refills the timer to full; other modes add a quarter of the bar, e.g. a fill
        // of 0.4 targets 0.65.
        if ( MenuAndStats.gameMode == 1 )
            StartCoroutine (AddTime( 1, timerValue ));
        else
            StartCoroutine (AddTime(timerValue + 0.25f, timerValue));
    }

    public IEnumerator AddTime( float targetTime, float currentTime )
    {
        Image timerImage = UIScript.timer;

        // Adds 0.02 every 0.01 s until the target is passed, so the fill can overshoot by up to
        // 0.02. From 0.4 toward 0.65, 12 steps reach only 0.64, so a 13th step ends at 0.66.
        while (currentTime < targetTime)
        {
            timerImage.fillAmount += 0.02f;
            currentTime += 0.02f;
            yield return new WaitForSeconds(0.01f);
        }

        puzzleMovementScript.trackingTime = true;
        UIScript.bombButtonButton.enabled = true;
        UIScript.bombButton.transform.gameObject.SetActive (false);
    }

    public void CreateAreaBomb( Vector3 position ) {

        // disable the bomb button image and button
        UIScript.bombButton.transform.gameObject.SetActive (false);

        PuzzleMovement.usingBomb = true;

        // Places the bomb ten times farther out along the given direction, e.g. (0,0,1) becomes
        // (0,0,10), and AreaBomb then flies it back toward the origin.
        startPoint = position * bombVectorScale;

        GameObject spawnedObject = Instantiate(areaBomb, startPoint, transform.rotation);
    }

    public IEnumerator RandomizerBomb()
    {
        Image bombButton = UIScript.bombButton;
        Button bombButtonButton = UIScript.bombButtonButton;

        bombButton.sprite = UIScript.bombTextures[3];
        UIScript.bombButtonButton.enabled = false;

        // break cube
        yield return StartCoroutine (BreakCube ());
        // rotate the pieces
        float randomizerSpeed = MenuAndStats.PuzzleSize >= 5 ? 0.1f : 0.2f;
        float randomizerStagger = MenuAndStats.PuzzleSize >= 5 ? 0.001f : 0.01f;

        // Starts each piece's rotation without waiting for it, so the rotations overlap and are
        // spaced only by the stagger delay.
        for (int j = 0; j < PuzzleMovement.allPuzzleCubes.Length; j++)
        {
            yield return new WaitForSeconds(randomizerStagger);
            GamePieceScript matchGamePieceScript = PuzzleMovement.allPuzzleCubes[j].GetComponent ("GamePieceScript") as GamePieceScript;
            StartCoroutine (matchGamePieceScript.rotateGamePiece ());
        }

        yield return new WaitForSeconds(randomizerSpeed);

        // move the pieces back together
        yield return StartCoroutine (CollapseCube ());

        yield return new WaitForSeconds(randomizerSpeed);

        puzzleMovementScript.trackingTime = true;

        // Runs only after the pieces are back on their grid positions and the timer has resumed.
        createNewLevelScript.RandomizePuzzleAfterMove ();

        // disable the bomb button image and re-enable the button for the next bomb
        UIScript.bombButtonButton.enabled = true;
        UIScript.bombButton.transform.gameObject.SetActive (false);
    }

    public IEnumerator BreakCube()
    {
        foreach (GameObject cube in PuzzleMovement.allPuzzleCubes)
        {
            // Pushes each piece 30% farther from the puzzle's centre, one piece every 0.01 s.
            cube.transform.localPosition = new Vector3(cube.transform.localPosition.x * 1.3f, cube.transform.localPosition.y * 1.3f, cube.transform.localPosition.z * 1.3f);

            yield return new WaitForSeconds(0.01f);
        }
    }

    public IEnumerator CollapseCube()
    {
        foreach (GameObject cube in PuzzleMovement.allPuzzleCubes)
        {
            // Divides out the 1.3 spread and snaps each axis to the half-unit grid.
            cube.transform.localPosition = new Vector3(numberCleanUp(cube.transform.localPosition.x/1.3f), numberCleanUp(cube.transform.localPosition.y/1.3f), numberCleanUp(cube.transform.localPosition.z/1.3f));

            yield return new WaitForSeconds(0.01f);
        }
    }

    public float numberCleanUp( float value )
    {
        // Rounds to the nearest 0.5 to remove float drift from the multiply and divide, e.g. 1.5 ×
        // 1.3 / 1.3 gives about 1.4999, and Round(2.9999)/2 restores 1.5.
        return Mathf.Round(2*value)/2; 
    }
}
