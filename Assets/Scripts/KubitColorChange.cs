/*
 * Repeatedly cross-fades the letters through the palette, giving neighbouring letters neighbouring
 * colors from a random start. A static flag allows one cycle at a time.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class KubitColorChange : MonoBehaviour {
	public Color[] colors;
	public float changeTime;
	public Text[] letters;
	public static bool canChangeColor;

	public void Start() { canChangeColor = true; }
	public void Update() {
		if(canChangeColor) {
			canChangeColor = false;
			StartCoroutine(ChangeColors());
		}
	}

	public System.Collections.IEnumerator ChangeColors() {
		// The integer Random.Range excludes its maximum, so the start is 0 to Length-2. With 4
		// colors and a start of 2, the letters get colors 2, 3, 0, 1.
		int i = Random.Range(0, colors.Length - 1);
		foreach(Text t in letters) {
			if(i >= 0 && i < colors.Length) t.CrossFadeColor(colors[i], changeTime, false, false);
			if(i < colors.Length - 1) i++;
			else i = 0;
		}
		yield return new WaitForSeconds(changeTime);
		canChangeColor = true;
	}
}
