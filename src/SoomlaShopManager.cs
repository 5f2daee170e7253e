using UnityEngine;
using Soomla.Store;
using Heyzap;

/// <summary>
/// Starts the ad network, initializes the SOOMLA store once
/// and gives the default skin on first start.
/// </summary>
public class SoomlaShopManager : MonoBehaviour {
	
	/// <summary>
	/// Static, so a scene reload with a second manager does not initialize the store again.
	/// </summary>
	public static bool soomlaInitialized = false;

	void Awake() {
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		// Kept across scenes to keep the ad network session alive.
		DontDestroyOnLoad(gameObject);
	}

	void Start() {
		// Initialize the SOOMLA Store manager
		if(!soomlaInitialized) {
			// Subscribe before Initialize so the init event is not missed.
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
			SoomlaStore.Initialize(new SoomlaAssets());
			soomlaInitialized = true;
		}
	}
		
	public void onSoomlaStoreInitialized() {
		// Runs on each store init. It gives the default skin and selects it only while the player
		// does not own it.
		if(StoreInventory.GetItemBalance(SoomlaAssets.DEFAULT_ITEM_ID) == 0) {
			StoreInventory.GiveItem(SoomlaAssets.DEFAULT_ITEM_ID, 1);
			PlayerPrefs.SetString("Skin", SoomlaAssets.DEFAULT_ITEM_ID);
		}
	}
}
