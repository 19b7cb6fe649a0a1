/*
 * Keeps a count display in step with the store's stock of one game item. The count is refreshed on
 * Start and on every purchase or use event for that item.
 */
using UnityEngine;

public class DisplayGameItemCount : MonoBehaviour 
{
    public IAP.GameItemID itemID;
    public DisplayItemCount itemCountDisplay;

    void Start()
    {
        IAP.StoreManager.Instance.GameItemPurchased += HandleGameItemChange;
        IAP.StoreManager.Instance.GameItemUsed += HandleGameItemChange;
        SetItemCount();
    }

    void OnDestroy()
    {
        // The store instance is checked first because it may already be gone when this object is
        // destroyed.
        if (IAP.StoreManager.Instance != null)
        {
            IAP.StoreManager.Instance.GameItemPurchased -= HandleGameItemChange;
            IAP.StoreManager.Instance.GameItemUsed -= HandleGameItemChange;
        }
    }

    void HandleGameItemChange(IAP.GameItemID obj)
    {
        // Events for other items are ignored.
        if(obj == itemID)
        {
            SetItemCount();
        }
    }

    void SetItemCount()
    {
        itemCountDisplay.Count = IAP.StoreManager.Instance.GetGameItemCount(itemID);
    }
}
