/*
 * Holds the texts of the native purchase and restore popups. GetPopupMessage fills the item's name
 * into the message. The static instances cover the purchase question, failure, success, already
 * owned, store unavailable and restore results.
 */
namespace IAP
{
	/// <summary>
	/// A native popup's texts. "{0}" in the message stands for the item's display name. The first
	/// button confirms.
	/// </summary>
	public class PopupContent
	{
		public string title;
		public string message;
		public string[] buttons;

		public PopupContent(string title, string message, string[] buttons)
		{
			this.title = title;
			this.message = message;
			this.buttons = buttons;
		}

		/// <summary>
		/// string.Format puts the name in place of {0}. A message without a placeholder, such as
		/// storeNotReady's, comes back unchanged.
		/// </summary>
		public string GetPopupMessage(string itemDisplayName)
		{
			return string.Format(message, itemDisplayName);
		}

		/// <summary>
		/// This is the only two-button popup: YES confirms and NO declines. The others are
		/// one-button notices.
		/// </summary>
		public static readonly PopupContent contentPurchuaseQuery = new PopupContent("Purchase", "Do you want to get {0}?", new string[] { "YES", "NO" });
		public static readonly PopupContent contentPurchuaseFail = new PopupContent("Purchase failed", "{0} could not be purchased.", new string[] { "OK" });
		public static readonly PopupContent contentPurchuaseSuccess = new PopupContent("Thank you", "{0} is yours.", new string[] { "OK" });
		public static readonly PopupContent contentPurchuaseAlreadyDone = new PopupContent("Purchase", "You already own {0}.", new string[] { "OK" });
		public static readonly PopupContent storeNotReady = new PopupContent("Store", "The store is not available right now. Please try again later.", new string[] { "OK" });
		public static readonly PopupContent restoreSuccess = new PopupContent("Restore", "Your purchases have been restored.", new string[] { "OK" });
		public static readonly PopupContent restoreFail = new PopupContent("Restore", "Your purchases could not be restored.", new string[] { "OK" });
	}
}
