using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TestLoadingScreen : MonoBehaviour 
{
	private AsyncOperation async; // When assigned, load is in progress.
	
	public Text loadingPercentageText;
	
	public string levelToLoad;
	
	public GameObject readyButton;
	public GameObject nextButton;
	public GameObject previousButton;
	
	public Text tipText;
	public string[] tips;
	private int currentTip = 1;
	
	// Use this for initialization
	public virtual IEnumerator Start ()
	{
		// Keeps this object alive through the scene switch so PressedReady can still reach the
		// load operation.
		DontDestroyOnLoad(this);
		
		//Show a random tip
		currentTip = Random.Range(1, tips.Length + 1);
		tipText.text = tips[currentTip - 1];
		
		print("Loading...");
		//Load the level asynchronously
		yield return StartCoroutine(LoadLevelWithProgress(levelToLoad));
		print("Loading complete");
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		print("currentTip = " + currentTip);
	}
	
	public virtual IEnumerator LoadLevelWithProgress(string levelToLoad){
		// Load the scene async
		async = Application.LoadLevelAsync(levelToLoad);
		// Holding activation caps progress at 0.9 and keeps isDone false until PressedReady lets
		// the scene switch.
		async.allowSceneActivation = false;
		
		// While the scene is loaded (between 0.0 and 0.9)
		while(!async.isDone){
			
			// Progress 0.45 divided by 0.01 rounds to 45, shown as "45%"; it never passes 90 while
			// activation is held.
			loadingPercentageText.text = "" + Mathf.Round(async.progress/0.01f) + "%";
			
			print ("%: " + async.progress);
			// Wait one frame
			yield return null;
			
			//Once loaded continue
			if(async.progress >= 0.9f){
				print("Toggle button");
				
				readyButton.SetActive(true);
				loadingPercentageText.enabled = false;
			}
		}
	}
	
	public virtual void PressedReady (){
		async.allowSceneActivation = true;
	}
	
	public virtual void ChangeTipText(int direction) {
		if(direction < 0) {
			if(currentTip == 1){
				currentTip = tips.Length;
			}else{
				currentTip --;
			}
		}else if(direction > 0) {
			if(currentTip == tips.Length){
				currentTip = 1;
			}else{
				currentTip ++;
			}
		}
		
		tipText.text = tips[currentTip - 1];
	}
}
