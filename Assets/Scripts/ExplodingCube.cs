/*
 * Plays a one-shot cube explosion. Start tints every side with the colour chosen by the static
 * explosionColor, turns on gravity for each side, and pushes and spins the sides apart with
 * physics. Start is a coroutine that waits two seconds and then destroys the whole object, with no
 * call needed from outside.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ExplodingCube : MonoBehaviour {

    public GameObject[] sides;
    public float explosionDistance = 2;
    public float explosionForce = 10;
    public Vector2 explosionRotationRange;
    /// <summary>
    /// Static and 1-based: a value n picks colorTextures[n - 1], so the default of 2 picks
    /// colorTextures[1].
    /// </summary>
    public static int explosionColor = 2;
    public Color[] colorTextures;

	// Use this for initialization
	public IEnumerator Start () {

        ChangeColor (explosionColor);
        Explode();
        yield return new WaitForSeconds (2);
        Destroy (gameObject);
        
	}
	
	public void Explode()
    {
        foreach ( GameObject side in sides )
        {

            Rigidbody sideRigidbody = side.GetComponent<Rigidbody>();

            sideRigidbody.useGravity = true;

            // Uses Unity's explosion force centred on the cube, so a side farther than
            // explosionDistance from the centre receives no push.
            sideRigidbody.AddExplosionForce(explosionForce, gameObject.transform.position, explosionDistance);

            // The x spin comes from the configured range; y and z use the integer overload, which
            // gives -200 to 199.
            Vector3 torqueVector = new Vector3(Random.Range(explosionRotationRange.x, explosionRotationRange.y), Random.Range(-200, 200), Random.Range(-200, 200));
            sideRigidbody.AddTorque(torqueVector);
        }
    }

    public void ChangeColor(int color)
    {
        Color tempColor = new Color();

        // A value outside 1 to 8 leaves tempColor as new Color(), which is transparent black.
        switch (color)
        {
            case 1:
                tempColor = colorTextures[0];
                break;
            case 2:
                tempColor = colorTextures[1];
                break;
            case 3:
                tempColor = colorTextures[2];
                break;
            case 4:
                tempColor = colorTextures[3];
                break;
            case 5:
                tempColor = colorTextures[4];
                break;
            case 6:
                tempColor = colorTextures[5];
                break;
            case 7:
                tempColor = colorTextures[6];
                break;
            case 8:
                tempColor = colorTextures[7];
                break;
        }

        foreach (GameObject side in sides)
            side.GetComponent<Renderer>().material.color = tempColor;
    }
}
