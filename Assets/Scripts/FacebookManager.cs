/*
 * Connects the game to Facebook for login, score posting, a leaderboard and link sharing. Awake
 * starts the SDK, and Login leads to AuthCallback, which loads the leaderboard and may start a
 * second login for publish rights that returns to AuthCallback. CheckHighScore reads the player's
 * stored score, and PostHighScore posts the local challenge score only when it is higher.
 * CheckAllHighScores feeds ProcessHighScores, which rebuilds the entries under ScrollScoreList and
 * loads each avatar asynchronously. Share builds its message from PlayerPrefs game-mode and score
 * keys.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
using System;


public class FacebookManager : MonoBehaviour {

    /// <summary>
    /// When the SDK was already initialized, for example by an earlier instance of this component,
    /// only an activation event is sent and Init is not repeated.
    /// </summary>
    void Awake() {
        if (!FB.IsInitialized) {
            // Initialize the Facebook SDK
            FB.Init();
        }
        else {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    public bool IsLoggedIn() {
        return FB.IsLoggedIn;
    }

    public void Login() {

        print("clicked login");
        // Only read permissions are asked for here; publish rights are requested later from
        // AuthCallback through a separate publish login.
        List<string> perms = new List<string>() { "public_profile", "email", "user_friends" };
        try {
            FB.LogInWithReadPermissions(perms, AuthCallback);
        }
        catch (System.Exception e) {
            Debug.Log(e.Message);
        }
        
    }

    /// <summary>
    /// Serves as the callback for both the read login and the publish login. After a successful
    /// login it loads the leaderboard and, if publish_actions is not granted, starts the publish
    /// login, which reruns this method and reloads the leaderboard.
    /// </summary>
    private void AuthCallback(ILoginResult result) {
        try {
            if (FB.IsLoggedIn) {
                AccessToken aToken = AccessToken.CurrentAccessToken;
                // Print current access token's User ID
                Debug.Log(aToken.UserId);
                // Becomes true when any granted permission equals publish_actions.
                bool check_permission_publish = false;
                // Print current access token's granted permissions
                foreach (string perm in aToken.Permissions) {
                    if (perm == "publish_actions")
                        check_permission_publish = true;
                    Debug.Log(perm);
                }
                // Runs before the publish check, so the leaderboard fills even while publish
                // rights are still pending.
                CheckAllHighScores();
                if (!check_permission_publish) {
                    var newPermissions = new List<string>() {"publish_actions"};
                    FB.LogInWithPublishPermissions(newPermissions, AuthCallback);
                }
             } else {
                Debug.Log("User cancelled login");
            }
        } catch (System.Exception e) {
            Debug.Log(e.Message);
        }
        
    }


    /// <summary>
    /// Sends no request when nobody is logged in; the reply goes to PostHighScore.
    /// </summary>
    public void CheckHighScore() {
        if (!FB.IsLoggedIn)
            return;
        var Dict = new Dictionary<string, string>();
        Debug.Log("checking high score");
        FB.API("/me/scores", HttpMethod.GET, PostHighScore, Dict);
    }


    /// <summary>
    /// Posts the local score only when it beats the score in the reply. Example: stored 120 against
    /// a reply score of 90 posts 120, while a reply score of 150 posts nothing.
    /// </summary>
    public void PostHighScore(IGraphResult result) {
        int high_score = 0;
        // GetInt yields 0 when the key has never been saved.
        int new_score = PlayerPrefs.GetInt("LastGameScoreChallenge");
        foreach (var o in result.ResultDictionary.Keys) {
            Debug.Log(o + " : " + result.ResultDictionary[o]);
        }


        // A reply with no "data" key, from a failed query, posts nothing.
        if (!result.ResultDictionary.ContainsKey("data"))
            return;

        List<object> scoresList = result.ResultDictionary["data"] as List<object>;
        // Only the first entry is read, as the player's own score; an empty list counts as 0, so
        // any positive local score is posted.
        if (scoresList.Count > 0) {
            var dict = scoresList[0] as Dictionary<string, object>;
            Debug.Log("checking high score 1: " + dict["score"]);
            high_score = Convert.ToInt32(dict["score"]);
            var user = dict["user"] as Dictionary<string, object>;
            string username = user["name"] as string;
            string userid = user["id"] as string;
            
            Debug.Log("checking high score : " + high_score);
        }
        else {
            high_score = 0;
        }    
        
        // The comparison is strict, so an equal score is not posted again.
        if (new_score > high_score) {
            var Dict = new Dictionary<string, string>();
            Dict["score"] = new_score.ToString();
            FB.API("/me/scores", HttpMethod.POST, ProcessScorePost, Dict);
        }
        
    }

    /// <summary>
    /// Logs the result of the score post. The error branch is taken when a non-null Cancelled or
    /// error entry is present.
    /// </summary>
    void ProcessScorePost(IGraphResult result) {
        foreach (var o in result.ResultDictionary.Keys) {
            Debug.Log(o + " : " + result.ResultDictionary[o]);
        }
        if (result.ResultDictionary.ContainsKey("Cancelled") && result.ResultDictionary["Cancelled"] != null || result.ResultDictionary.ContainsKey("error") && result.ResultDictionary["error"] != null) {
            // A cancelled post may carry no "error" entry.
            object error = result.ResultDictionary.ContainsKey("error") ? result.ResultDictionary["error"] : null;
            Debug.Log("ScorePost error: " + error);
            // A null or non-dictionary error falls back to an empty dictionary, so the loop below
            // logs nothing for it.
            var dict = error as Dictionary<string, object> ?? new Dictionary<string, object>();
            foreach (var o in dict.Keys) {
                Debug.Log(o + " : " + dict[o]);
            }
        }
        else if (result != null)
            Debug.Log("success : " + result.ResultDictionary["success"]);
        else
            Debug.Log("ScorePost succeed");
    }



    /// <summary>
    /// Requests the score and user fields of the app's scores, with no login check; the reply goes
    /// to ProcessHighScores.
    /// </summary>
    public void CheckAllHighScores() {
        var Dict = new Dictionary<string, string>();
        Debug.Log("checking all high scores");
        FB.API("/app/scores?fields=score,user.limit(30)", HttpMethod.GET, ProcessHighScores, null);
    }



    /// <summary>
    /// A reply without a data key returns early and leaves the current list on screen.
    /// </summary>
    void ProcessHighScores(IResult result) {
        var dict = result.ResultDictionary;

        if (!dict.ContainsKey("data"))
            return;
        
        List<object> scoresList = (List<object>)(dict["data"]);

        // The children are gathered first and destroyed afterwards, so the transform is not
        // changed while it is being enumerated.
        var children = new List<GameObject>();
        foreach (Transform child in ScrollScoreList.transform) children.Add(child.gameObject);
        children.ForEach(child => Destroy(child));


        ScrollScoreListRect = ScrollScoreList.GetComponent<RectTransform>();
        // Each entry gets 100 units of height at a fixed width of 500; for example, 12 scores give
        // 500 by 1200.
        ScrollScoreListRect.sizeDelta = new Vector2(500, scoresList.Count * 100);

        foreach (object s in scoresList) {
            var score_entry = (Dictionary<string, object>)(s);
            var user = (Dictionary<string, object>)score_entry["user"];
            Debug.Log(user["name"].ToString() + " , " + score_entry["score"].ToString());
            GameObject FEntry = Instantiate(ScoreEntryPanel);
            // Passing false keeps the prefab's local layout under the list instead of its world
            // position.
            FEntry.transform.SetParent(ScrollScoreList.transform, false);
            // The panel prefab needs children named exactly FriendName, FriendScore and
            // FriendAvatar that carry Text, Text and Image components.
            var FUserNameObj = FEntry.transform.Find("FriendName");
            var FUserScoreObj = FEntry.transform.Find("FriendScore");
            var FUserAvatarObj = FEntry.transform.Find("FriendAvatar");
            var FUserName = FUserNameObj.GetComponent<Text>();
            var FUserScore = FUserScoreObj.GetComponent<Text>();
            var FUserAvatar = FUserAvatarObj.GetComponent<Image>();
            FUserName.text = user["name"].ToString();
            FUserScore.text = score_entry["score"].ToString();
            // FUserAvatar is declared inside the loop, so each asynchronous picture callback sets
            // the image of its own panel.
            FB.API(user["id"].ToString() + "/picture?width=120&height=120", HttpMethod.GET,
                        (IGraphResult picResult) => {
                            if (picResult.Error != null) {
                                Debug.Log(picResult.RawResult);
                            }
                            else {
                                // The sprite covers the 120 by 120 area that was requested, with
                                // its pivot at the bottom-left corner.
                                FUserAvatar.sprite = Sprite.Create(picResult.Texture, new Rect(0, 0, 120, 120), new Vector2(0, 0));
                            }
                        });
        }
    }


    /// <summary>
    /// LastGameMode 1 selects challenge wording and 2 selects level wording; any other value keeps
    /// the default text. The high-score wording applies when the stored best is at most the last
    /// score, e.g. best 50 and last 50.
    /// </summary>
    public void Share() {
        string messageText = "I just played Kubit. Come play with me.";

        if (PlayerPrefs.GetInt("LastGameMode") == 1) {
            if (PlayerPrefs.GetInt("HighScoreChallenge") <= PlayerPrefs.GetInt("LastGameScoreChallenge")) {
                messageText = "I just got a new high score of " + PlayerPrefs.GetInt("LastGameScoreChallenge") + " while playing Challenge Mode in Kubit. Can you beat my score?";
            }
            else {
                messageText = "I just scored " + PlayerPrefs.GetInt("LastGameScoreChallenge") + " while playing Challenge Mode in Kubit. Beat that!!!";
            }
        }
        else if (PlayerPrefs.GetInt("LastGameMode") == 2) {
            if (PlayerPrefs.GetInt("HighScoreLevels") <= PlayerPrefs.GetInt("LastGameScoreLevels")) {
                messageText = "I just got a new high score of " + PlayerPrefs.GetInt("LastGameScoreLevels") + " while playing Level Mode in Kubit. Can you beat my score?";
            }
            else {
                messageText = "I just scored " + PlayerPrefs.GetInt("LastGameScoreLevels") + " and got to level " + PlayerPrefs.GetInt("LastGameLevelLevels") + "  while playing Level Mode in Kubit. Beat that!!!";
            }

        }
        Uri link = new Uri("https://www.sample-site.example");
        // No picture is passed; the outcome goes to ProcessShare.
        FB.ShareLink(link, "Kubit", messageText, null, ProcessShare);

    }

    /// <summary>
    /// A cancel or an error is logged as a failure; otherwise the post id is logged if present, or
    /// else a generic success line.
    /// </summary>
    void ProcessShare(IShareResult result) {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error)) {
            Debug.Log("ShareLink error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId)) {
            Debug.Log(result.PostId);
        }
        else {
            Debug.Log("Share succeed");
        }
    }

    /// <summary>
    /// Parent of the leaderboard entries; all of its children are destroyed on each refresh.
    /// </summary>
    public GameObject ScrollScoreList;
    /// <summary>
    /// Prefab that is cloned once per score entry.
    /// </summary>
    public GameObject ScoreEntryPanel;

    /// <summary>
    /// Reassigned from ScrollScoreList on every refresh, so any value set in the Inspector is
    /// replaced.
    /// </summary>
    public RectTransform ScrollScoreListRect;

}
