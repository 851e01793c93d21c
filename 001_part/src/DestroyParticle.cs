using UnityEngine;

public class DestroyParticle : MonoBehaviour
{
	/// <summary>
	/// Being static, the last particle to wake replaces this for every instance, so each one checks
	/// that particle.
	/// </summary>
	public static ParticleSystem thisParticle;
	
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
