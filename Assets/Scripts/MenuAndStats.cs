using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuAndStats : MonoBehaviour
{
	/// <summary>
	/// Also capped in TimerScript.maxLives; both must change together.
	/// </summary>
	public static int MaxLives = 6;
	public static int PuzzleSize = 1;
	public static int gameMode;
	public static int levelNumber = 1;
	public static int storyLevel;
	public static bool startingNewGame = true;
	public static int livesRemaining;
	public static DateTime timeOfNextFreeLife;
	public static TimeSpan timeUntilNextFreeLife;
	/// <summary>
	/// Per instance, unlike the other settings; 900 seconds is one life every 15 minutes.
	/// </summary>
	public int freeLifeIncrement = 900; //900 sec is 15 mins
	
	public static int cubeCount;
	public static bool CheckingPuzzle;
	public static bool IsLevelComplete;
	public static bool gameOver;
	
	//Ref to the timer
	public static TimerScript TimerScript;
	public static TimerScript TimerScript2;
	public static TimerScript TimerScript3;
	public static UI UIScript;
	// The level select scene's object whose Text shows the current story level.
	public static GameObject currentLevel;
	
	public static DateTime lastFreeLife;
	public static int timeSinceFreeLife;
	public static int numberOfLivesToGive;
	public static int counterRemainder;
	
	//One time stuff
	public virtual void Awake (){
		DontDestroyOnLoad(gameObject);
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	//Check how many lives remaining
	public virtual void CalculateLifeTimer (){
		//Store the current time at first run
		if(!PlayerPrefs.HasKey("LastFreeLife")){
			// Times are saved with the current culture's ToString and read back with
			// Convert.ToDateTime, so both must share a culture.
			PlayerPrefs.SetString("LastFreeLife", System.DateTime.UtcNow.ToString());
		}
		
		//Check to see if there was any saved lives
		if(!PlayerPrefs.HasKey("LastOpened")){
			//Store the current time when it starts this function for the first time.
			PlayerPrefs.SetString("LastOpened", System.DateTime.UtcNow.ToString());
			
			//First run from installation give fill lives
			PlayerPrefs.SetInt("LivesRemaining", MaxLives);
			// First run starts full and starts no timer.
			livesRemaining  = MaxLives;
			
		}else{
			//Get the number of lives
			livesRemaining = PlayerPrefs.GetInt("LivesRemaining");
			
			//If already full on life just update the last life string
			if(livesRemaining >= MaxLives) {
				// While full, the refill clock is kept at now, so the countdown starts from the
				// moment a life is spent.
				PlayerPrefs.SetString("LastFreeLife", System.DateTime.UtcNow.ToString());
				
			}else {
				//Get the date of the last free life that was saved in the prefs (converted to date time) and current date
				lastFreeLife = Convert.ToDateTime(PlayerPrefs.GetString("LastFreeLife"));
				
				//Calculate abs of difference
				var deltaSeconds = Mathf.Abs(Convert.ToInt64((DateTime.UtcNow - lastFreeLife).TotalSeconds));
				// Capped at 32000 seconds because Convert.ToInt16 throws above 32767; 32000 / 900
				// gives 35 lives, more than a full refill.
				timeSinceFreeLife = deltaSeconds > 32000 ? 32000 : Convert.ToInt16((DateTime.UtcNow - lastFreeLife).TotalSeconds);
				
				//Calculate how many free lives we can issue
				numberOfLivesToGive = timeSinceFreeLife/freeLifeIncrement;
				
				//Calculate the time until the next free life becomes available
				counterRemainder = timeSinceFreeLife % freeLifeIncrement;
				
				//How much time till the next free life available side: minus counter remainder because timesincefreelife is positive the other way
				timeOfNextFreeLife = System.DateTime.UtcNow.AddSeconds(freeLifeIncrement - counterRemainder);
				
				// A span built from seconds only; 700 seconds shows as 11:40.
				timeUntilNextFreeLife = new TimeSpan(0, 0, 0, (freeLifeIncrement - counterRemainder), 0);
				
				if(numberOfLivesToGive > 0){
					//We have lives greater than 0,  call the increment lives function
					IncrementLives(numberOfLivesToGive);
					
					//Update the time of the last free life at this point
					timeOfNextFreeLife = DateTime.UtcNow.AddSeconds(-counterRemainder);
					PlayerPrefs.SetString("LastFreeLife", timeOfNextFreeLife.ToString());
				}
			}
			
			//Update the timer object if not already
			var lifeTimerObject = GameObject.Find("LifeTimer");
			// TimerScript is looked up again after each scene load until a LifeTimer object is
			// found.
			if(TimerScript == null && lifeTimerObject != null){
				TimerScript = (TimerScript)lifeTimerObject.GetComponent("TimerScript");
			}
			if(TimerScript != null){
				TimerScript.SetTimerValue(timeUntilNextFreeLife, livesRemaining);
			}
		}
	}
	
	//Called when app is opened and closed
	public virtual void OnApplicationPause (bool pauseStatus){
		//Startup / unpause failure mode
		if(pauseStatus){
			//Pause lost time back to the game in some sort (call free lives or bad function)
			PlayerPrefs.SetString("LastOpened", System.DateTime.UtcNow.ToString());
			
		}else{
			//Unpause lost the time back to the game
			CalculateLifeTimer();
		}
	}
	
	/// <summary>
	/// Runs every frame, reading and writing PlayerPrefs each time.
	/// </summary>
	public virtual void Update (){
		//Call to constantly update the time (shouldnt have to do this but ifs relying really on it does not work)
		CalculateLifeTimer();
	}
	
	//Call to minus one life if playing the game
	public virtual void DecrementLives (){
		//Check to see if greater than 0
		if(livesRemaining > 0){
			//If changing from five to 4, update the time of the next free life
			if(livesRemaining == 5){
				//Get the current time plua the increment
				timeOfNextFreeLife = DateTime.UtcNow.AddSeconds(freeLifeIncrement);
			}
			livesRemaining--;
		}
		// Saved even when nothing changed at zero lives.
		PlayerPrefs.SetInt("LivesRemaining", livesRemaining);
	}
	
	//Called when the time is up, add the lives
	public virtual void IncrementLives (int lives){
		// Lives never rise above MaxLives here, but a reward ad can lift them higher elsewhere.
		if((lives + livesRemaining) > MaxLives){ 	// 6 is the maxium number for the game
			livesRemaining = MaxLives;
		}else{
			livesRemaining = livesRemaining + lives;
		}
		PlayerPrefs.SetInt("LivesRemaining", livesRemaining);
	}
	
	public virtual void StartEndlessGame (){
		// A life is spent before the level loads; with no lives these start calls do nothing.
		if(livesRemaining >= 1){
			gameMode = 1;
			DecrementLives();
			SceneManager.LoadScene("Level");
		}
	}
	
	public virtual void StartStoryGame (){
		if(livesRemaining >= 1){
			gameMode = 3;
			DecrementLives();
			SceneManager.LoadScene("Level");
		}
	}
	
	public virtual void StartTimedGame (){
		if(livesRemaining >= 1){
			gameMode = 2;
			DecrementLives();
			SceneManager.LoadScene("Level");
		}
	}
	
	public virtual void StartLimitedMovesGame (){
		if(livesRemaining >= 1){
			// Uses the same gameMode value as story mode.
			gameMode = 3;
			DecrementLives();
			SceneManager.LoadScene("Level");
		}
	}
}
