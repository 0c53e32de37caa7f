/*
 * Shows a rate prompt window. Awake registers it on GameManager and starts it hidden. Show, a
 * coroutine, polls touch, mouse and keys each frame until the player declines or rates, and it
 * also lets the player toggle a "show again" checkbox. Hide animates the window out, deactivates
 * its children, clears _visible and saves show_RATEBOX to PlayerPrefs. Rate turns the prompt off,
 * saves that choice, then opens the app's store page.
 */
using UnityEngine;
using System.Collections;

public class RateBox : MonoBehaviour {
	private GameManager gameManager;
	private GameObject button_0;
	private GameObject button_1;
	private GameObject show_checkbox;
	private GameObject show_text;
	
	/// <summary>
	/// PlayerController's checkRestart reads this and holds off a level restart while the window is
	/// open.
	/// </summary>
	public bool _visible;
	
	void Awake(){
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		gameManager.rateBox = this;
		
		button_0 = transform.Find("button_0").gameObject;
		button_1 = transform.Find("button_1").gameObject;
		show_checkbox = transform.Find("show_checkbox").gameObject;
		show_text = transform.Find("show_text").gameObject;

		// Starting hidden deactivates the children and stores the current preference; _visible
		// ends false after the 0.5 second hide.
		StartCoroutine( Hide() );
	}
	
	public IEnumerator Show(){
		// When show_RATEBOX is off, Show ends at once, so unticking the checkbox suppresses later
		// prompts.
		if(gameManager.show_RATEBOX){
			Debug.Log("RateBox::Show");
			
			checkShowAgain();
			
			foreach(Transform _t in transform){ _t.gameObject.SetActive(true); }
			this.GetComponent<Animation>().Play("window_show1");
			_visible = true;
			
			// Each pass waits one frame at the end. A button press breaks out, but a checkbox
			// toggle keeps the window open.
			while(true){
				if(Input.touches.Length>0){
					if(Input.touches[0].phase == TouchPhase.Began){
						if( button_0.GetComponent<GUITexture>().HitTest( Input.touches[0].position ) ){
							gameManager.effectManager.playAudio(0);
							button_0.GetComponent<Animation>().Play("button_click");
							yield return new WaitForSeconds(0.3f);
							StartCoroutine( Hide() );
							break;
						} else if( button_1.GetComponent<GUITexture>().HitTest( Input.touches[0].position ) ){
							gameManager.effectManager.playAudio(0);
							button_1.GetComponent<Animation>().Play("button_click");
							yield return new WaitForSeconds(0.3f);
							Rate();
							break;
						} else if( show_checkbox.GetComponent<GUITexture>().HitTest( Input.touches[0].position ) ){
							gameManager.effectManager.playAudio(0);
							show_checkbox.GetComponent<Animation>().Play("button_click");
							set_show_RATEBOX();
							// The 0.3 second wait stops a held touch from toggling repeatedly; the
							// mouse path needs none because GetMouseButtonDown is true for only
							// one frame.
							yield return new WaitForSeconds(0.3f);
						}
					}
				}
				
				if(Input.GetMouseButtonDown(0)){
					if( button_0.GetComponent<GUITexture>().HitTest( Input.mousePosition ) ){
						gameManager.effectManager.playAudio(0);
						button_0.GetComponent<Animation>().Play("button_click");
						yield return new WaitForSeconds(0.3f);
						StartCoroutine( Hide() );
						break;
					} else if( button_1.GetComponent<GUITexture>().HitTest( Input.mousePosition ) ){
						gameManager.effectManager.playAudio(0);
						button_1.GetComponent<Animation>().Play("button_click");
						yield return new WaitForSeconds(0.3f);
						Rate();
						break;
					} else if( show_checkbox.GetComponent<GUITexture>().HitTest( Input.mousePosition ) ){
						gameManager.effectManager.playAudio(0);
						show_checkbox.GetComponent<Animation>().Play("button_click");
						set_show_RATEBOX();
					}
				}
				
				if(Input.GetKeyDown("n")){
					gameManager.effectManager.playAudio(0);
					button_0.GetComponent<Animation>().Play("button_click");
					yield return new WaitForSeconds(0.3f);
					StartCoroutine( Hide() );
					break;
				}
				
				// The "s" key plays button_1's click but only hides the window, without calling
				// Rate.
				if(Input.GetKeyDown("s")){
					gameManager.effectManager.playAudio(0);
					button_1.GetComponent<Animation>().Play("button_click");
					yield return new WaitForSeconds(0.3f);
					StartCoroutine( Hide() );
					break;
				}
				
				yield return null;
			}
		}
	}
	
	private void Rate(){
		StartCoroutine( Hide() );
		
		// Hide also saves show_RATEBOX after its 0.5 second delay, and it writes the same false
		// value.
		gameManager.show_RATEBOX = false;
		PlayerPrefs.SetInt("show_RATEBOX", gameManager.show_RATEBOX ? 1 : 0);
		PlayerPrefs.Save();
		
		Application.OpenURL("market://details?id=" + GameManager.ID_PLAYSTORE);
	}
	
	private IEnumerator Hide(){
		this.GetComponent<Animation>().Play("window_hide1");
		yield return new WaitForSeconds(0.5f);
		foreach(Transform _t in transform){ _t.gameObject.SetActive(false); }
		_visible = false;
		
		PlayerPrefs.SetInt("show_RATEBOX", gameManager.show_RATEBOX ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	private void checkShowAgain(){
		if(gameManager.show_RATEBOX){
			// The ticked state uses alpha 0.5 with string 28, and the unticked state uses alpha
			// 0.1 with string 29.
			show_checkbox.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			show_text.GetComponent<GUIText>().text = GameManager.languageStrings[28];		
		} else {
			show_checkbox.GetComponent<GUITexture>().color = new Color(0.6f, 0.6f, 0.6f, 0.1f);
			show_text.GetComponent<GUIText>().text = GameManager.languageStrings[29];
		}
	}
	
	private void set_show_RATEBOX(){
		gameManager.show_RATEBOX = !gameManager.show_RATEBOX;
		checkShowAgain();
	}
}
