using UnityEngine;

public class Test : MonoBehaviour
{
	// Use this for initialization
	public virtual void  Start ()
	{
		//Round a number to two decimal places
		float roundedFloat = (float)System.Math.Round(10.1f,2);
		// Math.Round works in double, so the float prints near 10.1 rather than exactly.
		print(roundedFloat);
	}
	
	// Update is called once per frame
	public virtual void  Update (){}
}
