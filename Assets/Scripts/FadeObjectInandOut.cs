/*
 * Makes the attached mesh's materials pulse in transparency every frame. All of them share one
 * alpha that rises and falls between 0.1 and 0.1 plus highestAlpha.
 */
using UnityEngine;

[System.Serializable]
public class FadeObjectInandOut : MonoBehaviour {
	
	public float highestAlpha = 0.3f;
	public float fadeTime = 0.5f;
	
	/// <summary>
	/// Each instance animates its own object's renderer.
	/// </summary>
	public MeshRenderer thisRenderer;
	
	
	public virtual void  Start (){
		thisRenderer = (MeshRenderer) gameObject.GetComponent(typeof(MeshRenderer));
	}
	
	public virtual void  Update (){
		
		int a = 0;
		Material[] materials = thisRenderer.materials;
		
		while (a < materials.Length){
			
			// With the defaults, PingPong climbs from 0 to 0.3 over 0.6 s and falls back, so alpha
			// swings between 0.1 and 0.4.
			float alpha = .1f + Mathf.PingPong(Time.time * fadeTime, highestAlpha);
			
			Color materialColor = materials[a].color;
				
			materialColor.a = alpha;
				
			materials[a].color = materialColor;
				
			a++;
		}
		
	}
}
