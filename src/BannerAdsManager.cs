/*
 * Shows the Heyzap banner at the bottom of the screen, or hides it once the ad-removal item is
 * owned.
 */
using UnityEngine;
using Heyzap;

public class BannerAdsManager : MonoBehaviour {

	static bool showAds = true;

	public static void ShowBanner()
	{
		try
		{
			if(showAds)
			{
				// After this, showAds stays false for the session, so later calls neither show nor
				// hide the banner.
				if(Soomla.Store.StoreInventory.GetItemBalance(GameCore.removeAdsProductID) >= 1)
				{
					showAds = false;
				}

				if(showAds)
				{
					HZBannerAd.ShowWithOptions(new HZBannerShowOptions{Position = "bottom"});
				}
				else
				{
					HZBannerAd.Hide();
				}
			}
		}
		catch
		{
		}
	}

	public static void Hide()
	{
		try
		{
			HZBannerAd.Hide();
		}
		catch
		{
		}
	}
}
