/*
 * Runs the in-level HUD and the end-of-run flow. Awake caches the HUD children, registers this
 * object on GameManager as levelManager and calls STARTING. Start shows the tutorial on the first
 * play and fades in before enabling control. Update mirrors GameManager's score, jump, lives and
 * multiplier on screen every frame and handles the home button. RESTART handles a failed run: it
 * revives with a life, offers a rewarded video, or falls through to Reset. Reset shows game over,
 * can save and submit a high score, can offer a tweet, rate box or interstitial, and then reloads
 * the level.
 */
using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour
{
	// class vars
	private GameManager gameManager;
	private Transform _phraseExtra;
	private Transform _phraseJump;
	private Transform _Lives;
	private Transform _Jump;
	private GUIText _score;
	private GUIText _tutorial;
	private GUIText _xtime;
	private GUIText _jump_value;
	private GUIText _lives_value;
	private GUITexture _buttonHome;
	private GUITexture _buttonTest;
	
	// methods
	void Awake()
	{
		// phraseExtraPoint
		_phraseExtra = transform.Find("phraseExtra");
		_phraseJump = transform.Find("phraseJump");
		
		// init GUIText
		_Jump = transform.Find("Jump");
		_Lives = transform.Find("Lives");
		
		_jump_value = transform.Find("Jump/value").GetComponent<GUIText>();
		_lives_value = transform.Find("Lives/value").GetComponent<GUIText>();
		
		_score = transform.Find("score").GetComponent<GUIText>();
		_xtime = transform.Find("xtime").GetComponent<GUIText>();
		
		_tutorial = transform.Find("phraseTutorial").GetComponent<GUIText>();
		
		// buttons
		_buttonHome = transform.Find("buttonHome").GetComponent<GUITexture>();
		
		// buttonTest is looked up only when DEBUG is set; otherwise _buttonTest stays null.
		if(GameManager.DEBUG)
		{
			_buttonTest = transform.Find("buttonTest").GetComponent<GUITexture>();
		}
		
		// init gameManager
		gameManager = GameObject.Find ("Managers").GetComponent<GameManager>();
		gameManager.levelManager = this;
		gameManager.STARTING();
		
		_xtime.text = string.Empty;
		_score.text = "0";
	}
	
	// level destroyed
	void OnDestroy()
	{
		// reset vars
		gameManager.item_jump = 0;
		// Together with item_jump, these counters go back to their starting values whenever the
		// level object is destroyed, including on the reload at the end of Reset.
		gameManager.block_sequence = 1;
		gameManager.blocks_count = 0;
	}
	
	void Start()
	{
		Debug.Log("GAMEPLAY_COUNT: " + gameManager.GAMEPLAY_COUNT);
		Debug.Log("GAMEPLAY_COUNT_ADS: " + gameManager.GAMEPLAY_COUNT_ADS);
		
		// show tutorial phrase once
		if(gameManager.GAMEPLAY_COUNT == 0)
		{
			// GAMEPLAY_COUNT is only incremented at the end of Reset, so the tutorial shows until
			// the first run has ended.
			_tutorial.gameObject.SetActive(true);
		}
		
		// check screen
		if(Screen.width > Screen.height)
		{
			// hide home button
			_buttonHome.gameObject.SetActive(false);
		}
		
		// run starting effect
		StartCoroutine(_Starting());
	}
	
	private IEnumerator _Starting()
	{
		yield return StartCoroutine(gameManager.effectManager.fadeIn());
		// Player control is enabled only once the fade-in coroutine has finished.
		gameManager.ENABLE_CONTROL = true;
	}
	
	// Update vars on screen
	void Update()
	{
		// update current score
		_score.text = gameManager.currentScore.ToString();
		
		// update jump score
		if(gameManager.item_jump > 0 && _score.enabled)
		{
			// The jump and lives panels hide once _score is disabled, which Reset does at game
			// over.
			_Jump.gameObject.SetActive(true);
		}
		else
		{
			_Jump.gameObject.SetActive(false);
		}
		// The int cast drops any fractional part before the value is displayed.
		_jump_value.text = ((int)gameManager.item_jump).ToString();
		
		// update lives score
		if(gameManager.item_lives > 0 && _score.enabled)
		{
			_Lives.gameObject.SetActive(true);
		}
		else
		{
			_Lives.gameObject.SetActive(false);
		}
		_lives_value.text = gameManager.item_lives.ToString();
		
		
		// update xtime
		if(gameManager.item_xtime > 1)
		{
			// The label starts empty from Awake and is written only while the multiplier is above
			// 1, so a multiplier of 3 shows "x3".
			_xtime.text = "x" + gameManager.item_xtime;
		}
		
		// button control
		if(Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began && _buttonHome != null && _buttonHome.HitTest(Input.touches[0].position))
		{
			home ();
		}
		if (Input.GetMouseButtonDown(0) && _buttonHome != null && _buttonHome.HitTest(Input.mousePosition))
		{
			home ();
		}
   	}
	
	// home button pressed
	private void home()
	{
		// _home freezes the player, plays the button sound and animation, and loads _HOME only
		// after the fade-out finishes.
		StartCoroutine(_home());
	}
	
	// finish level, go to Home
	private IEnumerator _home()
	{
		// freeze player
		gameManager.PLAYER.GetComponent<PlayerController>().Freeze();
		
		// audio
		gameManager.effectManager.playAudio(0);
		
		// animation button home
		_buttonHome.GetComponent<Animation>().Play();
		
		yield return StartCoroutine(gameManager.effectManager.fadeOut());
		
		// load level
		Application.LoadLevel("_HOME");
	}
	
	// show phrase that points was increased
	public void phraseExtraPoint(int points)
	{
		// add score points
		gameManager.currentScore += (points * gameManager.item_xtime);
		
		// show phrase
		_phraseExtra.GetComponent<Animation>().Play();
		// The score added just above is points times item_xtime, so 5 points at x3 add 15.
		gameManager.effectManager.playAudio(7);
	}
	
	// show phrase jump
	public void phraseJump()
	{
		// check if jump points is disable
		if(gameManager.item_jump <= 0)
		{
			// show phrase
			_phraseJump.GetComponent<Animation>().Play();
			// The jump phrase plays only when no jump items remain.
			gameManager.effectManager.playAudio(7);
		}
	}
	
	// play background audio
	private void playAudio(bool play)
	{
		if(play)
		{
			// The background audio source is found by its absolute path under MainCamera on every
			// call.
			GameObject.Find("/MainCamera/_audio_bg").GetComponent<AudioSource>().Play();
		}
		else
		{
			GameObject.Find("/MainCamera/_audio_bg").GetComponent<AudioSource>().Stop();
		}
	}
	
	// fall on hole
	private IEnumerator Reset()
	{
		// hide GUIText
		_score.enabled = false;
		// Disabling _score also hides the jump and lives panels on the next Update.
		_xtime.enabled = false;
		
		// A new high score is saved, shown and submitted. After 2 s, if Twitter is authenticated
		// and the score is above 9, a tweet is offered after another 1 s, and then the code waits
		// 3 s.
		if(gameManager.currentScore > GameManager.gameHighScore)
		{
			GameManager.gameHighScore = gameManager.currentScore;
			gameManager.SaveGame();
			gameManager.gameOver.Show();
			gameManager.effectManager.playAudio(7);
			
			// submit high score
			gameManager.plugin_GPGS.submitScore("YOUR_LEADERBOARD_ID", GameManager.gameHighScore);
			
			yield return new WaitForSeconds(2);
			
			// show twitter
			if(gameManager.plugin_Twitter.isAuthenticated() && GameManager.gameHighScore > 9)
			{
				yield return new WaitForSeconds(1);
				yield return StartCoroutine(gameManager.msgBox.Confirm(GameManager.languageStrings[69], GameManager.languageStrings[77], GameManager.languageStrings[2], GameManager.languageStrings[3]));
				// The option is read only after the Confirm coroutine has completed; option 1
				// leads to composing the high-score tweet.
				if(gameManager.msgBox.getOption() == 1)
				{
					gameManager.plugin_Twitter.ComposeHighScore();
				}
			}
			
			yield return new WaitForSeconds(3);
		}
		else
		{
			gameManager.gameOver.Show();
			
			// Without a new high score the code waits 5 s, the same as the 2 s plus 3 s of the
			// high-score path when no tweet prompt is shown.
			yield return new WaitForSeconds(5);
		}
		
		// show rateBox
		if(gameManager.GAMEPLAY_COUNT == 30 || gameManager.GAMEPLAY_COUNT == 60 || gameManager.GAMEPLAY_COUNT == 90 || gameManager.GAMEPLAY_COUNT == 120)
		{
			// The rate box appears only when GAMEPLAY_COUNT is 30, 60, 90 or 120.
			yield return StartCoroutine(gameManager.rateBox.Show());
			yield return new WaitForSeconds(0.5f);
		}
		
		yield return StartCoroutine(gameManager.effectManager.fadeOut());
		
		// check ads_Available: Interstitial
		if(gameManager.ADS_AVAILABLE == 1)
		{
			// Interstitials show when GAMEPLAY_COUNT_ADS is 3, 6, 9 or 12, with the background
			// audio stopped first.
			if(gameManager.GAMEPLAY_COUNT_ADS == 3 || gameManager.GAMEPLAY_COUNT_ADS == 6 ||
				gameManager.GAMEPLAY_COUNT_ADS == 9 || gameManager.GAMEPLAY_COUNT_ADS == 12)
			{
				playAudio (false);
				gameManager.showInterstitial();
				yield return new WaitForSeconds(1);
			}
			
			// reset game_count ads
			if(gameManager.GAMEPLAY_COUNT_ADS >= 12)
			{
				// The counter wraps at 12 and the increment below makes it 1. For example, at 12
				// an ad shows, the counter resets to 0 and then becomes 1, so the cycle runs 1 to
				// 12.
				gameManager.GAMEPLAY_COUNT_ADS = 0;
			}
			// increment game_count
			gameManager.GAMEPLAY_COUNT_ADS++;
		}
		
		// increment game_count
		gameManager.GAMEPLAY_COUNT++;
		
		// load level
		Application.LoadLevel(gameManager.currentLevel.ToString());
	}
	
	// Respawn
	private IEnumerator Revival()
	{
		// Fades to white, restores the player with Reborn, waits 0.5 s, restarts the background
		// music and fades back in from white.
		yield return StartCoroutine(gameManager.effectManager.fadeOut_White());
		
		gameManager.PLAYER.GetComponent<PlayerController>().Reborn();
		
		yield return new WaitForSeconds(0.5f);
		
		playAudio(true);
		
		yield return StartCoroutine(gameManager.effectManager.fadeIn_White());
	}
	
	// Show Rewarded video
	private IEnumerator showRewardedVideo()
	{
		// If the player accepts, the video counts toward GAMEPLAY_COUNT_ADS and VideoCompleted is
		// checked 1 s after the request. Only a value of 1 revives the player; any other value, or
		// a refusal, ends the run through Reset.
		yield return StartCoroutine(gameManager.msgBox.Confirm(GameManager.languageStrings[100], GameManager.languageStrings[101], GameManager.languageStrings[2], GameManager.languageStrings[3]));
		if(gameManager.msgBox.getOption() == 1)
		{
			playAudio(false);
			
			gameManager.GAMEPLAY_COUNT_ADS ++;
			
			gameManager.plugin_Chartboost.showRewardedVideo();
			yield return new WaitForSeconds(1);
			
			if(gameManager.plugin_Chartboost.VideoCompleted == 1)
			{
				// VideoCompleted is cleared so that a later offer cannot reuse this completion.
				gameManager.plugin_Chartboost.VideoCompleted = 0;
				StartCoroutine(Revival());
			}
			else
			{
				StartCoroutine(Reset());
			}
		}
		else 
		{
			StartCoroutine(Reset());
		}
	}
	
	// RESTART LEVEL WITH REAL PARAMETERS
	public void RESTART()
	{
		// check last grip
		if(gameManager.currentScore > 0)
		{
			// If no grip is stored and the player has scored, the current block's grip is found by
			// name: first directly under the root object named after blocks_count, then under its
			// platform child.
			if(gameManager.lastGripPosition == null)
			{
				gameManager.lastGripPosition = GameObject.Find ("/"+gameManager.blocks_count+"/_collision_grip");
			}
			if(gameManager.lastGripPosition == null)
			{
				gameManager.lastGripPosition = GameObject.Find ("/"+gameManager.blocks_count+"/platform/_collision_grip");
			}
		}
		
		// check item lives available and grip position is valid
		if(gameManager.item_lives > 0 && gameManager.lastGripPosition)
		{
			// A life is spent only when the grip lies at x above 1; the return skips both the ad
			// path and Reset.
			if(gameManager.lastGripPosition.transform.position.x > 1)
			{
				gameManager.item_lives --;
				StartCoroutine( Revival());
				return;
			}
		}
		
		// check multiple rewarded ads
		if(gameManager.ADS_AVAILABLE == 1)
		{
			// 6 game_count
			// 12 game_count
			// 10 step
			// 20% chance
			// 25 step
			// 30% chance
			// 50 step
			// 50% chance
			if(	gameManager.GAMEPLAY_COUNT_ADS == 6 ||
				gameManager.GAMEPLAY_COUNT_ADS == 12 ||
				(gameManager.currentScore > 10 && Random.Range(0, 5) == 1) ||
				(gameManager.currentScore > 25 && Random.Range(0, 3) == 1) ||
				(gameManager.currentScore > 50 && Random.Range(0, 2) == 1) ||
				gameManager.currentScore > 100)
			{
				// has rewarded video
				if(gameManager.plugin_Chartboost.hasRewardedVideo() )
				{
					// check grip position
					if(gameManager.lastGripPosition != null && gameManager.lastGripPosition.transform.position.x > 1)
					{
						// A video is offered when GAMEPLAY_COUNT_ADS is 6 or 12, or by chance as
						// the score rises: 1 in 5 above 10, 1 in 3 above 25, 1 in 2 above 50, and
						// always above 100. It also needs a loaded video and a grip at x above 1.
						StartCoroutine(showRewardedVideo());
						return;
					}
				}
			}
			
		}
		
		// reset from intro
		StartCoroutine(Reset());
	}
}
