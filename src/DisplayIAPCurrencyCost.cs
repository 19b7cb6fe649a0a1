/*
 * Writes the store currency cost of one IAP item into a label on Awake, on Refresh, and whenever
 * ItemID is assigned.
 */
using UnityEngine;

public class DisplayIAPCurrencyCost : MonoBehaviour 
{
    public Label label;
    public IAP.IAPItemID itemID;

    public IAP.IAPItemID ItemID
    {
        get
        {
            return itemID;
        }
        set
        {
            itemID = value;
            SetLabel();
        }
    }
    protected void Awake()
    {
        // Falls back to a Label on the same GameObject.
        if(label == null)
        {
            label = GetComponent<Label>();
        }
        SetLabel();
    }

    void SetLabel()
    {
        label.Text = IAP.StoreManager.Instance.GetItemCurrencyCost(itemID).ToString();
    }

    public void Refresh()
    {
        SetLabel();
    }
}
