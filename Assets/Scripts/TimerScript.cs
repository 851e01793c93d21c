using System;
using UnityEngine;
using UnityEngine.UI;

public class TimerScript : MonoBehaviour
{
	public static int livesRemaining;
	/// <summary>
	/// 15 minutes, matching freeLifeIncrement, until SetTimerValue gives a real value.
	/// </summary>
	public static TimeSpan timerVal = new TimeSpan(0,0,15,0);
	public Text timerText;
	public static int maxLives = 6;
	
	// Use this for initialization
	public virtual void Awake ()
	{
	}
	
	public virtual void Start (){}
	
	// Update is called once per frame
	public virtual void Update (){
		// Fetched every frame; needs a Text on this same object.
		timerText = (Text)gameObject.GetComponent("Text");
		
		//Check if the player not has maximum lives and display time untill next.
		if(livesRemaining >= maxLives){
			timerText.text = "Lives: " + livesRemaining;
		} else {
			// Seconds are padded to two digits; hours are dropped, which is fine because the wait
			// never passes 15 minutes.
			timerText.text = "Lives: " + livesRemaining + "    Next Life: " + timerVal.Minutes + ":" + (timerVal.Seconds>=10 ? "" + timerVal.Seconds : "0" + timerVal.Seconds);
		}
	}
			
	public virtual void SetTimerValue(TimeSpan timerValue, int lives){
		//function to give time to the object
		timerVal = timerValue;
		// Both fields are static, so every TimerScript shows the same values.
		livesRemaining = lives;
	}
}
