using UnityEngine;
using UnityEngine.UI;

public class FadeInOutUIImage : MonoBehaviour
{
	public Image imageToFade;
	
	//Run every frame
	public virtual void Update ()
	{
		//Move the image alpha back and forth between 0 and 1
		var imageAlpha = Mathf.PingPong(Time.time, 1);
		Color imageColor = imageToFade.color;
		imageColor.a = imageAlpha;
		imageToFade.color = imageColor;
	}
}
