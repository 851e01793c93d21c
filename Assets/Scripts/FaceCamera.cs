using UnityEngine;

/// <summary>
/// Both methods are empty, so this component does nothing yet.
/// </summary>
public class FaceCamera : MonoBehaviour
{
	// Use this for initialization
	public virtual void  Start (){}
	
	// Update is called once per frame
	public virtual void  Update (){}
}
