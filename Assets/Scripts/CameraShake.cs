/*
 * Shakes the main camera once on Start, by shakeIntensity on every local axis for shakeTime
 * seconds, through iTween.
 */
using UnityEngine;

[System.Serializable]
public class CameraShake : MonoBehaviour {

    public float shakeIntensity = 0.2f;
    public float shakeTime = 0.3f;

	public void Start () {
        GameObject camObject = Camera.main.gameObject;

        iTween.ShakePosition (camObject, iTween.Hash("amount", new Vector3( shakeIntensity, shakeIntensity, shakeIntensity ), "time", shakeTime, "islocal", true));
	}
}
