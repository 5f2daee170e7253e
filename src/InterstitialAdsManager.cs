using UnityEngine;
using Soomla.Store;
using Heyzap;
using TORVONO;
using TheNextFlow.UnityPlugins;

/// <summary>
/// Shows full-screen ads at most once every 3 calls, and never once remove-ads is owned.
/// </summary>
public class InterstitialAdsManager : MonoBehaviour {
	private static int callsUntilShow = 3; // how many times this function has to be called before an ad is being shown
	private static int callCounter; // counts how many times this function has been called
	private static bool showAds = true;

	// compare this amount with the amount of times the this method has been called. Used for safety the SOOMLA database is not initialized or there is no internet connection.
	public static void ShowInterstitial() {
		try {
			if(showAds) {
				// Once remove-ads is found, showAds stays false for the rest of the session.
				if(StoreInventory.GetItemBalance(GameCore.removeAdsProductID) >= 1) {
					showAds = false;
				}

				callCounter++;
				// If no ad is available, the counter keeps growing, so the next call with an ad
				// ready shows one.
				if (callCounter >= callsUntilShow && showAds && HZInterstitialAd.IsAvailable ()) {
					HZInterstitialAd.Show ();
					callCounter = 0;
					FlurryAnalytics.Instance.LogEvent("Interstitial");

					NativePopup.AdWatched();
				}
			}
		} catch { }
	}

	/// <summary>
	/// Skips the 3-call throttle but still honours remove-ads.
	/// </summary>
	public static void ShowInterstitialImmediately() {
		try {
			if(StoreInventory.GetItemBalance(GameCore.removeAdsProductID) >= 1) {
				showAds = false;
			}
		} catch { }

		// A separate try, so a store failure above does not block the ad.
		try {
			if(showAds && HZInterstitialAd.IsAvailable()) {
				HZInterstitialAd.Show();
				FlurryAnalytics.Instance.LogEvent("Interstitial");
	
				NativePopup.AdWatched();
			}
		} catch { }
	}
}
