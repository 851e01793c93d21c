using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// State is kept in statics so the menu and level scripts can read it without a reference.
/// </summary>
public class AdHandler : MonoBehaviour 
{
	//Get the MenuAndStats script
	public static MenuAndStats menuAndStatsScript;
	
	//Define the state of current reward ad
	public static bool rewardAdReady = false;
	public static bool rewardAdFailed = false;
	public static bool interstitialReady = false;
	
	public static string thisLevel;
	
	//Define bool to show the state of the ad
	public static bool playingInterstitial = false;
	public static bool playedRewardAd = false;
	
	//On awake call
	public virtual void Awake ()
	{
		//Keep the ad controller between levels
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		//Create a smart banner and place it
		CreateSmartBanner();
		
		//Create the first instance of the ad
		RequestInterstitialAd();
		RequestRewardAd();
		
		//Get the MenuAndStats script
		menuAndStatsScript = (MenuAndStats)GameObject.Find("StatTracker").GetComponent("MenuAndStats");
	}
	
	/// <summary>
	/// Every subscription here has a matching removal in OnDisable, so a disabled handler is not
	/// called twice after re-enabling.
	/// </summary>
	public virtual void OnEnable()
	{
		Prime31.AdMob.receivedAdEvent += receivedAdEvent;
		Prime31.AdMob.failedToReceiveAdEvent += OnFailedToReceiveAd;
		Prime31.AdMob.interstitialReceivedAdEvent += interstitialReceivedAdEvent;
		Prime31.AdMob.interstitialFailedToReceiveAdEvent += OnInterstitialFailedToReceiveAd;
		Prime31.AdMob.interstitialPresentingScreenEvent += interstitialPresentingScreenEvent;
		Prime31.AdMob.interstitialDismissingScreenEvent += interstitialDismissingScreenEvent;
		Prime31.AdMob.interstitialLeavingApplicationEvent += interstitialLeavingApplicationEvent;
		Prime31.AdMob.rewardBasedAdReceivedEvent += rewardBasedAdReceivedEvent;
		Prime31.AdMob.rewardBasedAdFailedEvent += rewardBasedAdFailedEvent;
		Prime31.AdMob.rewardBasedAdRewardedUserEvent += rewardBasedAdRewardedUserEvent;
	}
	
	public virtual void OnDisable()
	{
		Prime31.AdMob.receivedAdEvent -= receivedAdEvent;
		Prime31.AdMob.failedToReceiveAdEvent -= OnFailedToReceiveAd;
		Prime31.AdMob.interstitialReceivedAdEvent -= interstitialReceivedAdEvent;
		Prime31.AdMob.interstitialFailedToReceiveAdEvent -= OnInterstitialFailedToReceiveAd;
		Prime31.AdMob.interstitialPresentingScreenEvent -= interstitialPresentingScreenEvent;
		Prime31.AdMob.interstitialDismissingScreenEvent -= interstitialDismissingScreenEvent;
		Prime31.AdMob.interstitialLeavingApplicationEvent -= interstitialLeavingApplicationEvent;
		Prime31.AdMob.rewardBasedAdReceivedEvent -= rewardBasedAdReceivedEvent;
		Prime31.AdMob.rewardBasedAdFailedEvent -= rewardBasedAdFailedEvent;
		Prime31.AdMob.rewardBasedAdRewardedUserEvent -= rewardBasedAdRewardedUserEvent;
	}
	
	/*
	 * Call to show the banner and legacy smart banner
	 * Use values of the enum AdMobBanner to see the different types of banners and their activation parameters
	 * Pass in last bool to allow placement above (true) or below (false) view in parameter AdMobLocation for physical location
	 */
	public virtual void CreateSmartBanner (){
		Debug.Log("Call to create smart banner");
		// The banner sits at the bottom center in landscape smart size; a failed load retries in
		// failedToReceiveAdEvent.
		Prime31.AdMob.createBanner("<ANDROID_BANNER_AD_UNIT_ID>", "<IOS_BANNER_AD_UNIT_ID>", Prime31.AdMobBanner.SmartBannerLandscape, Prime31.AdMobLocation.BottomCenter);
	}
	
	//Called to show or hide the banner
	public virtual void HideBannerVisible(bool shouldHide){
		Prime31.AdMob.hideBanner (shouldHide);
	}
	
	//Call to destory the smart banner prob should call at end of game
	public virtual void DestroySmartBanner ()
	{
		Prime31.AdMob.destroyBanner();
	}
	
