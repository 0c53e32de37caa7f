/*
 * Shows a shared modal box, reached through GameManager.msgBox, in four modes: Confirm with two
 * buttons, Alert with OK and an optional image, inputText with the touch keyboard, and Wait with
 * text only. Each mode stops any pending hide, switches on its child objects, sets _visible and
 * plays the show animation; the coroutines then poll input once per frame until _option leaves -1.
 * Hide starts _Hide and keeps its handle in _hiding so the next dialog can stop it. After yielding
 * on Confirm a caller reads the choice with getOption, which also hides the box; Alert and
 * inputText hide themselves, and the typed text is read with getInputText.
 */
using UnityEngine;
using System.Collections;

public class MsgBox : MonoBehaviour
{
	private GameManager gameManager;
	
	private GameObject title;
	private GameObject msg;
	private GameObject msgInput;
	private GameObject img;
	private GameObject button_ok;
	private GameObject button_0;
	private GameObject button_1;
	private GameObject bg_black;
	private GameObject bg_white;
	
	private GUIText button_0_txt;
	private GUIText button_1_txt;
	
	/// <summary>
	/// Read by other windows, such as the level selector, to ignore their own input; true from a
	/// dialog's start until _Hide finishes.
	/// </summary>
	public bool _visible = false;
	/// <summary>
	/// Button highlighted by the horizontal axis: 0 for button_0, 1 for button_1.
	/// </summary>
	private int _selection = 0;
	/// <summary>
	/// -1 while a dialog waits; 0 or 1 once a button is chosen; each dialog resets it.
	/// </summary>
	private int _option = -1;
	private Coroutine _hiding;
	// *************************************
	// AWAKE
	// *************************************
	void Awake()
	{
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		gameManager.msgBox = this;
		
		bg_black = transform.Find("_bg_black").gameObject;
		bg_white = transform.Find("bg_white").gameObject;
		
		title = transform.Find("title").gameObject;
		msg = transform.Find("msg").gameObject;
		msgInput = transform.Find("msgInput").gameObject;
		img = transform.Find("img").gameObject;
		button_ok = transform.Find("button_ok").gameObject;
		button_0 = transform.Find("button_0").gameObject;
		button_1 = transform.Find("button_1").gameObject;
		
		button_0_txt = transform.Find("button_0/text").GetComponent<GUIText>();
		button_1_txt = transform.Find("button_1/text").GetComponent<GUIText>();
		
		// Starting a hide here switches every part off; _visible is false once its 0.5 s wait
		// ends.
		Hide();
	}
	
	// *************************************
	// FUNCTIONS
	// *************************************
	
