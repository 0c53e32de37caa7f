/*
 * Registers itself with the GameManager as its AdMob plugin and keeps one interstitial loaded.
 * Loading starts each time the component is enabled, a failed load starts another at once, and a
 * closed ad leads to the next load. Showing pauses the game by setting Time.timeScale to 0, and
 * only if an ad is loaded; InterstitialClosed restores it from gameManager.TIME_SCALE. Callers can
 * use hasInterstitial to check before showing.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class GoogleMobileAdsPlugin : MonoBehaviour {
	private GoogleMobileAds.Api.InterstitialAd interstitial;
	private GameManager gameManager;
	public string InterstitialID_iOS = "ca-app-pub-XXXXXXXXXXXXXXXX/IOS_INTERSTITIAL_ID";
    public string InterstitialID_ANDROID = "ca-app-pub-XXXXXXXXXXXXXXXX/ANDROID_INTERSTITIAL_ID";

	private void Awake()  {
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();

		gameManager.plugin_AdMob = this;
	}

	private void OnEnable() {
		cacheInterstitial ();
	}

	private GoogleMobileAds.Api.AdRequest createAdRequest() {
		// Every load builds a fresh request with the test devices, a keyword, targeting values and
		// a background colour extra.
		return new AdRequest.Builder()
			.AddTestDevice("SIMULATOR")
				  .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
				  .AddKeyword("game")
				  .SetGender(GoogleMobileAds.Api.Gender.Male)
				  .SetBirthday(new DateTime(1987, 1, 1))
				  .TagForChildDirectedTreatment(false)
				  .AddExtra("color_bg", "9B30FF")
				  .Build ();
	}

	public void cacheInterstitial() {
		// Each call replaces the stored ad with a new one built from InterstitialID_ANDROID and
		// attaches the handlers before loading.
		interstitial = new GoogleMobileAds.Api.InterstitialAd(InterstitialID_ANDROID);
		interstitial.OnAdLoaded += InterstitialLoaded;
		interstitial.OnAdFailedToLoad += InterstitialFailedToLoad;
		interstitial.OnAdOpening += InterstitialOpening;
		interstitial.OnAdClosed += InterstitialClosed;
		interstitial.OnAdLeavingApplication += InterstitialLeavingApplication;

		interstitial.LoadAd (createAdRequest ());
	}

	public void showInterstitial() {
		if (interstitial.IsLoaded()) {
			Time.timeScale = 0;
			interstitial.Show ();
		}
	}

	public bool hasInterstitial () {
		// Covers calls made before the first cacheInterstitial has run.
		if (interstitial == null) {
			return false;
		}

		return interstitial.IsLoaded ();
	}

	#region InterstitialListeners
	public void InterstitialLoaded(object sender, EventArgs args) {
		Debug.Log ("ADMOB::InterstitialLoaded");
	}

	public void InterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		Debug.Log ("ADMOB::Interstitial Failed To Load: " + args.Message);

        // Retries at once with a new ad object and request.
        cacheInterstitial(); // attempt to cache another ad!
	}

	public void InterstitialOpening(object sender, EventArgs args) {
		Debug.Log ("ADMOB::Interstitial Opening");
	}

	public void InterstitialClosed(object sender, EventArgs args) {
		Debug.Log ("ADMOB::Interstitial Closed");
        Time.timeScale = gameManager.TIME_SCALE;
        // Starts loading the next ad so one is ready for the following show.
        cacheInterstitial();
	}

	public void InterstitialLeavingApplication(object sender, EventArgs args) {
	}
	#endregion
}
