/*
 * Opens the cloud info menu once, the first time the store currency count drops. Awake subscribes
 * only while the remote pref is 0 and IsInReview is true; the handler records the pref and
 * unsubscribes.
 */
using IAP;
using PluginAgents;
using UnityEngine;

public class OpenCloudPopupAfterFirstPurchase : MonoBehaviour
{
	private int lastCurrencyCount;

	public string infoMenuName = "CloudInfo";

	private void Awake()
	{
		int cloudInfoShown = RemotePrefsAgent.GetInt(PrefNamesInt.WasCloudInfoDisplayed.ToString());
		bool inReview = PluginManager.IsInReview();
		if (cloudInfoShown == 0 && inReview)
		{
			lastCurrencyCount = StoreManager.Instance.CurrencyCount;
			StoreManager.Instance.CurrencyCountChanged += HandleCurrencyCountChanged;
		}
	}

	private void OnDestroy()
	{
		StoreManager.Instance.CurrencyCountChanged -= HandleCurrencyCountChanged;
	}

	/// <summary>
	/// Only a decrease opens the menu: 50 then 30 opens it, while 30 then 80 just stores 80.
	/// </summary>
	private void HandleCurrencyCountChanged(int currencyCount)
	{
		if (currencyCount < lastCurrencyCount)
		{
			MenuManager.Instance.OpenMenu(infoMenuName);
			RemotePrefsAgent.SetInt(PrefNamesInt.WasCloudInfoDisplayed.ToString(), 1);
			StoreManager.Instance.CurrencyCountChanged -= HandleCurrencyCountChanged;
		}
		lastCurrencyCount = currencyCount;
	}
}
