/*
 * Ids of in-game items, priced in coins by IAPStoreData.gameItemCurrencyCost.
 */
namespace IAP
{
	public enum GameItemID
	{
		continue_level
	}
}
