using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{
	// Use this for initialization
	public virtual IEnumerator Start ()
	{
		//Set time scale
		Time.timeScale = 1;
		
		//Wait before switching screens
		yield return new WaitForSeconds(1.25f);
		// Loads "Level" after 1.25 seconds in real play time.
		SceneManager.LoadScene("Level");
	}
	
	// Update is called once per frame
	public virtual void Update (){}
}
