/*
 * Met when itemID or its dependencies are purchased, or when enough stars are held; otherwise it
 * opens menuPopupName.
 */
using UnityEngine;
using IAP;

public class StarOrIAPCondition : ButtonCondition {
	
	public IAPItemID itemID;
	public string menuPopupName;
	private int requiredStars;

	public StarOrIAPCondition() {

	}

	protected void Start() {
		requiredStars = StoreManager.Instance.GetRequiredStarCount(itemID);
	}

	public override bool IsFullfiled() {
		// A negative required count closes the star route.
		if(StoreManager.Instance.ItemOrDependenciesPurchaseCheck(itemID) ||
			(requiredStars >= 0 && StoreManager.Instance.GetCurencyStarCount() >= requiredStars)) {
			return true;
		}
		MenuManager.Instance.OpenMenu(menuPopupName, true);
		return false;
	}
}
