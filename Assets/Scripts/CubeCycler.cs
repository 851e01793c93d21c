/*
 * Respawns a cube in place. CycleCube shrinks it to zero, can spawn an explosion effect at its
 * position, turns it to a random orientation and grows it back.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
	public class CubeCycler : MonoBehaviour {
	public GameObject explosionParticle;
	public static Vector3 cubeScaleSpeed = new Vector3(0.125f, 0.125f, 0.125f);
	
	public IEnumerator CycleCube(bool showParticle) {
		gameObject.transform.localScale = new Vector3 (0, 0, 0);
		
		if ( showParticle == true )
		{
			GameObject explosion = Instantiate (explosionParticle, gameObject.transform.position, transform.rotation);
		}
		
		// Integer Random.Range excludes its upper bound, so each axis gets 0 to 3 quarter turns:
		// 0, 90, 180 or 270 degrees.
		int xFactor = Random.Range (0, 4);
		int yFactor = Random.Range (0, 4);
		int zFactor = Random.Range (0, 4);
		
		Vector3 rotationFactor = new Vector3 (xFactor * 90, yFactor * 90, zFactor * 90);
		
		Quaternion newRotation = Quaternion.Euler (rotationFactor.x, rotationFactor.y, rotationFactor.z);
		gameObject.transform.localRotation = newRotation;
		
		// Grows by 0.125 per axis every 0.01 s, so full size 1.0 is reached exactly after 8 steps.
		while ( gameObject.transform.localScale.x < 1)
		{
			gameObject.transform.localScale = gameObject.transform.localScale + cubeScaleSpeed;
			yield return new WaitForSeconds(0.01f);
		}
	}
}
