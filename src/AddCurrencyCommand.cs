/// <summary>
/// Adds currencyCount to the store currency when its button is tapped (DisplayCurrencyRewardCount
/// sets the count of the video reward).
/// </summary>
public class AddCurrencyCommand : ButtonCommand {

	public int currencyCount;

	protected override void HandlePressed(Button button) {
		base.HandlePressed(button);
		IAP.StoreManager.Instance.SetCurrencyCount(IAP.StoreManager.Instance.CurrencyCount + currencyCount);
	}
}
