/*
 * Runs a paged tutorial overlay in which each page shows text, a background sprite and one
 * animated finger pointer. StartTutorial opens page 1, and ChangeTutorialStep moves between pages,
 * updates the navigation buttons and starts each page's animation. The animations are coroutines
 * and self-restarting methods that check the static currentStep, so they stop by themselves once
 * the page changes. Finger taps are shown by swapping fingerPointers sprites between
 * tutorialTextures entries, and movement is done with iTween. CompleteTutorial stores a completion
 * flag and hides the overlay.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// Puts the overlay on page 1 and starts the tapping loop for finger 0. The counter reads "1/8"
	/// when there are eight text entries.
	/// </summary>
	public virtual void StartTutorial()
	{
		currentStep = 1;

		ToggleFinger(0);
		// The handle is kept so that a later visit to page 1 can stop this loop before starting
		// another.
		moveGamePieceRoutine = StartCoroutine(MoveGamePiece());

        //Hide bomb buttons by default
        foreach(Image bombButton in bombButtons){
            bombButton.transform.gameObject.SetActive(false);
        }

        //Show Tutorial Textbox
        tutorialTextBackground.enabled = true;
        tutorialText.enabled = true;

        pageNumber.text = currentStep + "/" + tutorialTextValues.Length;

        previousStepButton.SetActive(false);
    }

    public virtual void ChangeTutorialStep(int nextStep)
    {
    	// Any positive value moves forward and any negative value moves back, by one page only,
    	// and the page is kept within 1..tutorialTextValues.Length. A forward press on the last
    	// page therefore leaves it unchanged, and 0 only refreshes the current page.
    	if(nextStep > 0 && currentStep < tutorialTextValues.Length){
    		currentStep++;
        }
    	else if(nextStep < 0 && currentStep > 1){
    		currentStep--;
        }
    	
	    // The last page swaps Next for Play, and page 1 hides Previous. Every middle page restores
	    // Next and Previous and hides Play.
	    if(currentStep == tutorialTextValues.Length){
    		if(nextStepButton.activeSelf){
    			nextStepButton.SetActive(false);
    			playButton.SetActive(true);
    		}
    	}
    	else if(currentStep == 1){
    		if(previousStepButton.activeSelf){
				previousStepButton.SetActive(false);
    		}
    	}
    	else{
    		if(!nextStepButton.activeSelf){
    			nextStepButton.SetActive(true);
    			playButton.SetActive(false);
    		}

    		if(!previousStepButton.activeSelf){
    			previousStepButton.SetActive(true);
    		}
    	}

    	switch(currentStep){
    		case 1:
    			ToggleFinger(0);
    			// The loop from an earlier visit to page 1 may still be waiting out its second.
    			if(moveGamePieceRoutine != null) StopCoroutine(moveGamePieceRoutine);
    			moveGamePieceRoutine = StartCoroutine(MoveGamePiece());
    			tutorialImageBackground.sprite = backgroundImages[0];
    			break;
    		case 2:
    			ToggleFinger(1);
    			RotatePuzzle();
    			tutorialImageBackground.sprite = backgroundImages[0];
    			break;
    		case 3:
    			// 10 hides every finger and shows none.
    			ToggleFinger(10);
    			tutorialText.text = tutorialTextValues[currentStep - 1];
    			tutorialImageBackground.sprite = backgroundImages[1];
    			break;
    		case 4:
    			ToggleFinger(10);
    			tutorialText.text = tutorialTextValues[currentStep - 1];
    			tutorialImageBackground.sprite = backgroundImages[2];
    			break;
    		case 5:
    			ToggleFinger(10);
    			tutorialText.text = tutorialTextValues[currentStep - 1];
    			tutorialImageBackground.sprite = backgroundImages[3];
    			break;
    		case 6:
    			ToggleFinger(10);
    			tutorialText.text = tutorialTextValues[currentStep - 1];
    			tutorialImageBackground.sprite = backgroundImages[4];
    			break;
    		case 7:
    			ToggleFinger(10);
    			tutorialText.text = tutorialTextValues[currentStep - 1];
    			tutorialImageBackground.sprite = backgroundImages[5];
    			break;
    		case 8:
    			ToggleFinger(10);
    			tutorialText.text = tutorialTextValues[currentStep - 1];
    			tutorialImageBackground.sprite = backgroundImages[6];
    			break;
    		default:
    			break;
    	}

    	pageNumber.text = currentStep + "/" + tutorialTextValues.Length;
        // The text is set here for every page, including pages 1 and 2, whose cases don't set it.
        tutorialText.text = tutorialTextValues[currentStep - 1];
    }

    public virtual IEnumerator MoveGamePiece()
	{
		this.fingers[0].transform.localPosition = fingerPositions[0];

		// Because currentStep is static and checked on every pass, the loop ends within a second
		// of leaving page 1.
		while(currentStep == 1)
		{
			MakeFingerClick(0);
			yield return new WaitForSeconds(1f);
		}
	}

    public virtual void RotatePuzzle()
    {
    	this.fingers[1].transform.localPosition = fingerPositions[1];

    	// This body runs at most once per call, since it clears canMoveFinger. RotatePuzzleFinger
    	// sets the flag back and calls this method again, which repeats the animation until the
    	// page is no longer 2. A call made while an animation is running only resets the finger's
    	// position.
    	while(currentStep == 2 && canMoveFinger == true)
    	{
    		canMoveFinger = false;
    		StartCoroutine(RotatePuzzleFinger());
    	}
    }

    public virtual IEnumerator BombIntro()
    {
		// Shows bomb button 0 and taps finger 2 once a second until the page leaves 3.
		this.fingers[2].transform.localPosition = fingerPositions[2];
		fingerPointers[2].sprite = tutorialTextures[0];

		//Setup Bomb Buttons
		bombButtons[1].transform.gameObject.SetActive(false);
		bombButtons[0].transform.gameObject.SetActive(true);

		while(currentStep == 3){
			MakeFingerClick(2);
			yield return new WaitForSeconds(1f);
		}
    }

    public virtual void BombContinued()
    {
    	// This follows the same at-most-once pattern as RotatePuzzle, using canShootLaser.
    	// ShowBombUse re-enters this method when it finishes, so the demonstration repeats while
    	// the page stays at 4.
    	while(currentStep == 4 && canShootLaser == true)
    	{
    		this.fingers[3].transform.localPosition = fingerPositions[3];
    		canShootLaser = false;
    		StartCoroutine(ShowBombUse());
    	}
    }

    public virtual IEnumerator ShowBombUse()
    {
    	// Taps at the start position, then glides to fingerPositions 4, 5 and 6 in turn, tapping
    	// at each. It then hides bomb button 1 before handing control back to BombContinued.
    	bombButtons[0].transform.gameObject.SetActive(false);
		bombButtons[1].transform.gameObject.SetActive(true);

		fingerPointers[3].sprite = (tutorialTextures[0]);

		yield return new WaitForSeconds(0.5f);
		fingerPointers[3].sprite = (tutorialTextures[1]);
		yield return new WaitForSeconds(0.5f);

		fingerPointers[3].sprite = (tutorialTextures[0]);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("position", fingerPositions[4]);
		hashtable.Add("time", 0.25f);
		// With ignoretimescale, the tween moves even when Time.timeScale is changed. The 0.25 s
		// move fits inside the following 0.5 s wait.
		hashtable.Add("ignoretimescale", true);
		hashtable.Add("easetype", "linear");
		hashtable.Add("islocal", true);

		iTween.MoveTo(fingers[3], hashtable);

		yield return new WaitForSeconds(0.5f);
		fingerPointers[3].sprite = (tutorialTextures[1]);
		yield return new WaitForSeconds(0.5f);

		fingerPointers[3].sprite = (tutorialTextures[0]);
		hashtable = new Hashtable();
		hashtable.Add("position", fingerPositions[5]);
		hashtable.Add("time", 0.25f);
		hashtable.Add("ignoretimescale", true);
		hashtable.Add("easetype", "linear");
		hashtable.Add("islocal", true);

		iTween.MoveTo(fingers[3], hashtable);

		yield return new WaitForSeconds(0.5f);
		fingerPointers[3].sprite = (tutorialTextures[1]);
		yield return new WaitForSeconds(0.5f);

		fingerPointers[3].sprite = (tutorialTextures[0]);
		hashtable = new Hashtable();
		hashtable.Add("position", fingerPositions[6]);
		hashtable.Add("time", 0.25f);
		hashtable.Add("ignoretimescale", true);
		hashtable.Add("easetype", "linear");
		hashtable.Add("islocal", true);

		iTween.MoveTo(fingers[3], hashtable);

		yield return new WaitForSeconds(0.5f);
		fingerPointers[3].sprite = (tutorialTextures[1]);
		yield return new WaitForSeconds(0.5f);

		fingerPointers[3].sprite = (tutorialTextures[0]);
		bombButtons[1].transform.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);

		canShootLaser = true;
		BombContinued();
    }

    public virtual void EarningBombs()
    {
        bombButtons[0].transform.gameObject.SetActive(false);
        bombButtons[1].transform.gameObject.SetActive(false);

        ToggleFinger(10);
    }

    public virtual void MakeFingerClick(int whichFinger)
    {
    	// A sprite other than textures 0 or 1, such as the drag sprite 2, is left unchanged.
    	if(fingerPointers[whichFinger].sprite == tutorialTextures[0]){
			fingerPointers[whichFinger].sprite = (tutorialTextures[1]);
    	}
    	else if(fingerPointers[whichFinger].sprite == tutorialTextures[1]){
    		fingerPointers[whichFinger].sprite = (tutorialTextures[0]);
    	}
    }

    public virtual IEnumerator RotatePuzzleFinger()
    {
		// Drags the finger 60 units up, then 120 units down to 60 below the start, then back to
		// the start. Each wait runs slightly longer than its tween, for example 0.55 s after the
		// 0.5 s move, so each move finishes before the next one starts.
		Vector3 startingPosition = this.fingers[1].transform.localPosition;
		fingerPointers[1].sprite = (tutorialTextures[0]);

		yield return new WaitForSeconds(0.5f);
    	fingerPointers[1].sprite = (tutorialTextures[2]);
    	yield return new WaitForSeconds(0.25f);

    	Hashtable hashtable = new Hashtable();
    	hashtable.Add("y", startingPosition.y + 60);
    	hashtable.Add("time", 0.25f);
    	hashtable.Add("ignoretimescale", true);
    	hashtable.Add("easetype", "linear");
    	hashtable.Add("islocal", true);
    	iTween.MoveTo(fingers[1], hashtable);

    	yield return new WaitForSeconds(0.3f);

    	hashtable = new Hashtable();
    	hashtable.Add("y", startingPosition.y - 60);
    	hashtable.Add("time", 0.5f);
    	hashtable.Add("ignoretimescale", true);
    	hashtable.Add("easetype", "linear");
    	hashtable.Add("islocal", true);
    	iTween.MoveTo(fingers[1], hashtable);

    	yield return new WaitForSeconds(0.55f);

    	hashtable = new Hashtable();
    	hashtable.Add("y", startingPosition.y);
    	hashtable.Add("time", 0.25f);
    	hashtable.Add("ignoretimescale", true);
    	hashtable.Add("easetype", "linear");
    	hashtable.Add("islocal", true);
    	iTween.MoveTo(fingers[1], hashtable);

    	yield return new WaitForSeconds(0.3f);
		fingerPointers[1].sprite = (tutorialTextures[0]);

		canMoveFinger = true;

		RotatePuzzle();
    }

    public virtual void ToggleFinger(int activeFinger)
    {
    	// Every finger is hidden first, so at most one finger is ever left visible.
    	foreach(GameObject finger in fingers)
		{
			finger.transform.gameObject.SetActive(false);
		}

		if(activeFinger == 10){
			return;
		}

		fingers[activeFinger].gameObject.SetActive(true);
    }

    public virtual void CompleteTutorial()
    {
    	// The flag stays in PlayerPrefs across sessions.
    	PlayerPrefs.SetInt("CompletedTutorial", 1);
    	background.SetActive(false);
    	this.gameObject.SetActive(false);
    }

    /// <summary>
    /// These fields are static, so all Tutorial instances share them. Only StartTutorial resets
    /// currentStep, and the two flags are restored only by the animations that clear them.
    /// </summary>
    [NonSerialized]
    public static int currentStep = 1;

    [NonSerialized]
    public static bool canMoveFinger = true;

    [NonSerialized]
    public static bool canShootLaser = true;

    private Coroutine moveGamePieceRoutine;

    public GameObject[] fingers;
    public Image[] fingerPointers;
    public Image[] bombButtons;
    public Sprite[] backgroundImages;
    public Image tutorialTextBackground;
    public Image tutorialImageBackground;
    public Text tutorialText;
    public Text pageNumber;

    /// <summary>
    /// Index 0 is the resting pointer, 1 the pressed pointer and 2 the drag pointer used on page 2.
    /// </summary>
    public Sprite[] tutorialTextures;
    public string[] tutorialTextValues;

    public GameObject nextStepButton;
    public GameObject previousStepButton;
    public GameObject playButton;

    /// <summary>
    /// Indices 0 to 3 are the start positions of fingers 0 to 3, and 4 to 6 are the stops used by
    /// the bomb demonstration.
    /// </summary>
    public Vector3[] fingerPositions;

    public GameObject background;
}