	//Call to request a reward ad
	public virtual void RequestRewardAd (){
		// Clears the failed flag on each request even when a ready ad means no new request is
		// sent.
		rewardAdFailed = false;
		
		//If not already have a ready reward ad
		if(!rewardAdReady){
			Debug.Log("Call to request reward ad");
			Prime31.AdMob.requestRewardBasedAd("<ANDROID_REWARD_AD_UNIT_ID>", "<IOS_REWARD_AD_UNIT_ID>");
		}
	}
	
	//Call to show reward ad
	public virtual IEnumerator ShowRewardAd (){
		Debug.Log("Call to show reward ad");
		//hide the banner
		HideBannerVisible(true);
		
		//Set ready to false;
		rewardAdReady = false;
		
		//show the reward ad
		Prime31.AdMob.showRewardBasedAd();
		playedRewardAd = true;
		
		//Store the name of the current level
		thisLevel = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		
		// Waits a second after showing before asking for the next reward ad.
		yield return new WaitForSeconds(1);
		//Request a new ad to be ready
		RequestRewardAd();
	}
	
	//Call to set the reward
	public virtual IEnumerator GiveAdReward ()
	{
		//Show banner ad
		HideBannerVisible(false);
		
		//Give player reward for watching ad
		MenuAndStats.livesRemaining ++;
		// Saved at once so the life survives the app closing.
		PlayerPrefs.SetInt("LivesRemaining", MenuAndStats.livesRemaining);
		
		yield return new WaitForSeconds(5);
	}
	
	
	//Call to request an interstial ad
	public virtual void RequestInterstitialAd (){
		Debug.Log("Call to request intersitial ad");
		Prime31.AdMob.requestInterstitial("<ANDROID_INTERSTITIAL_AD_UNIT_ID>", "<IOS_INTERSTITIAL_AD_UNIT_ID>");
	}
	
	//Call to show the ad if there is one
	public virtual void ShowInsterstitialAd (){
		Debug.Log("Call to show interstitial ad");
		// No interstitial shows while playedRewardAd is set, even when one is loaded.
		if(Prime31.AdMob.isInterstitialReady() && !playedRewardAd){
			playingInterstitial = true;
			
			//Hide the main banner ad
			HideBannerVisible(true);
			
			Prime31.AdMob.displayInterstitial();
		}
	}
	
	public virtual void receivedAdEvent ()
	{
		Debug.Log( "receivedAdEvent" );
	}
	
	private void OnFailedToReceiveAd (string error)
	{
		// Event handlers return void, so the delayed retry runs as a coroutine on this object.
		StartCoroutine(failedToReceiveAdEvent(error));
	}
	
	public virtual IEnumerator failedToReceiveAdEvent (string error)
	{
		Debug.Log( "failedToReceiveAdEvent: " + error );
		// Waits 10 seconds before asking again, so a steady failure gives one request every 10
		// seconds.
		yield return new WaitForSeconds(10);
		CreateSmartBanner();
	}
	
	public virtual void interstitialReceivedAdEvent ()
	{
		Debug.Log( "interstitialReceivedAdEvent" );
		
		interstitialReady = true;
	}
	
	private void OnInterstitialFailedToReceiveAd (string error)
	{
		// Same 10-second retry pattern as the banner, here for interstitials.
		StartCoroutine(interstitialFailedToReceiveAdEvent(error));
	}
	
	public virtual IEnumerator interstitialFailedToReceiveAdEvent (string error)
	{
		Debug.Log( "interstitialFailedToReceiveAdEvent: " + error );
		yield return new WaitForSeconds(10);
		RequestInterstitialAd();
	}
	
	public virtual void interstitialPresentingScreenEvent ()
	{
		Debug.Log( "interstitialPresentingScreenEvent" );
	}
	
	public virtual void interstitialDismissingScreenEvent ()
	{
		Debug.Log( "interstitialDismissingScreenEvent" );
		//Bring back the main banner once the game opens
		HideBannerVisible(false);
		
		interstitialReady = false;
		
		// Request a new instance of the ad
		RequestInterstitialAd();
	}
	
	public virtual void interstitialLeavingApplicationEvent ()
	{
		Debug.Log( "interstitialLeavingApplicationEvent" );
		//Bring back the main banner once the game opens
		HideBannerVisible(false);
		
		interstitialReady = false;
		
		// Request a new instance of the ad
		RequestInterstitialAd();
	}
	
	/// <summary>
	/// A received reward ad marks rewardAdReady, a failed one rewardAdFailed, and a rewarded user
	/// gets the reward.
	/// </summary>
	public virtual void rewardBasedAdReceivedEvent (){ rewardAdReady = true; }
	public virtual void rewardBasedAdFailedEvent ( string error ){ rewardAdFailed = true; }
	public virtual void rewardBasedAdRewardedUserEvent ( string type, float amount ){ StartCoroutine(GiveAdReward()); }
}
