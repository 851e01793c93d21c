/*
 * Animates a floating score label. Once started, it rises by moveSpeed per step until it is
 * distanceToPan above the position it had at Awake. In parallel it lowers the text alpha by
 * fadeSpeed per step, and it destroys itself when the rise ends. PositionPoints sets the label's
 * box size, scale and the number shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class Points : MonoBehaviour {

    public float distanceToPan;
    public float moveSpeed;
    public float fadeSpeed;
    public Vector3 startingPosition;
    public Text textScript;

    public void Awake()
    {
        // Recorded in Awake, before PanPoints moves the label, so the rise is measured from the
        // label's original position.
        startingPosition = gameObject.transform.localPosition;
        textScript = gameObject.GetComponent ("Text") as Text;
    }

    public void Start()
    {
        StartCoroutine (PanPoints ());
    }

    public void PositionPoints( int pointsToShow )
    {
        textScript.rectTransform.sizeDelta = new Vector3( 324, 110 ); 

        textScript.rectTransform.localScale = new Vector3( 0.05f, 0.05f, textScript.rectTransform.localScale.z);

        textScript.text = pointsToShow.ToString ();
    }

    public IEnumerator PanPoints()
    {
        // Not awaited, so fading and rising run side by side; destroying the object when the rise
        // ends also stops any fade still running.
        StartCoroutine (FadePoints());
        while (gameObject.transform.localPosition.y < startingPosition.y + distanceToPan)
        {
            gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + moveSpeed, gameObject.transform.localPosition.z);
            // A 0.001 s wait is shorter than a frame, so the label moves about once per frame.
            yield return new WaitForSeconds(0.001f);
        }

        Destroy (gameObject);
    }

    public IEnumerator FadePoints()
    {
        while (textScript.color.a > 0)
        {
            textScript.color = new Color (textScript.color.r, textScript.color.g, textScript.color.b, textScript.color.a - fadeSpeed);
            yield return new WaitForSeconds(0.001f);
        }
    }
}
