// Stand-in for the ad SDK (GoogleMobileAds.Api); no ad service is reached. An ad loads at once
// (an empty ad unit id fails), Show puts it on screen, and the host clicks or closes it there.
using System;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId) { }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class RewardBasedVideoAd { }

	public class InterstitialAd
	{
		/// <summary>The ad on screen, if any.</summary>
		internal static InterstitialAd shown;

		readonly string adUnitId;
		bool loaded;
		bool destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			if (destroyed)
				return;
			if (string.IsNullOrEmpty(adUnitId))
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
				return;
			}
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			shown = this;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>After this the ad raises nothing more.</summary>
		public void Destroy()
		{
			destroyed = true;
			loaded = false;
			if (shown == this)
				shown = null;
		}

		/// <summary>For the host: the player clicks the ad on screen and leaves the app.</summary>
		public static bool ClickShown()
		{
			InterstitialAd ad = shown;
			if (ad == null)
				return false;
			ad.OnAdLeavingApplication?.Invoke(ad, EventArgs.Empty);
			return true;
		}

		/// <summary>For the host: the player closes the ad on screen.</summary>
		public static bool CloseShown()
		{
			InterstitialAd ad = shown;
			if (ad == null)
				return false;
			shown = null;
			ad.OnAdClosed?.Invoke(ad, EventArgs.Empty);
			return true;
		}
	}
}
