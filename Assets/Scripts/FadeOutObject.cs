/*
 * Fades an object out once by lowering alpha in 0.02 steps until it reaches zero. Start always
 * fades the mesh renderer's material with no delay. The UI Image branch can wait 1.2 s first and
 * disables the Image when it is done.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FadeOutObject : MonoBehaviour {
	
	public virtual void  Start (){
		// Both flags are false, so the sprite branch and its delay never run from here.
		StartCoroutine(FadeOut(false, false));
	}
		
	public virtual IEnumerator FadeOut ( bool isSprite ,   bool delay  ){
		if(isSprite == true){
			UnityEngine.UI.Image imageSprite = GetComponent("Image") as UnityEngine.UI.Image;
			
			if(delay == true){
				yield return new WaitForSeconds(1.2f);
			}
			
			// From full alpha this takes 50 steps. The requested wait is shorter than a frame, so
			// it runs about one step per frame.
			while(imageSprite.color.a > 0){
				imageSprite.color = new Color(imageSprite.color.r, imageSprite.color.g, imageSprite.color.b, imageSprite.color.a - (0.02f));
				yield return new WaitForSeconds(.0001f);
			}
			imageSprite.enabled = false;
		}
		else{
			

			MeshRenderer objRenderer = (MeshRenderer)gameObject.GetComponent(typeof(MeshRenderer));
			
			// With no MeshRenderer the coroutine ends without changing anything.
			if(objRenderer != null) {

				while(objRenderer.material.color.a > 0){
					objRenderer.material.color = new Color(objRenderer.material.color.r, objRenderer.material.color.g, objRenderer.material.color.b, objRenderer.material.color.a - (0.02f));
					yield return new WaitForSeconds(.0001f);
				}
			}
			
		}
		
		
	}
}