	/// <summary>
	/// Confirms the specified Title, Msg, Button1 and Button0.
	/// </summary>
	/// <param name="Title">Cabeçalho</param>
	/// <param name="Msg">Texto des Mensagem</param>
	/// <param name="Button1">Text a ser apresentado no botão 1 (Direito)</param>
	/// <param name="Button0">Text a ser apresentado no botão 0 (Esquerdo)</param>
	public IEnumerator Confirm(string Title, string Msg, string Button1, string Button0)
	{
		// Cancels a Hide still pending from an earlier dialog, so it cannot switch this one off.
		StopCoroutine(_hiding);
		_option = -1;
		_visible = true;
		
		button_0.SetActive(true);
		button_1.SetActive(true);
		bg_black.SetActive(true);
		bg_white.SetActive(true);
		title.SetActive(true);
		msg.SetActive(true);
		
		button_ok.SetActive(false);
		img.SetActive(false);
		msgInput.SetActive(false);
		
		// "<br>", "|" and "\n" each become a line break, e.g. "Save?|Sure" shows two lines; Alert
		// and inputText set their text unchanged.
		title.GetComponent<GUIText>().text = Title.Replace("<br>",System.Environment.NewLine).Replace("|",System.Environment.NewLine).Replace("\n",System.Environment.NewLine);
		msg.GetComponent<GUIText>().text = Msg.Replace("<br>",System.Environment.NewLine).Replace("|",System.Environment.NewLine).Replace("\n",System.Environment.NewLine);
		button_0_txt.text = Button0;
		button_1_txt.text = Button1;
		
		GetComponent<Animation>().Play("window_show1");
		
		// On TV the first button is highlighted after half a second.
		if(GameManager.isTV) {
			yield return new WaitForSeconds(0.5f);
			button_0.GetComponent<Animation>().Play("button_select");
		}
		
		// Each pass yields one frame; break leaves as soon as an option is set, and the final 0.5
		// s wait lets the click animation play before the caller resumes, with the box still shown
		// until getOption.
		while(_option == -1)
		{
			// Input is only checked while both buttons are active; if another mode switches them
			// off, the loop keeps waiting.
			if(button_0.activeSelf && button_1.activeSelf)
			{
				if(Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began)
				{
					if(button_0.GetComponent<GUITexture>().HitTest(Input.touches[0].position)) {
						_option = 0;
						gameManager.effectManager.playAudio(0);
						button_0.GetComponent<Animation>().Play("button_click");
						break;
					} else if(button_1.GetComponent<GUITexture>().HitTest(Input.touches[0].position)) {
						_option = 1;
						gameManager.effectManager.playAudio(0);
						button_1.GetComponent<Animation>().Play("button_click");
						break;
					}
				}
				
				// AppleTV call or IsTV call
				if(_selection != 0 && Input.GetAxis("Horizontal") < 0)
				{
					_selection = 0;
					button_0.GetComponent<Animation>().Play("button_select");
					button_1.GetComponent<Animation>().Play("button_none");
				}
				
				if(_selection != 1 && Input.GetAxis("Horizontal") > 0)
				{
					_selection = 1;
					button_1.GetComponent<Animation>().Play("button_select");
					button_0.GetComponent<Animation>().Play("button_none");
				}
				
				// GetButton is true while the button is held, choosing whichever button is
				// highlighted.
				if(Input.GetButton("AppleTV_click"))
				{
					if(_selection == 0) {
						_option = 0;
						gameManager.effectManager.playAudio(0);
						button_0.GetComponent<Animation>().Play("button_click");
						break;
					} else if(_selection == 1) {
						_option = 1;
						gameManager.effectManager.playAudio(0);
						button_1.GetComponent<Animation>().Play("button_click");
						break;
					}
				}
				
				//
				// GENERAL
				//
				// mouse call
				if(Input.GetMouseButtonDown(0))
				{
					if(button_0.GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
						_option = 0;
						gameManager.effectManager.playAudio(0);
						button_0.GetComponent<Animation>().Play("button_click");
						break;
					} else if(button_1.GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
						_option = 1;
						gameManager.effectManager.playAudio(0);
						button_1.GetComponent<Animation>().Play("button_click");
						break;
					}
				}
			}
			
			yield return null;
		}
		
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Retorna a opção activada (0 ou 1)
	/// </summary>
	/// <returns>The option.</returns>
	public int getOption()
	{
		// Starts the hide and returns at once; called before Confirm has finished, it returns -1.
		Hide();
		return _option;
	}
	
	/// <summary>
	/// Alert the specified Title and Msg.
	/// </summary>
	/// <param name="Title">Cabeçalho</param>
	/// <param name="Msg">Texto des Mensagem</param>
	/// <param name="Img">Imagem a ser apresentada.</param>
	public IEnumerator Alert(string Title, string Msg, string Img = "")
	{
		yield return new WaitForSeconds(0.2f);
		
		StopCoroutine(_hiding);
		_option = -1;
		_visible = true;
		
		button_0.SetActive(false);
		button_1.SetActive(false);
		msgInput.SetActive(false);
		title.GetComponent<GUIText>().text = Title;
		msg.GetComponent<GUIText>().text = Msg;
		
		button_ok.SetActive(true);
		bg_black.SetActive(true);
		bg_white.SetActive(true);
		title.SetActive(true);
		msg.SetActive(true);
		
		GetComponent<Animation>().Play("window_show1");
		
		// Img is a Resources path; an empty string hides the image, and _Hide clears the texture
		// afterward.
		if(Img != string.Empty) {
			img.GetComponent<GUITexture>().texture = Resources.Load(Img) as Texture;
			img.SetActive(true);
		} else {
			img.SetActive(false);
		}
		
		while(_option == -1)
		{
			if(button_ok.activeSelf)
			{
				if(Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began)
				{
					if(button_ok.GetComponent<GUITexture>().HitTest(Input.touches[0].position)) {
						_option = 0; //OK é Sempre 0
						gameManager.effectManager.playAudio(0);
						button_ok.GetComponent<Animation>().Play("button_click");
						break;
					}
				}
				
				//
				// GENERAL
				//
				// mouse call
				if(Input.GetMouseButtonDown(0))
				{
					if(button_ok.GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
						_option = 0; //OK é Sempre 0
						gameManager.effectManager.playAudio(0);
						button_ok.GetComponent<Animation>().Play("button_click");
						break;
					}
				}
				
				// On TV the click confirms OK directly, since there is only one button.
				if(Input.GetButton("AppleTV_click"))
				{
					_option = 0; //OK é Sempre 0
					gameManager.effectManager.playAudio(0);
					button_ok.GetComponent<Animation>().Play("button_click");
					break;
				}
			}
			yield return null;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// Alert hides itself, so callers need not call getOption.
		Hide();
	}
	
	/// <summary>
	/// Input the specified Title and Msg.
	/// </summary>
	/// <param name="Title">Cabeçalho</param>
	/// <param name="Msg">Texto des Mensagem</param>
	/// <param name="maxLength">Tamanho máximo de input</param>
	public IEnumerator inputText(string Title, string Msg, int maxLength = 25, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default)
	{	
		yield return new WaitForSeconds(0.2f);
		
		StopCoroutine(_hiding);
		_option = -1;
		_visible = true;
		
		button_0.SetActive(false);
		button_1.SetActive(false);
		img.SetActive(false);
		title.GetComponent<GUIText>().text = Title;
		msg.GetComponent<GUIText>().text = Msg;
		
		button_ok.SetActive(false);
		bg_black.SetActive(true);
		bg_white.SetActive(true);
		title.SetActive(true);
		msg.SetActive(true);
		msgInput.SetActive(true);
		
		// 0 and anything above 25 become 25, e.g. 40 gives 25.
		if(maxLength == 0 || maxLength > 25) {
			//Caso o tamanho seja superior à largura da Bx de texto
			maxLength = 25;
		}
		
		GetComponent<Animation>().Play("window_show1");
		
		// The keyboard opens at once, prefilled with the Msg text; OK stays hidden until the
		// keyboard reports done.
		TouchScreenKeyboard touchKeyboard = TouchScreenKeyboard.Open(msg.GetComponent<GUIText>().text,keyboardType);
		while(_option == -1)
		{
			//
			// TOUCH PLATFORM
			//
			if(Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began)
			{
				if(button_ok.activeSelf && button_ok.GetComponent<GUITexture>().HitTest(Input.touches[0].position))
				{
					_option = 0; //OK é Sempre 0
					gameManager.effectManager.playAudio(0);
					button_ok.GetComponent<Animation>().Play("button_click");
					break;
				} else if(!touchKeyboard.active && msgInput.activeSelf && msgInput.GetComponent<GUITexture>().HitTest(Input.touches[0].position)) {
					// Abre teclado no Devices
					touchKeyboard = TouchScreenKeyboard.Open(msg.GetComponent<GUIText>().text,keyboardType);
					// Hiding OK again means the text must be confirmed on the new keyboard before
					// OK returns.
					button_ok.SetActive(false);
				}
			}
			
			// Enforced every frame: with maxLength 10, twelve typed characters are cut to the
			// first ten; at exactly ten the cut changes nothing.
			if(touchKeyboard.text.Length >= maxLength) {
				touchKeyboard.text = touchKeyboard.text.Substring(0,maxLength);
			}
			
			// The finished text replaces the message, which is what getInputText later returns.
			if(touchKeyboard.done) {
				msg.GetComponent<GUIText>().text = touchKeyboard.text;
				button_ok.SetActive(true);
			}
			
			yield return null;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		Hide();
	}
	
	/// <summary>
	/// Gets text of input text messagebox.
	/// </summary>
	/// <returns>The input text.</returns>
	public string getInputText()
	{
		// _Hide does not clear this text, so it can still be read after inputText has hidden the
		// box.
		return msg.GetComponent<GUIText>().text;
	}
	
	/// <summary>
	/// Wait the specified _text.
	/// </summary>
	/// <param name="_text">Text.</param>
	public void Wait(string _text)
	{
		// Only the dark background and the text are shown, with no buttons or input loop, so the
		// box stays up until the caller calls Hide.
		StopCoroutine(_hiding);
		button_ok.SetActive(false);
		button_0.SetActive(false);
		button_1.SetActive(false);
		title.SetActive(false);
		img.SetActive(false);
		bg_white.SetActive(false);
		msgInput.SetActive(false);
		
		_visible = true;
		
		msg.GetComponent<GUIText>().text = _text;
		
		bg_black.SetActive(true);
		msg.SetActive(true);
		
		GetComponent<Animation>().Play("window_show1");
	}
	
	/// <summary>
	/// Hide window with Fade out.
	/// </summary>
	public void Hide()
	{
		// Keeping the handle lets Confirm, Alert, inputText and Wait stop this hide before it
		// switches their parts off.
		_hiding = StartCoroutine( _Hide() );
	}
	
	public IEnumerator _Hide()
	{
		// After the 0.5 s hide animation every part is switched off and _visible cleared; if
		// stopped during the wait, the parts stay active.
		GetComponent<Animation>().Play("window_hide1");
		yield return new WaitForSeconds(0.5f);
		bg_black.SetActive(false);
		bg_white.SetActive(false);
		title.SetActive(false);
		msg.SetActive(false);
		msgInput.SetActive(false);
		img.SetActive(false);
		img.GetComponent<GUITexture>().texture = null;
		button_ok.SetActive(false);
		button_0.SetActive(false);
		button_1.SetActive(false);
		_visible = false;
	}
}
