/*
 * Runs a five-level selection window that registers itself with GameManager, starts deactivated,
 * and is opened by Show, which hides the home screen. While it is visible and the message box is
 * not, Update turns touch, mouse, keyboard and TV input into openlevel or Hide coroutines. Those
 * two coroutines share the _buttonPressed flag, so only the first action per opening runs, and
 * OnEnable clears the flag on each reopening. On TV the close button is hidden and the vertical
 * axis moves a highlighted _selection between 1 and 5.
 */
using UnityEngine;
using System.Collections;

public class LevelSelect : MonoBehaviour
{
	private GameManager gameManager;
	
	/// <summary>
	/// 1-based index of the highlighted level; the axis handling keeps it within 1..5, and
	/// AppleTV_click opens it.
	/// </summary>
	public int _selection = 1;
	/// <summary>
	/// Set by the first Hide or openlevel call and cleared only in OnEnable, so later clicks in the
	/// same opening are ignored even when one frame starts several coroutines.
	/// </summary>
	private bool _buttonPressed;
	public bool _visible = false;
	/// <summary>
	/// Seconds left before the vertical axis may move the highlight again; each step sets it to
	/// 0.3.
	/// </summary>
	private float _selectionDelay = 0;
	
	private GUITexture button_close;
	private GUITexture button_level_1;
	private GUITexture button_level_2;
	private GUITexture button_level_3;
	private GUITexture button_level_4;
	private GUITexture button_level_5;
	
	// *************************************
	// AWAKE
	// *************************************
	void Awake()
	{
		// Needs a scene object named "Managers" carrying a GameManager; registering here lets
		// other code reach this window to call Show.
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		gameManager.levelSelect = this;
		
		button_level_1 = transform.Find("level_1").GetComponent<GUITexture>();
		button_level_2 = transform.Find("level_2").GetComponent<GUITexture>();
		button_level_3 = transform.Find("level_3").GetComponent<GUITexture>();
		button_level_4 = transform.Find("level_4").GetComponent<GUITexture>();
		button_level_5 = transform.Find("level_5").GetComponent<GUITexture>();
		button_close = transform.Find("button_close").GetComponent<GUITexture>();
		
		// Deactivating here keeps the window hidden until Show reactivates it.
		gameObject.SetActiveRecursively(false);
	}
	
	// *************************************
	// ENABLE
	// *************************************
	void OnEnable()
	{
		// Runs on every reactivation by Show, so each opening accepts exactly one new action.
		_visible = true;
		_buttonPressed = false;
		
		// The highlight is redrawn from _selection, which keeps its value between openings.
		if(GameManager.isTV) {
			button_close.gameObject.SetActive(false);
			checkSelection();
		}
	}
	
	// *************************************
	// DISABLE
	// *************************************
	void OnDisable()
	{
		_visible = false;
	}
	
	// *************************************
	// UPDATE
	// *************************************
	void Update () 
	{
		// Dividing by timeScale counts real seconds, e.g. at timeScale 0.5 a frame's deltaTime is
		// halved and the division restores it.
		if(_selectionDelay > 0)
			_selectionDelay -= Time.deltaTime / Time.timeScale;
		
		// Input is ignored while the message box is open, so a click on the box cannot also pick a
		// level.
		if(_visible && !gameManager.msgBox._visible)
		{
			// TOUCH PLATFORM
			if(Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began)
			{
				// These are separate ifs rather than else-ifs; if several hit, the _buttonPressed
				// guard lets only the first coroutine act.
				if( button_level_1.enabled && button_level_1.HitTest(Input.touches[0].position) )
					StartCoroutine( openlevel(1) );
				if( button_level_2.enabled && button_level_2.HitTest(Input.touches[0].position) )
					StartCoroutine( openlevel(2) );
				if( button_level_3.enabled && button_level_3.HitTest(Input.touches[0].position) )
					StartCoroutine( openlevel(3) );
				if( button_level_4.enabled && button_level_4.HitTest(Input.touches[0].position) )
					StartCoroutine( openlevel(4) );
				if( button_level_5.enabled && button_level_5.HitTest(Input.touches[0].position) )
					StartCoroutine( openlevel(5) );
				
				if( button_close.enabled && button_close.HitTest(Input.touches[0].position) )
					StartCoroutine( Hide() );
			}
				
			//
			// GENERAL
			//
			// keyboard calls
			if(Input.GetKey(KeyCode.Escape))
				StartCoroutine( Hide() );
			
			// mouse call
			if(Input.GetMouseButtonDown(0))
			{
				if( button_level_1.enabled && button_level_1.HitTest(Input.mousePosition) )
					StartCoroutine( openlevel(1) );
				if( button_level_2.enabled && button_level_2.HitTest(Input.mousePosition) )
					StartCoroutine( openlevel(2) );
				if( button_level_3.enabled && button_level_3.HitTest(Input.mousePosition) )
					StartCoroutine( openlevel(3) );
				if( button_level_4.enabled && button_level_4.HitTest(Input.mousePosition) )
					StartCoroutine( openlevel(4) );
				if( button_level_5.enabled && button_level_5.HitTest(Input.mousePosition) )
					StartCoroutine( openlevel(5) );
				
				if( button_close.enabled && button_close.HitTest(Input.mousePosition) )
					StartCoroutine( Hide() );
			}
			
			// Holding the stick steps once per 0.3 s: holding down from level 1 reaches 5 after
			// steps at 0, 0.3, 0.6 and 0.9 s.
			if(_selectionDelay <= 0)
			{
				if(Input.GetAxis ("Vertical") < 0)
				{
					if(_selection < 5)
					{
						_selection++;
						checkSelection();
					}
					
					// The delay is restarted even at the end of the list, so pushing past 5 still
					// uses up the wait.
					_selectionDelay = 0.3f;
				}
				
				if(Input.GetAxis ("Vertical") > 0)
				{
					if(_selection > 1)
					{
						_selection--;
						checkSelection();
					}
					
					_selectionDelay = 0.3f;
				}
			}
			
			if(Input.GetButtonDown("AppleTV_click"))
			{
				StartCoroutine( openlevel(_selection) );
			}
			
			if(Input.GetButton("AppleTV_menu"))
				StartCoroutine( Hide() );
		}
	}
	
	
	// *************************************
	// FUNCTIONS
	// *************************************
	/// <summary>
	/// Show window
	/// </summary>
	public void Show()
	{
		// Home is hidden first, then reactivation triggers OnEnable before the show animation
		// plays.
		gameManager.home.Hide();
		gameObject.SetActiveRecursively(true);
		GetComponent<Animation>().Play("window_show1");
	}
	
