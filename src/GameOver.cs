using UnityEngine;

public class GameOver : MonoBehaviour
{
	// class vars
	private GameManager gameManager;
	private GUIText _score;
	private GUIText _highscore;

	// methods
	void Awake()
	{
		// stop animation
		GetComponent<Animation>().Stop();
		
		// init gui text
		_score = transform.Find("value_score").GetComponent<GUIText>();
		_highscore = transform.Find("value_highscore").GetComponent<GUIText>();
		
		// init gameManager
		gameManager = GameObject.Find ("Managers").GetComponent<GameManager>();
		// Registers this panel with the manager so the level controller can call Show when the
		// player falls and no revival is taken.
		gameManager.gameOver = this;
	}
	
	public void Show()
	{
		// set score
		_score.text = gameManager.currentScore.ToString();
		// The best score comes from a static field, so it is shared across scene reloads rather
		// than read from the manager instance.
		_highscore.text = GameManager.gameHighScore.ToString();
		
		// start animation
		GetComponent<Animation>().Play();
		
		// activate gameObjects;
		gameObject.SetActiveRecursively(true);
	}
}
