/*
 * Pressing E or R turns menuCube about its y axis through iTween, one way or the other, over
 * rotationSpeed seconds.
 */
using UnityEngine;
using System.Collections;

public class MenuTest : MonoBehaviour
{
	
	public GameObject menuCube;
	public int rotationDirection;
	public float rotationSpeed;
	public iTween.EaseType rotationEaseType;
	
	// Use this for initialization
	public virtual void  Start (){}
	
	// Update is called once per frame
	public virtual void  Update (){		
		if(Input.GetKeyDown("e")) {
			// RotateBy counts in whole turns, so 0.25 times rotationDirection is a quarter turn;
			// concatenation passes the ease type as its name.
			iTween.RotateBy(menuCube, new Hashtable { { "y", rotationDirection*.25f }, { "time", rotationSpeed }, { "easetype", "" + rotationEaseType } });
		}
		
		if(Input.GetKeyDown("r")) {
			iTween.RotateBy(menuCube, new Hashtable { { "y", rotationDirection*-.25f }, { "time", rotationSpeed }, { "easetype", "" + rotationEaseType } });
		}
		
	}
}
