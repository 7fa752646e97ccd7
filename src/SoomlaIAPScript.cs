using Soomla.Store;

/// <summary>
/// The store's goods: one lifetime item that removes the ads and unlocks every bus.
/// </summary>
public class SoomlaIAPScript : IStoreAssets
{
	public const string NO_ADS_LIFETIME_PRODUCT_ID = "no_ads";

	public static PurchasableVirtualItem NO_ADS_LTVG = new PurchasableVirtualItem (NO_ADS_LIFETIME_PRODUCT_ID);

	public PurchasableVirtualItem[] GetGoods ()
	{
		return new PurchasableVirtualItem[] { NO_ADS_LTVG };
	}
}
