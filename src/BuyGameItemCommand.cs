/// <summary>
/// Buys one itemID for coins when its button is tapped and the coins are enough.
/// </summary>
public class BuyGameItemCommand : ButtonCommand {

	public IAP.GameItemID itemID;

	protected override void HandlePressed(Button button) {
		base.HandlePressed(button);
		if (IAP.StoreManager.Instance.CanAffordCurrencyPurchase(itemID)) {
			IAP.StoreManager.Instance.TryCurrencyPurchase(itemID);
		}
	}
}
