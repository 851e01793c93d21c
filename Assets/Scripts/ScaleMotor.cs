using UnityEngine;

[System.Serializable]
public class ScaleMotor : MonoBehaviour {
	/// <summary>
	/// Waits 0.15 seconds before shrinking begins, so the object stays visible at full size
	/// briefly.
	/// </summary>
	public System.Collections.IEnumerator Start() {
		yield return new WaitForSeconds(0.15f);
		StartCoroutine(ScaleObject());
	}
	public System.Collections.IEnumerator ScaleObject() {
		// Only x is tested; y and z shrink by the same 0.02 steps and stop at zero if they start
		// smaller.
		while (gameObject.transform.localScale.x > 0.02f) {
			float scaleX = gameObject.transform.localScale.x - 0.02f;
			gameObject.transform.localScale = new Vector3(scaleX, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
			float scaleY = Mathf.Max(0, gameObject.transform.localScale.y - 0.02f);
			gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, scaleY, gameObject.transform.localScale.z);
			float scaleZ = Mathf.Max(0, gameObject.transform.localScale.z - 0.02f);
			gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, gameObject.transform.localScale.y, scaleZ);
			yield return new WaitForSeconds(0.0001f);
		}
	}
}
