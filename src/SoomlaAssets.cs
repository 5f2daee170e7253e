/// <summary>
/// Describes your game's specific economy.  
/// This includes:
/// virtual currencies, virtual currency packs, virtual goods (all types), virtual categories.
/// </summary>

/// <summary>
/// Here you create your assets array that contains all your game's economy model definition.
/// <see cref="http://community.soom.la/entries/32301"/>
/// </summary>

using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// This class defines our game's economy and the Soomla
/// business logic. Just look at the assets defined in the
/// <see cref="IStoreAssets"/> interface that are implemented by this class.
/// </summary>
public class SoomlaAssets : IStoreAssets {
	
	// Item id's
	public const string DIAMONDS_ITEM_ID = "diamonds";
	/// <summary>
	/// Item id and market product id are the same string. GameCore.removeAdsProductID must match
	/// it.
	/// </summary>
	public const string REMOVEADSITEMID_ITEM_ID = "com.callazo.skypillarandroid.removeads";
	public const string REMOVEADSITEMID_PRODUCT_ID = "com.callazo.skypillarandroid.removeads";
	/// <summary>
	/// Skin item ids must equal the shop item object names, because ShopItems looks them up by
	/// gameObject.name.
	/// </summary>
	public const string CHRISTMAS_ITEM_ID = "Christmas";
	public const string DEFAULT_ITEM_ID = "Default";
	public const string WINTER_ITEM_ID = "Winter";
	public const string CHESS_ITEM_ID = "Chess";
	public const string SHEETS_ITEM_ID = "Sheets";
	public const string RETRO_ITEM_ID = "Retro";
	/// <summary>
	/// Mode ids must match GameModeManager.GamemodeName.
	/// </summary>
	public const string RUSH_ITEM_ID = "Rush";
	public const string FAST_ITEM_ID = "Fast";
	public const string PERFECT_ITEM_ID = "Perfect";

	// Virtual currency
	public static VirtualCurrency DIAMONDS = new VirtualCurrency (
		"diamonds",
		"",
		"diamonds"
	);

	// Goods
	// Bought with real money
	public static VirtualGood REMOVEADSITEMID = new LifetimeVG (
		"Remove Ads", 
		"Remove all ads forever!", 
		"com.callazo.skypillarandroid.removeads",
		new PurchaseWithMarket ("com.callazo.skypillarandroid.removeads", .99)
	);

	// Bought with diamonds
	public static VirtualGood CHRISTMAS = new LifetimeVG (
		"Christmas", 
		"Christmas", 
		"Christmas",
		new PurchaseWithVirtualItem (DIAMONDS.ItemId, 250)
	);

	/// <summary>
	/// Free skin. SoomlaShopManager gives it on the first start.
	/// </summary>
	public static VirtualGood DEFAULT = new LifetimeVG (
		"Default",
		"Default",
		"Default",
		new PurchaseWithVirtualItem (DIAMONDS.ItemId, 0)
		);

	public static VirtualGood WINTER = new LifetimeVG (
		"Winter",
		"Winter",
		"Winter",
		new PurchaseWithVirtualItem(DIAMONDS.ItemId, 250)
	);

	public static VirtualGood CHESS = new LifetimeVG (
		"Chess",
		"Chess",
		"Chess",
		new PurchaseWithVirtualItem(DIAMONDS.ItemId, 250)
	);

	public static VirtualGood SHEETS = new LifetimeVG (
		"Sheets",
		"Sheets",
		"Sheets",
		new PurchaseWithVirtualItem(DIAMONDS.ItemId, 250)
	);

	public static VirtualGood RETRO = new LifetimeVG(
		"Retro",
		"Retro",
		"Retro",
		new PurchaseWithVirtualItem(DIAMONDS.ItemId, 250)
	);

	/// <summary>
	/// Modes cost 200 diamonds, the amount GameModeManager checks before BuyItem.
	/// </summary>
	public static VirtualGood RUSH = new LifetimeVG(
		"Rush",
		"Rush",
		"Rush",
		new PurchaseWithVirtualItem(DIAMONDS.ItemId, 200)
	);

	public static VirtualGood FAST = new LifetimeVG(
		"Fast",
		"Fast",
		"Fast",
		new PurchaseWithVirtualItem(DIAMONDS.ItemId, 200)
	);

	public static VirtualGood PERFECT = new LifetimeVG(
		"Perfect",
		"Perfect",
		"Perfect",
		new PurchaseWithVirtualItem(DIAMONDS.ItemId, 200)
	);


	// Categories
	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory (
		"General", new List<string>(new string[] { 
			"com.callazo.skypillarandroid.removeads",
			"Christmas",
			"Default",
			"Winter",
			"Chess",
			"Sheets",
			"Retro",
			"Rush",
			"Fast",
			"Perfect"
		})
	);

	/// <summary>
	/// Soomla uses this number to decide whether the stored economy definitions need refreshing.
	/// </summary>
	public int GetVersion() {
		return 0;
	}

	// Currency
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{ DIAMONDS };
	}

	// Currency packs
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{};
	}

	// Goods
	public VirtualGood[] GetGoods() {
		return new VirtualGood[] {
			REMOVEADSITEMID,
			CHRISTMAS,
			DEFAULT,
			WINTER,
			CHESS,
			SHEETS,
			RETRO,
			RUSH,
			FAST,
			PERFECT
		};
	}

	// Categories
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{ GENERAL_CATEGORY };
	}
}
