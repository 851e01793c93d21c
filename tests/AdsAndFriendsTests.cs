/*
 * Drives the game through Game.Start or Game.StartLevel and scripted Game.Run steps (press a named
 * button, wait some seconds, tap a cell). It then checks the counters and flags that AdMob,
 * AdHandler and FB expose, the PlayerPrefs keys for lives and scores, and which objects are in the
 * scene. Scores go through FB.API on "/me/scores": a POST stores one, and a GET hands back a
 * result whose "data" list holds it, which StoredScore reads. Each test starts its own game first.
 * One test starts again with samePrefs: true to see what a later run gets from an earlier one.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Ads and friends over the service stand-ins, then the rules they rest on.</summary>
public class AdsAndFriendsTests
{
	/// <summary>
	/// Gives 0 when the "data" list is empty and the "score" of its first entry otherwise; it stays
	/// -1 unless FB.API runs the callback before returning.
	/// </summary>
	static int StoredScore()
	{
		int score = -1;
		FB.API("/me/scores", HttpMethod.GET, r => { var data = (List<object>)r.ResultDictionary["data"]; score = data.Count == 0 ? 0 : (int)((Dictionary<string, object>)data[0])["score"]; });
		return score;
	}

	[Fact]
	public void WithNoLivesAWatchedRewardAdGivesALifeAndAGameCanStart()
	{
		Game.Start();
		Assert.True(AdMob.bannerShown);
		PlayerPrefs.SetInt("LivesRemaining", 0);
		PlayerPrefs.SetInt("CompletedTutorial", 1);
		Game.Run("wait 0.1");
		Game.Run("press LevelsButton");
		Game.Run("wait 0.5");
		Game.Run("press WatchAdButton");
		Game.Run("wait 2");
		Assert.Equal(1, PlayerPrefs.GetInt("LivesRemaining"));
		Assert.True(AdHandler.rewardAdReady);
		Assert.False(AdMob.bannerHidden);
		Game.Run("press EarnMoreLivesBackButton");
		Game.Run("wait 0.5");
		Game.Run("press LevelsButton");
		Assert.Equal("Level", Host.ActiveScene);
		Assert.Equal(0, PlayerPrefs.GetInt("LivesRemaining"));
	}

	[Fact]
	public void LoginFillsTheFriendsListAndAGameOverPostsOnlyANewBest()
	{
		Game.Start();
		// Stores 30 before login, so the friends list has one entry to show: the player at 30.
		FB.API("/me/scores", HttpMethod.POST, null, new Dictionary<string, string> { { "score", "30" } });
		Game.Run("press LoginButton");
		Assert.Equal(new[] { "email", "public_profile", "publish_actions", "user_friends" }, AccessToken.CurrentAccessToken.Permissions.OrderBy(p => p));
		Assert.Null(GameObject.Find("LoginButton"));
		Assert.Null(GameObject.Find("LoginButton2"));
		Transform entry = GameObject.Find("ScrollScoreList").transform.GetChild(0);
		Assert.Equal(("Player", "30"), (entry.Find("FriendName").GetComponent<Text>().text, entry.Find("FriendScore").GetComponent<Text>().text));
		Assert.NotNull(entry.Find("FriendAvatar").GetComponent<Image>().sprite.texture);
		PlayerPrefs.SetInt("CompletedTutorial", 1);
		Game.Run("press ChallengeButton");
		Game.Run("wait 1");
		Game.Run("press RecenterButton");
		Game.Run("wait 1");
		Game.Board(3, "2-4-4", "3-4-4", "4-3-4");
		Game.Run("tap 4-3-4");
		// Draining the Timer fill to 0.01 lets the game end within the next wait, which the
		// game-over panel at x 0 confirms.
		GameObject.Find("Timer").GetComponent<Image>().fillAmount = 0.01f;
		Game.Run("wait 5");
		Assert.Equal(0, Game.PanelX("GameOverPanel"));
		// The game's score of 45 beats the stored 30, so it replaces it.
		Assert.Equal(45, StoredScore());
	}

	[Fact]
	public void ALoginOnALaterRunListsTheScorePostedOnAnEarlierOne()
	{
		Game.Start();
		Game.Run("press LoginButton");
		// A score of 70 is posted in this run, then the game starts again over the same prefs; the
		// list stays empty until the next login, which shows 70.
		PlayerPrefs.SetInt("LastGameScoreChallenge", 70);
		Camera.main.GetComponent<FacebookManager>().CheckHighScore();
		Game.Start(samePrefs: true);
		Assert.Equal(0, GameObject.Find("ScrollScoreList").transform.childCount);
		Game.Run("press LoginButton");
		Transform entry = GameObject.Find("ScrollScoreList").transform.GetChild(0);
		Assert.Equal(("Player", "70"), (entry.Find("FriendName").GetComponent<Text>().text, entry.Find("FriendScore").GetComponent<Text>().text));
	}

	[Fact]
	public void AnInterstitialShowsOnlyWhenLoadedAndNoRewardAdPlayedThenANewOneIsAskedFor()
	{
		Game.StartLevel();
		AdHandler ads = GameObject.Find("AdHandler").GetComponent<AdHandler>();
		int requests = AdMob.requests;
		// With a reward ad played, showing is expected to ask for nothing; with none played, the
		// interstitial shows and one new request follows.
		AdHandler.playedRewardAd = true;
		ads.ShowInsterstitialAd();
		Assert.Equal(requests, AdMob.requests);
		AdHandler.playedRewardAd = false;
		ads.ShowInsterstitialAd();
		Assert.Equal(requests + 1, AdMob.requests);
		Assert.False(AdHandler.playingInterstitial);
	}

	[Fact]
	public void TheRetryAfterARewardAdShowsNoInterstitial()
	{
		Game.StartLevel();
		// Sets the static count and the saved key together, so both agree at 0 before Retry.
		PlayerPrefs.SetInt("LivesRemaining", MenuAndStats.livesRemaining = 0);
		UI ui = GameObject.Find("UI_Canvas").GetComponent<UI>();
		ui.Retry();
		Game.Run("wait 0.5");
		Game.Run("press WatchAdButton");
		Game.Run("wait 2");
		int requests = AdMob.requests;
		ui.Retry();
		// After the watched ad, Retry makes no ad request and spends the life the ad gave, leaving
		// 0.
		Assert.Equal((requests, 0), (AdMob.requests, PlayerPrefs.GetInt("LivesRemaining")));
	}

	[Fact]
	public void AFailedLoadAsksAgainAfterTenSeconds()
	{
		Game.Start();
		AdHandler ads = GameObject.Find("AdHandler").GetComponent<AdHandler>();
		int requests = AdMob.requests;
		// Every load now fails: the interstitial and banner requests add 2 at once, and both ask
		// again after ten seconds, so the count is +2 at 9.9 s and +4 at 10.1 s.
		AdMob.failWith = "no fill";
		ads.RequestInterstitialAd();
		ads.CreateSmartBanner();
		Game.Run("wait 9.9");
		Assert.Equal(requests + 2, AdMob.requests);
		Game.Run("wait 0.2");
		Assert.Equal(requests + 4, AdMob.requests);
		Assert.False(AdMob.isInterstitialReady());
	}

	[Fact]
	public void RetryShowsTheLoadedInterstitial()
	{
		Game.StartLevel();
		Assert.True(AdMob.isInterstitialReady());
		int requests = AdMob.requests;
		GameObject.Find("UI_Canvas").GetComponent<UI>().Retry();
		Assert.Equal(requests + 1, AdMob.requests);
		Assert.Equal(4, PlayerPrefs.GetInt("LivesRemaining"));
	}

	/// <summary>
	/// Stored 30 and last 45 leave 45; stored 60 and last 45 leave 60, as 45 is not above it.
	/// </summary>
	[Theory, InlineData(30, 45, 45), InlineData(60, 45, 60)]
	public void OnlyAScoreAboveTheStoredOneIsPosted(int stored, int last, int after)
	{
		Game.Start();
		FB.API("/me/scores", HttpMethod.POST, null, new Dictionary<string, string> { { "score", stored.ToString() } });
		PlayerPrefs.SetInt("LastGameScoreChallenge", last);
		FacebookManager facebook = Camera.main.GetComponent<FacebookManager>();
		FB.API("/me/scores", HttpMethod.GET, facebook.PostHighScore);
		Assert.Equal(after, StoredScore());
	}

	[Fact]
	public void EachLoginReplacesTheFriendsList()
	{
		Game.Start();
		FB.API("/me/scores", HttpMethod.POST, null, new Dictionary<string, string> { { "score", "30" } });
		FacebookManager facebook = Camera.main.GetComponent<FacebookManager>();
		// Two calls still leave one row, so each call is expected to clear the old entries first;
		// with that single row the list's height is expected to be 100.
		facebook.CheckAllHighScores();
		facebook.CheckAllHighScores();
		Game.Run("wait 0.1");
		Assert.Equal(1, GameObject.Find("ScrollScoreList").transform.childCount);
		Assert.Equal(100, facebook.ScrollScoreListRect.sizeDelta.y);
	}

	[Theory]
	[InlineData(1, 100, 100, "I just got a new high score of 100 while playing Challenge Mode")]
	[InlineData(1, 200, 100, "I just scored 100 while playing Challenge Mode")]
	[InlineData(2, 3, 500, "I just got a new high score of 500 while playing Level Mode")]
	[InlineData(2, 900, 500, "I just scored 500 and got to level 4 ")]
	[InlineData(0, 0, 0, "I just played ")]
	public void ShareSaysWhatTheLastGameDid(int mode, int high, int last, string message)
	{
		Game.Start();
		PlayerPrefs.SetInt("LastGameMode", mode);
		PlayerPrefs.SetInt(mode == 1 ? "HighScoreChallenge" : "HighScoreLevels", high);
		PlayerPrefs.SetInt(mode == 1 ? "LastGameScoreChallenge" : "LastGameScoreLevels", last);
		PlayerPrefs.SetInt("HighLevelLevels", 900);
		PlayerPrefs.SetInt("LastGameLevelLevels", 4);
		Game.Run("press ShareButton");
		Assert.StartsWith(message, FB.sharedDescription);
	}

	[Fact]
	public void TheFirstLoginButtonHidesWhileAPanelIsOpenAndBothOnceLoggedIn()
	{
		Game.Start();
		Assert.NotNull(GameObject.Find("LoginButton"));
		Game.Run("press InfoButton");
		// With the Info panel open, the first login button is expected to be gone and the second
		// one still there.
		Assert.Equal((true, false), (GameObject.Find("LoginButton") == null, GameObject.Find("LoginButton2") == null));
		Game.Run("press LoginButton2");
		Assert.Null(GameObject.Find("LoginButton2"));
	}
}
