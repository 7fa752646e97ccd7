// Plain stand-in for the Soomla store, a billing service: it registers the game's goods, but
// every purchase is answered unpaid, so no balance ever rises. Only a test's own call can raise
// StoreEvents.OnItemPurchased.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		PurchasableVirtualItem[] GetGoods ();
	}

	public class PurchasableVirtualItem
	{
		public readonly string ItemId;

		public PurchasableVirtualItem (string itemId)
		{
			ItemId = itemId;
		}
	}

	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
	}

	public static class SoomlaStore
	{
		public static bool Initialized { get; private set; }

		public static void Initialize (IStoreAssets storeAssets)
		{
			foreach (PurchasableVirtualItem good in storeAssets.GetGoods ()) {
				StoreInventory.balances [good.ItemId] = 0;
			}
			Initialized = true;
			StoreEvents.OnSoomlaStoreInitialized?.Invoke ();
		}
	}

	public static class StoreInventory
	{
		internal static readonly Dictionary<string, int> balances = new Dictionary<string, int> ();

		public static int GetItemBalance (string itemId)
		{
			return balances.TryGetValue (itemId, out int balance) ? balance : 0;
		}

		public static void BuyItem (string itemId)
		{
			UnityEngine.Engine.Screen ("purchase " + itemId + " not paid");
		}
	}
}
