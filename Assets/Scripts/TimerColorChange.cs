/*
 * Tints the timer image by its fill: colors[0] above 0.6, colors[1] between 0.3 and 0.6, colors[2]
 * below 0.3.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TimerColorChange : MonoBehaviour {
	public Color[] colors;
	public static Image timer;
	public float changeTime;

	public void Start() { timer = (Image)gameObject.GetComponent("Image"); }
	public void Update() {
		if(timer.fillAmount > 0.6f) ChangeColor(colors[0]);

		// A fill of exactly 0.6 or 0.3 matches no branch, so the previous color stays.
		if(timer.fillAmount < 0.6f && timer.fillAmount > 0.3f) ChangeColor(colors[1]);
		if(timer.fillAmount < 0.3f) ChangeColor(colors[2]);
	}

	public void ChangeColor(Color newColor) { timer.CrossFadeColor(newColor, changeTime, true, true); }
}
