// Stand-in of the Chartboost SDK: no ad network, ads "load" after about 2 s of frames and close on their own.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public enum CBImpressionError { Internal, NoAdFound }

	public static class Chartboost
	{
#pragma warning disable 67 // nothing here fails to load or is clicked
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didClickInterstitial, didClickRewardedVideo;
#pragma warning restore 67
		public static event Action<CBLocation> didDismissInterstitial, didCloseInterstitial, didCacheInterstitial, didDisplayInterstitial;
		public static event Action<CBLocation> didDismissRewardedVideo, didCloseRewardedVideo, didCacheRewardedVideo, didDisplayRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial, shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		static bool autoCache, interstitial, rewardedVideo;

		internal static void Reset() { autoCache = interstitial = rewardedVideo = false; }

		public static void setAutoCacheAds(bool on) { autoCache = on; }

		public static void cacheInterstitial(CBLocation location)
		{
			Host.After(2, () => { interstitial = true; didCacheInterstitial?.Invoke(location); });
		}

		/// <summary>
		/// The location is ignored: one flag per ad kind serves every location, whereas the
		/// Chartboost SDK caches ads per location.
		/// </summary>
		public static bool hasInterstitial(CBLocation location) { return interstitial; }

		public static void showInterstitial(CBLocation location)
		{
			if (!interstitial || shouldDisplayInterstitial?.Invoke(location) == false) return;
			interstitial = false;
			Host.Print("[Chartboost] interstitial ad shown");
			didDisplayInterstitial?.Invoke(location);
			Host.After(1, () =>
			{
				Host.Print("[Chartboost] interstitial ad closed");
				didDismissInterstitial?.Invoke(location);
				didCloseInterstitial?.Invoke(location);
				if (autoCache) cacheInterstitial(location);
			});
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			Host.After(2, () => { rewardedVideo = true; didCacheRewardedVideo?.Invoke(location); });
		}

		public static bool hasRewardedVideo(CBLocation location) { return rewardedVideo; }

		public static void showRewardedVideo(CBLocation location)
		{
			if (!rewardedVideo || shouldDisplayRewardedVideo?.Invoke(location) == false) return;
			rewardedVideo = false;
			Host.Print("[Chartboost] rewarded video shown");
			didDisplayRewardedVideo?.Invoke(location);
			Host.After(1, () =>
			{
				Host.Print("[Chartboost] rewarded video watched to the end and closed");
				didCompleteRewardedVideo?.Invoke(location, 1);
				didDismissRewardedVideo?.Invoke(location);
				didCloseRewardedVideo?.Invoke(location);
				if (autoCache) cacheRewardedVideo(location);
			});
		}
	}
}
