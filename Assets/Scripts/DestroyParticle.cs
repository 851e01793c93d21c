using UnityEngine;

public class DestroyParticle : MonoBehaviour
{
	/// <summary>
	/// Each instance checks its own particle.
	/// </summary>
	public ParticleSystem thisParticle;
	
	//Grab the particle system component from the game object
	public virtual void Awake ()
	{
		thisParticle = (ParticleSystem)this.gameObject.GetComponent("ParticleSystem");
	}
	
	//If the particle has stopped playing destroy it
	public virtual void Update ()
	{
		// False means only this system is checked, not its children.
		if(!thisParticle.IsAlive(false)){
			Destroy(this.gameObject);
		}
	}
}
