/*
 * Sends a spawned bomb from its spawn point toward the world origin. When it touches the piece
 * held in PuzzleMovement.currentBombTarget, it spawns an explosion effect, ends laser-gun mode,
 * hides the bomb button, clears the bomb-in-use flag and destroys itself. Awake caches the UI and
 * PuzzleMovement components that the trigger handler needs later.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AreaBomb : MonoBehaviour {

    /// <summary>
    /// Static, so every AreaBomb shares one value, set by whichever bomb ran Start last.
    /// </summary>
    public static Vector3 startingPosition;
    public static PuzzleMovement puzzleMovementScript;
    public static UI UIScript;
    public GameObject explosionParticle;

    public void Awake() {
        UIScript = GameObject.Find("UI_Canvas").GetComponent ("UI") as UI;
        puzzleMovementScript = GameObject.Find ("MainPuzzle").GetComponent ("PuzzleMovement") as PuzzleMovement;
    }

    public void Start () {
        startingPosition = gameObject.transform.position;
    }

    public void Update()
    {
        // Each frame subtracts 2.5% of the spawn position, so the bomb moves in a straight line
        // toward the origin; from (0,0,100) it steps (0,0,-2.5) per frame and reaches the origin
        // after 40 frames.
        gameObject.transform.position = gameObject.transform.position - startingPosition * 0.025f;
    }

    public void DestroyBomb () {
        puzzleMovementScript.laserGunActive = false;
    }

    public void OnTriggerEnter( Collider hit ) {
       
        if ( hit.gameObject.tag == "PuzzlePiece" || hit.gameObject.tag == "BrickCube" || hit.GetComponent<Collider>().gameObject.tag == "BrokenBrickCube" || hit.gameObject.tag == "SteelCube") {
            // Other tagged pieces the bomb passes through are ignored; only the chosen target sets
            // it off.
            if ( hit.gameObject == PuzzleMovement.currentBombTarget )
            {
                BombExplosion(hit.gameObject.transform.position);

                puzzleMovementScript.laserGunActive = false;

                // disable the bomb button image and button
                UIScript.bombButton.transform.gameObject.SetActive(false);

                PuzzleMovement.usingBomb = false;
            }
        }
    }

    public void BombExplosion( Vector3 position )
    {

        GameObject explosion = Instantiate (explosionParticle, position, transform.rotation);


        List<GameObject> hitPieces = puzzleMovementScript.GetSurroundingPieces ();

        Destroy (gameObject);
    }
}
