/*
 * Looks up a dated banner schedule on the app server. If a line matches today's date and an
 * allowed status, it downloads that line's image and shows this window until the user taps the
 * banner or the close button. checkBanner is the entry point and runs as a coroutine. It chains
 * into showBanner, which waits for input and then hands off to openLink or Close; both of those
 * deactivate the window. Awake needs an object named "Managers" carrying a GameManager, and
 * registers this instance there as adBox.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdBox : MonoBehaviour {

	private GameManager gameManager;
	private GameObject closeButton;
	private GameObject adBanner;

	void Awake()
	{
		// Halves the playback speed of both window clips, so each one runs twice as long as
		// authored.
		GetComponent<Animation>()["window_show1"].speed = .5f;
		GetComponent<Animation>()["window_hide1"].speed = .5f;

		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		gameManager.adBox = this;

		closeButton = transform.Find("close").gameObject;
		adBanner = transform.Find("ad").gameObject;
	}

	public IEnumerator checkBanner()
	{
		string _url_txt = "AdBox_Android.txt";
		
		WWW _www_txt = new WWW(GameManager.APP_SERVER_PATH+_url_txt);
		
		int _timeout = 0;
		
		// Checks once a second while there is no error, and gives up after three waits, so a slow
		// server means no banner rather than a blocked coroutine.
		while (_www_txt.error == null)
		{
			if (_www_txt.isDone || _timeout >= 3) break;
			
			yield return new WaitForSeconds(1.0f);
			_timeout++;
		}
		
		if (_www_txt.isDone && _www_txt.error == null) 
		{
			string[] _lines = _www_txt.text.Split('\n');
			
			for (int j=0; j<_lines.Length; j++)
			{
				// A usable line has exactly four semicolon-separated fields: a yyyyMMdd date
				// matched against SYS_DATE, a status, an image and a link. Any other line is
				// skipped.
				if (_lines[j].Length > 0 && _lines[j].Contains(";"))
				{
					string[] _words = _lines[j].Split(';');
					
					if (_words.Length == 4)
					{
						int _date = int.Parse(_words[0]);
						string _status = _words[1];
						string _img = _words[2];
						string _link = _words[3];
						
						// With ads removed, only "own" and "test" lines survive. Any other status
						// becomes "off" and fails the next check, and "test" lines also need
						// DEBUG.
						if (gameManager.ADS_AVAILABLE == 0 && _status != "own" && _status != "test") {
							_status = "off";
						}
						
						if (_status == "live" || _status == "own" || (_status == "test" && GameManager.DEBUG))
						{
							if (_date == gameManager.SYS_DATE) {
								// The first matching line wins, but the loop breaks only after
								// showBanner, including its wait for a tap, has finished.
								yield return StartCoroutine(showBanner(_link, _img));
								
								break;
							}
						}
					}
				}
			}
		}
		
		_www_txt.Dispose();
	}

	IEnumerator showBanner(string _link, string _img)
	{
		if(!(_img.Contains("http://") || _img.Contains("https://") || _img.Contains("www."))) {
			_img = GameManager.APP_SERVER_PATH+"AdBanners/"+_img; 
		}
		
		WWW www_img = new WWW(_img);
		
		int _timer = 0;
		
		// Waits about five seconds at most. On error or timeout the texture is left unchanged, and
		// the window opens only if a texture is set.
		while (www_img.error == null)
		{
			if (www_img.isDone) {
				adBanner.GetComponent<GUITexture>().texture = www_img.texture;			
				break; 
			}
			
			if (_timer >= 5) break;
			
			yield return new WaitForSeconds(1.0f);
			_timer++;
		}
		
		www_img.Dispose();
		
		if (adBanner.GetComponent<GUITexture>().texture != null) {
			
			foreach (Transform children in transform) {
				children.gameObject.SetActive (true);
			}
			
			GetComponent<Animation>().Play("window_show1");
			
			// Runs once per frame until a touch start or a left click hits the banner or the close
			// button. Only the first touch is tested, and hits count only while both objects are
			// active.
			for(;;) {
				
				if (adBanner.activeSelf && closeButton.activeSelf) {
					
					if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began) {
						
						if (adBanner.GetComponent<GUITexture>().HitTest(Input.touches[0].position)) {
							
							StartCoroutine(openLink(_link));
							break; 
							
						} else if (closeButton.GetComponent<GUITexture>().HitTest(Input.touches[0].position)) {
							
							StartCoroutine(Close());							
							break;		
							
						}					
						
					} 
					
					if (Input.GetMouseButtonDown(0)) {
						
						if (adBanner.GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
							
							StartCoroutine(openLink(_link));	
							break;
							
						} else if (closeButton.GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
							
							StartCoroutine(Close());
							break;
							
						}
						
					}
					
				}
				
				yield return null;
			}
		} 
	}

	IEnumerator openLink(string _link)
	{
		// Plays the button sound and gives it 0.2 s before the window is deactivated and the link
		// opened.
		gameManager.effectManager.playAudio(0);
		
		yield return new WaitForSeconds(0.2f);
		
		gameObject.SetActiveRecursively(false);   
		
		Application.OpenURL(_link);
	}
	
	
	IEnumerator Close()
	{
		// Plays the button animation and sound, waits 0.3 s, then starts window_hide1 and waits
		// 0.5 s for it before deactivating everything.
		closeButton.GetComponent<Animation>().Play();
		gameManager.effectManager.playAudio(0);
		
		yield return new WaitForSeconds(0.3f);	
		GetComponent<Animation>().Play("window_hide1");
		
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActiveRecursively(false);
	}
	
}
