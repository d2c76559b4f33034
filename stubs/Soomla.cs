// Stand-in for the Soomla Store (namespace Soomla.Store) and the game's store assets (Soomla.Store.Example.IAPAssets).
// There is no market here: nothing is ever bought, every balance is 0 and the market never tells a price.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soomla.Store
{
	public class MarketItem
	{
		public string MarketPriceAndCurrency = "";	// filled in when the market answers, which it never does here
	}

	public class PurchaseWithMarket
	{
		public MarketItem MarketItem = new MarketItem();
	}

	public class PurchasableVirtualItem
	{
		public string ItemId;
		public PurchaseWithMarket PurchaseType;

		public PurchasableVirtualItem(string itemId, PurchaseWithMarket purchaseType)
		{
			ItemId = itemId;
			PurchaseType = purchaseType;
		}
	}

	public interface IStoreAssets
	{
		PurchasableVirtualItem[] GetGoods();
	}

	public static class StoreInfo
	{
		internal static PurchasableVirtualItem[] s_goods = new PurchasableVirtualItem[0];

		// null when the store has no such item (or was not initialized)
		public static PurchasableVirtualItem GetItemByItemId(string itemId)
		{
			return s_goods.FirstOrDefault(item => item.ItemId == itemId);
		}
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
		public static Action<bool> OnRestoreTransactionsFinished = delegate { };
		public static Action OnSoomlaStoreInitialized = delegate { };
	}

	public static class SoomlaStore
	{
		public static bool Initialized { get; private set; }

		public static bool Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.s_goods = storeAssets.GetGoods();
			Initialized = true;
			StoreEvents.OnSoomlaStoreInitialized();
			return true;
		}

		// no market to ask: nothing is restored
		public static void RestoreTransactions()
		{
			StoreEvents.OnRestoreTransactionsFinished(false);
		}
	}

	public static class StoreInventory
	{
		private static Dictionary<string, int> s_balances = new Dictionary<string, int>();

		// The purchase never completes: no OnItemPurchased, no balance.
		public static void BuyItem(string itemId)
		{
			Console.WriteLine("Soomla: purchase of " + itemId + " not completed (no store)");
		}

		public static int GetItemBalance(string itemId)
		{
			int balance;
			return s_balances.TryGetValue(itemId, out balance) ? balance : 0;
		}

		// For tests only (the game never calls it): the balance an earlier purchase would have left.
		public static void SetItemBalance(string itemId, int balance)
		{
			s_balances[itemId] = balance;
		}
	}
}

namespace Soomla.Store.Example
{
	// The game's two market items, bought once each.
	public class IAPAssets : IStoreAssets
	{
		public PurchasableVirtualItem[] GetGoods()
		{
			return new PurchasableVirtualItem[]
			{
				new PurchasableVirtualItem("remove_ads_item_id", new PurchaseWithMarket()),
				new PurchasableVirtualItem("unlock_all_levels_item_id", new PurchaseWithMarket())
			};
		}
	}
}
