/*
 * Each frame, a label follows the cursor and shows, joined by commas, the orientation of the game
 * piece that a mouse ray through the main camera hits.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiveMeStats : MonoBehaviour {
    public static RaycastHit hit;
	
	public Text giveMeStatsText;
	
    // Use this for initialization
    public virtual void Start () {
    }
    
    // Update is called once per frame
    public virtual void Update () {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		GamePieceScript thisGamePieceScript = null;
		
		giveMeStatsText.rectTransform.position = Input.mousePosition;
		
		// A miss within 4500 units, or a hit without GamePieceScript, leaves the last text shown.
		if(Physics.Raycast(ray, out hit, 4500)){
			if(hit.collider.gameObject.GetComponent("GamePieceScript")){
				thisGamePieceScript = (GamePieceScript)hit.collider.gameObject.GetComponent("GamePieceScript");
				giveMeStatsText.text = string.Join(",", thisGamePieceScript.orientation);
			}
		}
    }
}
