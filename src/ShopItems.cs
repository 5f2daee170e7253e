/*
 * A shop skin tile whose store item id is its GameObject name. A tap on an owned tile selects it
 * as the saved Skin, the first tap on an unowned tile focuses it, and a second tap buys it with
 * diamonds. Tiles coordinate through Unselect and Unfocus messages sent to every ShopItem-tagged
 * object, and a bought tile's overlay fades out in Update.
 */
using UnityEngine;
using Soomla.Store;

public class ShopItems : MonoBehaviour {
	public bool isBought;

	/// <summary>
	/// Matches the 250-diamond price of the skins in SoomlaAssets.
	/// </summary>
	private int price = 250;
	private SpriteRenderer overlaySprite, underlaySprite;

	private bool isFocused, hidingOverlay;
	private float hidingProgress;

	// Get references
	private void Awake() {
		overlaySprite = transform.parent.FindChild("Overlay").GetComponent<SpriteRenderer>();
		underlaySprite = transform.parent.FindChild("Underlay").GetComponent<SpriteRenderer>();

		LoadItem();
	}

	// Get item balance from the store. If item has been bought, unlock it.
	private void LoadItem() {
		try {
			// Store exceptions are swallowed, so the tile stays locked.
			if (StoreInventory.GetItemBalance(gameObject.name) == 1) {
				Destroy(overlaySprite.gameObject);
				isBought = true;

				// The saved skin's tile is highlighted red.
				if(PlayerPrefs.GetString("Skin") == gameObject.name)
					underlaySprite.color = Color.red;
			}
		}
		catch { }
	}
	
	//Use to be an unlock function, changed name for less confusion when reading code.
	public void SetBought() {
		isBought = true;
		hidingOverlay = true;
	}
	
	void Update() {
		// Unlock overlay lowering animation
		if(hidingOverlay) {
			hidingProgress += Time.deltaTime;
			// hidingProgress grows by frame time, so the overlay fades and rises one unit over
			// about one second; at 0.5 s it is half transparent and half a unit up.
			overlaySprite.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, hidingProgress));
			overlaySprite.transform.localPosition = Vector3.up * Mathf.Lerp(0f, 1f, hidingProgress);
			if(hidingProgress >= 1f) {		// Destory overlay
				hidingOverlay = false;
				Destroy(overlaySprite.gameObject);
			}
		}
	}

	// Many stuff involved here
	private void OnClick() {
		int diamonds = StoreInventory.GetItemBalance("diamonds");
		if(isBought) {
			foreach(GameObject item in GameObject.FindGameObjectsWithTag("ShopItem"))
				item.SendMessage("Unselect", 0, SendMessageOptions.RequireReceiver);
			underlaySprite.color = Color.red;
			PlayerPrefs.SetString("Skin", gameObject.name);
		}
		else if(!isFocused) {
			foreach(GameObject item in GameObject.FindGameObjectsWithTag("ShopItem"))
				item.SendMessage("Unfocus", 0, SendMessageOptions.RequireReceiver);

			isFocused = true;
			overlaySprite.color = new Color(.8f, .8f, .8f, 1);
		}
		else if(diamonds >= price) {
			StoreInventory.BuyItem(gameObject.name);
			SetBought();
		}
	}
	
	private void Unselect() {
		underlaySprite.color = Color.white;
	}
	
	private void Unfocus() {
		if(!isBought) {
			overlaySprite.color = Color.white;
			isFocused = false;
		}
	}
}
