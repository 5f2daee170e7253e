/*
 * Shows at most one Tapdaq interstitial each time this component is enabled, once the SDK reports
 * one available for the current screen orientation. Awake keeps the object across scene loads and
 * detects the first run through PlayerPrefs. OnEnable then subscribes the handler and resets the
 * shared static flag. No interstitial is shown on the first run or to players who own the
 * remove-ads item.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Soomla.Store;
using System;

public class TapDaqBootInterstitial : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared across instances; true means no interstitial should be shown for
    /// now.
    /// </summary>
    public static bool hasShowedInterstitial = false;
    private bool isFirstRun = false;
    void Awake() {
        DontDestroyOnLoad(gameObject);
        // On the very first run the flag is set so no interstitial fires, and OnEnable keeps it.
        if (PlayerPrefs.GetInt("FirstInterstitial") == 0) {
            hasShowedInterstitial = true;
            isFirstRun = true;
            PlayerPrefs.SetInt("FirstInterstitial", 1);
        }
    }

    void OnEnable() {
        Tapdaq.hasInterstitialsAvailableForOrientation += DisplayInterstitialWhenAvailable;
        // Awake runs before OnEnable, so isFirstRun is already set here and the flag is re-armed
        // on every later enable.
        hasShowedInterstitial = isFirstRun;
    }

    void DisplayInterstitialWhenAvailable(string orientation) {
        if (!hasShowedInterstitial) {
            if (StoreInventory.GetItemBalance(GameCore.removeAdsProductID) == 0) {
                // The value 0 pairs with a portrait screen and 1 with landscape: for example, at
                // 1080x1920 only "0" shows the ad.
                int orientationVal = Int32.Parse(orientation);
                if (Screen.width < Screen.height && orientationVal == 0) {
                    Tapdaq.ShowInterstitial();
                    hasShowedInterstitial = true;
                }
                if (Screen.width > Screen.height && orientationVal == 1) {
                    Tapdaq.ShowInterstitial();
                    hasShowedInterstitial = true;
                }

                // This unsubscribes after the first event that reaches here, whether or not the
                // orientation matched, so later events are ignored until OnEnable subscribes
                // again.
                Tapdaq.hasInterstitialsAvailableForOrientation -= DisplayInterstitialWhenAvailable;
            } else {
                // Remove-ads owners only get the flag set; the handler stays subscribed but does
                // nothing after this.
                hasShowedInterstitial = true;
            }
        }
    }
}
