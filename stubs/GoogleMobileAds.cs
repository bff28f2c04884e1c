// Plain stand-in for Google Mobile Ads (GoogleMobileAds.Api), as there is no ad network here: ads
// load at once and close as they show. With SONGBOOK_NO_ADS=1 in the environment every load fails.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {

	public class AdRequest {
		public class Builder {
			public AdRequest Build () {
				return new AdRequest ();
			}
		}
	}

	public class AdSize {
		public static readonly AdSize Banner = new AdSize ();
	}

	public enum AdPosition { Top }

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}

	public class BannerView {
		bool failed;

		public BannerView (string adUnitId, AdSize adSize, AdPosition position) {
		}

		public void LoadAd (AdRequest request) {
			Debug.Log ("Banner requested");
			failed = Environment.GetEnvironmentVariable ("SONGBOOK_NO_ADS") == "1";
		}

		/// <summary>
		/// A failed load is told to each handler as it is added, since MusicPlayer adds it after LoadAd.
		/// </summary>
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad {
			add {
				if (failed) {
					value (this, new AdFailedToLoadEventArgs { Message = "SONGBOOK_NO_ADS=1" });
				}
			}
			remove {
			}
		}
	}

	public class InterstitialAd {
		bool loaded;

		public event EventHandler OnAdClosed;

		public InterstitialAd (string adUnitId) {
		}

		public void LoadAd (AdRequest request) {
			Debug.Log ("Interstitial requested");
			loaded = Environment.GetEnvironmentVariable ("SONGBOOK_NO_ADS") != "1";
		}

		public bool IsLoaded () {
			return loaded;
		}

		public void Show () {
			Debug.Log ("Interstitial shown");
			loaded = false;
			OnAdClosed?.Invoke (this, EventArgs.Empty);
		}
	}
}
