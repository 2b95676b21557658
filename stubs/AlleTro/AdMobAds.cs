// Stand-in for the maker's AdMob interstitial bridge: a request loads at once, showing opens then closes.
using System;
using GoogleMobileAds.Api;

namespace AlleTro
{
	public sealed class AdMobAds
	{
		public event EventHandler OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler OnAdOpening;
		public event EventHandler OnAdClosed;

		public static AdMobAds Create(string adUnitId)
		{
			Console.WriteLine("[AdMob] Create(" + adUnitId + ")");
			return new AdMobAds();
		}

		public void requestAdmobAd()
		{
			Console.WriteLine("[AdMob] requestAdmobAd()");
			// Fires at once in this stub; a real AdMob request loads later over the network.
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void showAdmobAd()
		{
			Console.WriteLine("[AdMob] showAdmobAd()");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void destroyAdMobAd()
		{
			Console.WriteLine("[AdMob] destroyAdMobAd()");
		}
	}
}
