using UnityEngine;
using System.Collections;
using ChartboostSDK;

/// <summary>
/// Chartboost ad helper that registers itself with GameManager. VideoCompleted is 0 once a rewarded
/// video is cached and 1 after one has been watched to the end, so callers can read it after the
/// video closes.
/// </summary>
public class ChartBoostPlugin : MonoBehaviour {
	private GameManager gameManager;
	public int VideoCompleted;

	private void Awake()  {
		// Needs a scene object named "Managers" carrying a GameManager at Awake; if it is missing,
		// Find returns null and this line throws.
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();

		gameManager.plugin_Chartboost = this;
		
		// With auto-caching on, the SDK fetches a replacement after each ad is shown, so nothing
		// here re-caches after display.
		Chartboost.setAutoCacheAds (true);

		StartCoroutine (initialize());
	}

	private IEnumerator initialize() {
		// Requests are staggered: interstitial at 5 s, rewarded video 10 s later (15 s after
		// Awake). WaitForSeconds uses scaled time, so while timeScale is 0 these waits do not
		// advance.
		yield return new WaitForSeconds (5);

		cacheInterstitial();

		yield return new WaitForSeconds (10);

		cacheRewardedVideo ();
	}

	#region Monobehaviour
	/// <summary>
	/// Handlers are added here and removed in OnDisable so the static Chartboost events never call
	/// a disabled or destroyed component; each += needs its matching -=.
	/// </summary>
	void OnEnable()
	{
		// Listen to all impression-related events
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;

		// Listen to all rewarded video-related events
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
	}
	
	void OnDisable()
	{
		// Remove event handlers
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;

		Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
	}
    #endregion

    public void cacheInterstitial()
    {
        Chartboost.cacheInterstitial (CBLocation.Default);
    }

    public void showInterstitial()
    {
        if (hasInterstitial ()) {
			Chartboost.showInterstitial (CBLocation.Default);
            // The game is frozen only when an ad is actually shown; didCloseInterstitial restores
            // the speed. With no cached ad, nothing happens and play continues.
            Time.timeScale = 0;
        }
    }

    public bool hasInterstitial()
    {
        return Chartboost.hasInterstitial(CBLocation.Default);
    }
    
    public void cacheRewardedVideo()
    {
		Chartboost.cacheRewardedVideo (CBLocation.Default);
    }
    
    public void showRewardedVideo()
    {
        if (hasRewardedVideo ()) {
            // Paused before showing; didCloseRewardedVideo restores the speed.
            Time.timeScale = 0;
			Chartboost.showRewardedVideo (CBLocation.Default);
		}
    }
    
    public bool hasRewardedVideo()
    {
		return Chartboost.hasRewardedVideo(CBLocation.Default);
    }

    #region Listeners

    // Called when an interstitial has failed to load.
    void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
        Debug.Log("CHARTBOOST::did Fail To Load Interstitial, " + error.ToString());
    }

    // Called when the user dismisses the interstitial
    // If you are displaying the add yourself, dismiss it now.
    void didDismissInterstitial(CBLocation location)
    {
        Debug.Log("CHARTBOOST::did Dismiss Interstitial");
    }

    // Called when the user leaves the interstitial.
    void didCloseInterstitial(CBLocation location)
    {
        Debug.Log("CHARTBOOST::did Close Interstitial");
        // Restores GameManager.TIME_SCALE rather than 1, undoing the pause set in
        // showInterstitial.
        Time.timeScale = gameManager.TIME_SCALE;
    }

    // Called when the interstitial has recorded a click. The user will be taken to the app store
    void didClickInterstitial(CBLocation location)
    {
        Debug.Log("CHARTBOOST::did Click Interstitial");
    }

    // Called when the interstitial has successfully loaded.
    void didCacheInterstitial(CBLocation location)
    {
        Debug.Log("CHARTBOOST::did Cache Interstitial");
    }

    // Called before an interstitial will be displayed on the screen.
    // Return NO to prevent the interstitial from showing.
    bool shouldDisplayInterstitial(CBLocation location)
    {
        // Always true, so every cached interstitial is allowed to show.
        return true;
    }

    // Called after an interstitial has been displayed on the screen.
    void didDisplayInterstitial(CBLocation location)
    {
        Debug.Log("CHARTBOOST::did Display Interstitial");
    }

    // Called when a rewarded video has failed to load
    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        Debug.Log("CHARTBOOST::Fail To Load Video");
    }

    // Called when the rewarded video window has been dismissed and you are responsible for dismissing the view
    // If you are displaying the add yourself, dismiss it now.
    void didDismissRewardedVideo(CBLocation location)
    {
    }

    // Called when the rewarded video window is closed
    void didCloseRewardedVideo(CBLocation location)
    {
        Time.timeScale = gameManager.TIME_SCALE;
    }

    // Called when the rewarded video has recorded a click.
    // If the user clicks and is taken outside the app, didDismissRewardedVideo may be called twice in a row.
    void didClickRewardedVideo(CBLocation location)
    {
        Debug.Log("CHARTBOOST::did Click Rewarded Video: " + location);
    }

    // Called when data has been successfully cached and is ready to be shown.
    void didCacheRewardedVideo(CBLocation location)
    {
        Debug.Log("CHARTBOOST::did Cache Rewarded Video");
        // Reset on each newly cached video, so an earlier completion does not count for the next
        // one.
        VideoCompleted = 0;
    }

    // Called before a rewarded video has been displayed giving you the
    // opportunity to inspect the reward data to verify whether or not to display.
    bool shouldDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("CHARTBOOST::should Display Rewarded Video");
        return true;
    }

    // Called after the user has completed displaying a rewarded video
    // and is eligible to receive their reward.
    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        Debug.Log("CHARTBOOST::did Complete Rewarded Video");
        // Set only when the SDK reports the video watched to the end; the reward amount is not
        // used.
        VideoCompleted = 1;
    }

    // Called immediately after a rewarded video has been displayed
    void didDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("CHARTBOOST::did Display Rewarded Video");
    }
    #endregion
}
