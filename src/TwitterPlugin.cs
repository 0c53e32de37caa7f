/*
 * Registers itself with GameManager on waking and passes login calls to Twitter; ComposeHighScore
 * posts a line with GameManager's high score and app name.
 */
using UnityEngine;
using Services;

public class TwitterPlugin : MonoBehaviour {

	private GameManager gameManager;
	
	void Awake()
	{
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		gameManager.plugin_Twitter = this;
	}
	
	public bool isAuthenticated()
	{
		return Twitter.loggedIn;
	}
	
	public void Login()
	{
		Twitter.Login();
	}
	
	public void ComposeHighScore()
	{
		Twitter.Compose("I scored " + GameManager.gameHighScore + " points in " + GameManager.APP_NAME + "!");
	}
}
