/*
 * Shows a currency reward, scaled by the latest unlocked vehicle, on a set of count displays and
 * writes the same amount into a currency command. Once application initialization has finished,
 * the base amount is read from a remote parameter. Every successful in-app purchase recomputes the
 * scaled amount.
 */
using UnityEngine;

public class DisplayCurrencyRewardCount : MonoBehaviour
{
    public DisplayItemCount[] itemCountDisplay;
    public AddCurrencyCommand addCurrencyCommand;
    public int currencyReward = 1;

    void Start()
    {
        IAP.StoreManager.Instance.InAppPurchuaseSuccess += HandleInAppPurchuaseSuccess;

        UpdateCurrencyCountComponents();
        // If initialization already happened, the remote value is read now; otherwise the read
        // waits for the initialization event.
        if(ApplicationInitialization.IsInitialized)
        {
            CheckRemoteCount();
        }
        else
        {
            ApplicationInitialization.InitializedEvent += HandleInit;
        }
    }

    void HandleInAppPurchuaseSuccess(string obj)
    {
        UpdateCurrencyCountComponents();
    }

    protected void OnDestroy()
    {
        ApplicationInitialization.InitializedEvent -= HandleInit;
        IAP.StoreManager.Instance.InAppPurchuaseSuccess -= HandleInAppPurchuaseSuccess;

    }

    void HandleInit()
    {
        // Unsubscribes first, so the remote value is read only once.
        ApplicationInitialization.InitializedEvent -= HandleInit;
        CheckRemoteCount();
    }

    void CheckRemoteCount()
    {
        currencyReward = PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.VIDEO_AD_CURRENCY_REWARD, currencyReward);
        UpdateCurrencyCountComponents();
    }

    void UpdateCurrencyCountComponents()
    {
        // For example, a reward of 1 with latest unlocked vehicle index 2 gives 1 × 3 = 3.
        addCurrencyCommand.currencyCount = currencyReward * (ShowCurrencyPopupAtEndScreen.LatestUnlockedVehicleIndex() + 1);
        if (itemCountDisplay.Length > 0)
        {
            for (int i = 0; i < itemCountDisplay.Length; i++)
            {
                // Empty slots in the display array are skipped.
                if (itemCountDisplay[i] != null)
                {
                    itemCountDisplay[i].Count = currencyReward * (ShowCurrencyPopupAtEndScreen.LatestUnlockedVehicleIndex() + 1);
                }
            }
        }
    }
}
