using UnityEngine;

public class ParticleInstantiate : MonoBehaviour 
{
	public GameObject particle;
	public Transform spawnLocation;
	
	// Update is called once per frame
	public virtual void  Update ()
	{
		//Spawn the particle
		if (Input.GetKeyDown(KeyCode.Space)){
			// Spawns at the spawn point with no rotation; nothing here ever destroys the copy.
			Instantiate(particle, spawnLocation.position, Quaternion.identity);
		}
	}
}
