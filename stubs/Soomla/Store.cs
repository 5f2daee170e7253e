/*
 * Stand-in for the Soomla store (Soomla.Store), doing the store's work: the economy that
 * IStoreAssets defines, balances kept in persistentDataPath/store.txt across runs, gifts and
 * purchases with virtual items, and the store events. Market purchases and restores go to a billing
 * stand-in that holds no paid purchase and never takes payment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualGood[] GetGoods();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem
	{
		public string Name, Description, ItemId;
		protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public abstract class VirtualGood : VirtualItem
	{
		public PurchaseType PurchaseType;
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	/// <summary>A good bought once and kept for ever: its balance is 0 or 1.</summary>
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCurrencyPack : VirtualItem
	{
		public VirtualCurrencyPack(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCategory
	{
		public string Name;
		public List<string> GoodItemIds;
		public VirtualCategory(string name, List<string> goodItemIds) { Name = name; GoodItemIds = goodItemIds; }
	}

	public abstract class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType
	{
		public string ProductId;
		public double Price;
		public PurchaseWithMarket(string productId, double price) { ProductId = productId; Price = price; }
	}

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;
		public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }
	}

	public static class StoreEvents
	{
		public static event Action OnSoomlaStoreInitialized;
		public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;

		internal static void Initialized() { OnSoomlaStoreInitialized?.Invoke(); }
		internal static void CurrencyBalanceChanged(VirtualCurrency currency, int balance, int added) { OnCurrencyBalanceChanged?.Invoke(currency, balance, added); }
	}

	public static class SoomlaStore
	{
		internal static Dictionary<string, VirtualItem> items;
		internal static Dictionary<string, int> balances;
		internal static string File { get { return Path.Combine(Application.persistentDataPath, "store.txt"); } }

		public static void Initialize(IStoreAssets assets)
		{
			items = assets.GetCurrencies().Cast<VirtualItem>().Concat(assets.GetGoods()).ToDictionary(i => i.ItemId);
			balances = items.Keys.ToDictionary(id => id, id => 0);
			if (System.IO.File.Exists(File))
				foreach (string[] line in System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')))
					if (items.ContainsKey(line[0]))
						balances[line[0]] = int.Parse(line[1]);
			StoreEvents.Initialized();
		}

		/// <summary>The billing stand-in holds no paid purchase, so nothing is restored.</summary>
		public static void RestoreTransactions()
		{
			Debug.Log("billing: restore transactions: no purchases to restore");
		}
	}

	public static class StoreInventory
	{
		/// <summary>
		/// An unknown id throws KeyNotFoundException here, where Soomla throws its
		/// VirtualItemNotFoundException.
		/// </summary>
		static VirtualItem Item(string itemId)
		{
			if (SoomlaStore.items is null)
				throw new InvalidOperationException("The store is not initialized");
			if (!SoomlaStore.items.TryGetValue(itemId, out VirtualItem item))
				throw new KeyNotFoundException("No store item " + itemId);
			return item;
		}

		public static int GetItemBalance(string itemId)
		{
			Item(itemId);
			return SoomlaStore.balances[itemId];
		}

		public static void GiveItem(string itemId, int amount)
		{
			VirtualItem item = Item(itemId);
			int balance = SoomlaStore.balances[itemId] + amount;
			SoomlaStore.balances[itemId] = item is LifetimeVG ? Math.Min(balance, 1) : balance;
			System.IO.File.WriteAllLines(SoomlaStore.File, SoomlaStore.balances.Select(b => b.Key + "\t" + b.Value));
			if (item is VirtualCurrency currency)
				StoreEvents.CurrencyBalanceChanged(currency, balance, amount);
		}

		/// <summary>
		/// Soomla hands a market purchase to the platform's billing; here a market-priced good is
		/// only logged and nothing is given. A short balance throws InvalidOperationException,
		/// where Soomla raises its InsufficientFundsException.
		/// </summary>
		public static void BuyItem(string itemId)
		{
			VirtualGood good = Item(itemId) as VirtualGood;
			if (good is LifetimeVG && GetItemBalance(itemId) >= 1)
				return;
			if (good.PurchaseType is PurchaseWithMarket market)
			{
				Debug.Log("billing: purchase of " + market.ProductId + " declined, nothing was paid");
				return;
			}
			PurchaseWithVirtualItem price = (PurchaseWithVirtualItem)good.PurchaseType;
			if (GetItemBalance(price.TargetItemId) < price.Amount)
				throw new InvalidOperationException("Not enough " + price.TargetItemId + " to buy " + itemId);
			GiveItem(price.TargetItemId, -price.Amount);
			GiveItem(itemId, 1);
		}
	}
}