	/// <summary>
	/// Hide window
	/// </summary>
	public IEnumerator Hide()
	{
		// Plays the click sound and close-button animation, waits 0.5 s, plays the window hide
		// animation, waits 1 s, then shows home and deactivates, which makes OnDisable clear
		// _visible.
		if(_buttonPressed == false)
		{
			_buttonPressed = true;
			
			gameManager.effectManager.playAudio(0);
			
			button_close.GetComponent<Animation>().Play();
			yield return new WaitForSeconds(0.5f);
			GetComponent<Animation>().Play("window_hide1");
			
			yield return new WaitForSeconds(1);
			gameManager.home.Show();
			gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Every item is reset to the plain animation and then the one matching _selection is
	/// highlighted; a value outside 1..5 leaves none highlighted.
	/// </summary>
	private void checkSelection()
	{
		button_level_1.GetComponent<Animation>().Play("listItem_levels_none");
		button_level_2.GetComponent<Animation>().Play("listItem_levels_none");
		button_level_3.GetComponent<Animation>().Play("listItem_levels_none");
		button_level_4.GetComponent<Animation>().Play("listItem_levels_none");
		button_level_5.GetComponent<Animation>().Play("listItem_levels_none");
		
		if(_selection == 1) button_level_1.GetComponent<Animation>().Play("listItem_levels_select");
		if(_selection == 2) button_level_2.GetComponent<Animation>().Play("listItem_levels_select");
		if(_selection == 3) button_level_3.GetComponent<Animation>().Play("listItem_levels_select");
		if(_selection == 4) button_level_4.GetComponent<Animation>().Play("listItem_levels_select");
		if(_selection == 5) button_level_5.GetComponent<Animation>().Play("listItem_levels_select");
	}
	
	/// <summary>
	/// After the click animation and a 0.5 s wait, the fade-out is awaited, currentLevel is stored,
	/// and the scene named by the number is loaded, e.g. level 3 loads scene "3".
	/// </summary>
	private IEnumerator openlevel(int level)
	{
		if(_buttonPressed == false)
		{
			_buttonPressed = true;
			
			gameManager.effectManager.playAudio(0);
			
			switch(level)
			{
			case 1:
				button_level_1.GetComponent<Animation>().Play("listItem_levels_click");
				break;
			case 2:
				button_level_2.GetComponent<Animation>().Play("listItem_levels_click");
				break;
			case 3:
				button_level_3.GetComponent<Animation>().Play("listItem_levels_click");
				break;
			case 4:
				button_level_4.GetComponent<Animation>().Play("listItem_levels_click");
				break;
			case 5:
				button_level_5.GetComponent<Animation>().Play("listItem_levels_click");
				break;
			}
			
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(gameManager.effectManager.fadeOut());
			gameManager.currentLevel = level;
			Application.LoadLevel(level.ToString());
		}
	}
}
