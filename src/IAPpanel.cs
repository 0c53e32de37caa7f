/*
 * Drives a remove-ads purchase panel that registers itself on GameManager as iAPpanel. Awake
 * caches the child GUI elements and hides the object. Show activates it, fills the price labels
 * from GameManager.products and plays the show animation. While the panel is visible and the
 * message box is closed, Update sends Escape, the first touch or a left click to Hide or
 * removeAds, and _buttonPressed keeps repeated presses from starting overlapping coroutines.
 * OnDisable clears the flags when Hide finally deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class IAPpanel : MonoBehaviour {
	
	// class vars
	private GameManager gameManager;
	private bool _buttonPressed;
	public bool _visible;
	private bool _once;
	private GUITexture removeAds_touch;
	private GUITexture button_Close;
	private GUIText removeAds_price;
	private GUIText removeAds_priceOld;
	private GUIText removeAds_off;
	private GUIText removeAds_name;
	private GameObject removeAds_offPanel;
	private GameObject removeAds_watermark;
	
	// methods
	void Awake()
	{
		// init gameManager
		gameManager = GameObject.Find ("Managers").GetComponent<GameManager>();
		gameManager.iAPpanel = this;
		
		// init gui components
		button_Close = transform.Find("button_close").GetComponent<GUITexture>();
		removeAds_touch = transform.Find("touch").GetComponent<GUITexture>();
		removeAds_name = transform.Find("name").GetComponent<GUIText>();
		removeAds_price = transform.Find("price").GetComponent<GUIText>();
		removeAds_off = transform.Find("_off/off").GetComponent<GUIText>();
		removeAds_offPanel = transform.Find("_off").gameObject;
		removeAds_priceOld = transform.Find("_off/priceOld").GetComponent<GUIText>();
		
		
		// hide current object
        gameObject.SetActiveRecursively(false);
	}
	
	public void Show()
	{
		// check ads_available
		if(gameManager.ADS_AVAILABLE == 1 && gameManager.products.Count > 0 && gameManager.GAMEPLAY_COUNT > 1 && !_once)
		{
			// show current object
			gameObject.SetActiveRecursively(true);
			removeAds_price.enabled = true;
			
			// set values
			if(gameManager.products[0].enabled)
			{
				removeAds_price.text = gameManager.products[0].price;
				removeAds_off.text = gameManager.products[0].off.ToString();
				removeAds_priceOld.text = gameManager.products[0].priceOld;
				removeAds_offPanel.SetActive(false);
			}
			// An enabled second product overrides the first: its price and discount are shown with
			// the old-price panel visible, and products[0] is switched off on the shared product
			// list.
			if(gameManager.products[1].enabled)
			{
				gameManager.products[0].enabled = false;
				removeAds_price.text = gameManager.products[1].price;
				removeAds_off.text = gameManager.products[1].off.ToString();
				removeAds_priceOld.text = gameManager.products[1].priceOld;
				removeAds_offPanel.SetActive(true);
			}
			
			// set vars
			_visible = true;
			// OnDisable does not clear _once, so on this instance every later call to Show does
			// nothing.
			_once = true;
			_buttonPressed = false;
			
			// start animation
			GetComponent<Animation>().Play("IAPpanel_show");
		}
	}
	
	// desative vars
	void OnDisable()
	{
		// set vars
		_visible = false;
		_buttonPressed = false;
	}
	
	// screen interaction
	void Update()
	{
		// Input is ignored while the message box is open, so taps meant for it do not reach this
		// panel.
		if(_visible && !gameManager.msgBox._visible)
		{
			// android
			if(Input.GetKey(KeyCode.Escape))
			{
				// GetKey fires every frame while Escape is held; the _buttonPressed check in Hide
				// lets only the first call run.
				StartCoroutine(Hide());
			}
			if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began)
			{
				// ads not removed
				if(button_Close.enabled && button_Close.HitTest(Input.touches[0].position))
				{
					StartCoroutine(Hide());
				}
							
				// ads removed
				if(removeAds_touch.enabled && removeAds_touch.HitTest(Input.touches[0].position))
				{
					StartCoroutine(removeAds());
				}
			}
			
			// editor
			if (Input.GetMouseButtonDown(0))
			{
				// ads not removed
				if(button_Close.enabled && button_Close.HitTest(Input.mousePosition))
				{
					StartCoroutine(Hide());
				}
				
				// ads removed
				if(removeAds_touch.enabled && removeAds_touch.HitTest(Input.mousePosition))
				{
					StartCoroutine(removeAds());
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the close sound and button animation, waits 0.5 s, plays the hide animation, waits 1 s
	/// and then deactivates the panel, which runs OnDisable.
	/// </summary>
	private IEnumerator Hide()
	{
		if(!_buttonPressed)
		{
			// button control
			_buttonPressed = true;
			
			// audio
			gameManager.effectManager.playAudio(0);
			
			// animation button close
			button_Close.GetComponent<Animation>().Play();
				
			yield return new WaitForSeconds(0.5f);
			
			// close animation
			GetComponent<Animation>().Play("IAPpanel_hide");
			yield return new WaitForSeconds(1);
			
			// destroy all childrens
        	gameObject.SetActiveRecursively(false);
		}
	}
	
	private IEnumerator removeAds()
	{
		if(!_buttonPressed)
		{
			_buttonPressed = true;
			
			if(gameManager.ADS_AVAILABLE == 1)
			{
				// audio
				gameManager.effectManager.playAudio(0);
				
				// animation button all ads
				removeAds_touch.GetComponent<Animation>().Play();
				yield return new WaitForSeconds(0.5f);
				
				// purchase
				string _id = gameManager.products[0].id;
				// The purchase goes to products[1] when it is enabled and otherwise to
				// products[0], matching the price that Show displayed.
				if(gameManager.products[1].enabled)
				{
					_id = gameManager.products[1].id;
				}
				
				gameManager.plugin_InAppPurchase.purchaseItem(_id);
				yield return new WaitForSeconds(0.5f);
				
				// The flag is cleared first because Hide does nothing while _buttonPressed is set.
				_buttonPressed = false;
				
				StartCoroutine(Hide());
			}
		}
	}
}
