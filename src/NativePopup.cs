/*
 * Counts shown interstitials in PlayerPrefs and now and then offers the remove-ads purchase in a
 * native dialog.
 */
using UnityEngine;
using TheNextFlow.UnityPlugins;
using Soomla.Store;

public class NativePopup : MonoBehaviour {

	private static bool showPopup;

	public static void AdWatched() {
		int counter = PlayerPrefs.GetInt("AdsCounter");
		counter++;
		PlayerPrefs.SetInt("AdsCounter", counter);

		// The 10th ad and every multiple of 30 (30, 60, 90) raise the flag, only while remove ads
		// is not owned; the flag lives in memory only.
		if(counter == 10 || counter % 30 == 0) {		// Show popup every 30 ads after the 10th
			try {
				if(StoreInventory.GetItemBalance(GameCore.removeAdsProductID) == 0)
					showPopup = true;
			} catch { }
		}
	}

	public static void TryShowPopUp() {
		if(showPopup) {
			// Cleared first, so one raised flag shows one dialog.
			showPopup = false;

			MobileNativePopups.OpenAlertDialog("Remove Ads", "Annoyed of ads?", "Yes", "No", () => {
				try {
					StoreInventory.BuyItem(GameCore.removeAdsProductID);
				} catch { }
			}, () => { });
		}
	}
}
