/*
 * Runs the home screen's play and settings buttons. While the home is shown and no message box is
 * open, Update tests a touch that has just begun and a left-button press against each button, and
 * a hit starts option. option lets one press through, plays the click sound and the button's
 * animation, waits half a second, then shows the level select or the settings. Show and Hide
 * switch every child on or off and set _visible to match. Start shows the home, fades in, checks
 * the banner and shows the purchase panel.
 */
using UnityEngine;
using System.Collections;

public class Home : MonoBehaviour {

	private GameManager gameManager;
	
	private bool _buttonPressed;
	public bool _visible;
	
	private GUITexture button_play;
	private GUITexture button_settings;
	
	void Awake()
	{
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		gameManager.home = this;
		
		button_play = transform.Find("button_play").GetComponent<GUITexture>();
		button_settings = transform.Find("button_settings").GetComponent<GUITexture>();
	}
	
	void Start()
	{
		Show();
		
		StartCoroutine(gameManager.effectManager.fadeIn());
		StartCoroutine(gameManager.adBox.checkBanner());
		gameManager.iAPpanel.Show();
	}
	
	void Update()
	{
		if (_visible && !gameManager.msgBox._visible)
		{
			if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began)
			{
				if (button_play.HitTest(Input.touches[0].position)) StartCoroutine(option(1));
				if (button_settings.HitTest(Input.touches[0].position)) StartCoroutine(option(2));
			}
			
			if (Input.GetMouseButtonDown(0))
			{
				if (button_play.HitTest(Input.mousePosition)) StartCoroutine(option(1));
				if (button_settings.HitTest(Input.mousePosition)) StartCoroutine(option(2));
			}
		}
	}
	
	/// <summary>
	/// 1 opens the level select, 2 the settings; each hides the home buttons until it closes.
	/// </summary>
	IEnumerator option(int item)
	{
		// Cleared only by Show, so later presses do nothing until the home is shown again.
		if (!_buttonPressed)
		{
			_buttonPressed = true;
			
			gameManager.effectManager.playAudio(0);
			
			if (item == 1)
			{
				button_play.GetComponent<Animation>().Play("button_click");
				yield return new WaitForSeconds(0.5f);
				gameManager.levelSelect.Show();
			}
			else if (item == 2)
			{
				button_settings.GetComponent<Animation>().Play("button_click");
				yield return new WaitForSeconds(0.5f);
				gameManager.settings.Show();
			}
		}
	}
	
	public void Show()
	{
		foreach (Transform _t in transform) { _t.gameObject.SetActive(true); }
		_visible = true;
		_buttonPressed = false;
	}
	
	public void Hide()
	{
		foreach (Transform _t in transform) { _t.gameObject.SetActive(false); }
		_visible = false;
	}
}
