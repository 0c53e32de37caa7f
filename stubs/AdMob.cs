// Stand-in of the Google Mobile Ads SDK: no ad network, an interstitial "loads" after about 2 s of frames and closes on its own.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum Gender { Unknown, Male, Female }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class AdRequest
	{
		/// <summary>Takes the targeting the plugin asks for; the stand-in serves the same ad whatever it is.</summary>
		public class Builder
		{
			public Builder AddTestDevice(string device) { return this; }
			public Builder AddKeyword(string keyword) { return this; }
			public Builder SetGender(Gender gender) { return this; }
			public Builder SetBirthday(DateTime birthday) { return this; }
			public Builder TagForChildDirectedTreatment(bool tag) { return this; }
			public Builder AddExtra(string key, string value) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
#pragma warning disable 67 // the stand-in never fails and is never clicked
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 67
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
		bool loaded;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request)
		{
			Host.After(2, () => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Host.Print("[AdMob] interstitial ad shown");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			Host.After(1, () => { Host.Print("[AdMob] interstitial ad closed"); OnAdClosed?.Invoke(this, EventArgs.Empty); });
		}
	}
}
