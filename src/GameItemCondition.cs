/*
 * A condition that is met while the store reports at least one itemID held.
 */
using UnityEngine;
using IAP;

public class GameItemCondition : ButtonCondition {

	public GameItemID itemID;

	public GameItemCondition() {

	}

	public override bool IsFullfiled() {
		if(IAP.StoreManager.Instance.GetGameItemCount(itemID) > 0) {
			return true;
		}
		return false;
	}
}
