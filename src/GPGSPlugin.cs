/*
 * Registers itself with the GameManager on the "Managers" object in Awake, then in Start sets up
 * Google Play Games as the active Social platform and tries to sign in. Achievement and score
 * calls go through only when the local user is authenticated and otherwise do nothing, while the
 * show calls retry sign-in instead. The user is signed out when the component is destroyed.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPGSPlugin : MonoBehaviour {
	private GameManager gameManager;
	
	private void Awake()  {
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		
		gameManager.plugin_GPGS = this;
	}
	
	// Use this for initialization
	void Start () {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
          .Build();

		PlayGamesPlatform.InitializeInstance(config);
        // Activate makes PlayGamesPlatform the Social.Active implementation, which the Social
        // calls below and the cast in signOut depend on.
        PlayGamesPlatform.Activate();

		signIn ();
    }

    void OnDestroy() {
        signOut ();
    }

    public void signIn()
    {
        // authenticate user:
        Social.localUser.Authenticate((bool success) => { 
            // The callback checks the authenticated state, not the success flag, so a failed
            // sign-in just logs nothing.
            if(Social.localUser.authenticated) {
                Debug.Log("GPGS::Usuario Autenticado");
            }});
    }

    void signOut()
    {
		((PlayGamesPlatform) Social.Active).SignOut ();
    }

	public void unlockAchievement(string achievementId)
    {
		if(Social.localUser.authenticated) {
			// Reporting 100 percent progress unlocks the achievement; the result is ignored.
			Social.ReportProgress (achievementId, 100.0f, (bool success) => {});
        }
    }

    public void incrementAchievement(string achievementId, int step)
    {
        if(Social.localUser.authenticated) {
			PlayGamesPlatform.Instance.IncrementAchievement(achievementId, step, (bool success) => {});
        }
    }

	public void showAchievements() {
		if(Social.localUser.authenticated) {
			Social.ShowAchievementsUI();
		} else {
			signIn ();
		}
	}

	public void submitScore(string leaderboardId, long score)
	{
		if(Social.localUser.authenticated) {
			Social.ReportScore(score, leaderboardId, (bool success) => {});
		}
	}
    
    public void showLeaderboard(string leaderboardId = "")
    {
		if(Social.localUser.authenticated) {
            // The default empty id opens the list of all leaderboards; any other id opens that one
            // board.
            if (leaderboardId != string.Empty)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
            }else{
                Social.ShowLeaderboardUI();
            }
        } else {
            signIn ();
        }
    }
}
