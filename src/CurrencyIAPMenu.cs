using UnityEngine;
using IAP;

/// <summary>
/// The currency shop menu; IAPCondition opens it when an item can be bought with currency.
/// </summary>
public class CurrencyIAPMenu : MonoBehaviour {

	public static CurrencyIAPMenu Instance { get; private set; }

	void Awake() {
		Instance = this;
	}

	void OnDestroy() {
		if(Instance == this) {
			Instance = null;
		}
	}

	public void OpenMenu(IAPItemID itemID) {
		MenuManager.Instance.OpenMenu(name);
	}
}
