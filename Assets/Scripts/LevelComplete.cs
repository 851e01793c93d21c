/*
 * Zooms the main camera along z from key presses: L zooms out to 12100 units behind the z recorded
 * at Start, and O zooms back to that recorded z. Both zooms speed up every frame and snap to the
 * target at the end.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelComplete : MonoBehaviour {

    public static float cameraStartingZPosition;


    public void Start () {
        cameraStartingZPosition = Camera.main.transform.position.z;
	}
	
	public void Update () {
        if ( Input.GetKeyDown("l") )
        {
            // The target is cast to int, so any fractional part of the starting z is dropped.
            StartCoroutine (ZoomOut ((int)(cameraStartingZPosition - 12100)));
        }
        if ( Input.GetKeyDown("o"))
        {
            StartCoroutine (ZoomIn((int)cameraStartingZPosition));
        }
	}

    public IEnumerator ZoomOut( int endingZoom )
    {
        int zoomSpeed = 24;

        // The step grows by 25 every frame (24, 49, 74, and so on), so the distance after n frames
        // is 24n + 25n(n-1)/2. For 12100 units that is 11595 after 30 frames and 12369 after 31.
        while (Camera.main.transform.position.z > endingZoom)
        {
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z - zoomSpeed);
            zoomSpeed += 25;
            yield return null;
        }

        // The last step usually overshoots, so the camera is snapped back onto the target.
        if (Camera.main.transform.position.z < endingZoom)
        {
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, endingZoom);
        }
    }

    public IEnumerator ZoomIn( int endingZoom )
    {
        int zoomSpeed = 24;

        while (Camera.main.transform.position.z < endingZoom)
        {
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z + zoomSpeed);
            zoomSpeed += 25;
            yield return null;
        }

        // The same snap as ZoomOut, mirrored for the increasing direction.
        if (Camera.main.transform.position.z > endingZoom)
        {
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, endingZoom);
        }
    }
}
