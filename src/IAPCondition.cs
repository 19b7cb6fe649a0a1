/*
 * Gates a button on an in-app item being owned, routing the press through menus before any store
 * purchase. TryFulfilling first turns a shown not-enough-currency popup into the currency shop,
 * then opens the currency purchase menu when it applies, and otherwise subscribes to store events
 * and requests the purchase. The handlers unsubscribe before reporting, and OnDestroy detaches
 * them too, so a destroyed object gets no callbacks.
 */
using UnityEngine;
using System.Collections;
using IAP;
using ParkingGame;

public class IAPCondition : ButtonConditionAsync
{
	public IAPItemID itemID;
	public bool informIfAlreadyPurchuased;

	/// <summary>
	/// Removing handlers that were never added does nothing for C# events, so this can run
	/// unconditionally.
	/// </summary>
	void OnDestroy () 
	{
        ChangeStoreHandlersAttachment ( false );
	}
	
	public override bool IsFullfiled ()
	{
		return StoreManager.Instance.ItemOrDependenciesPurchaseCheck( itemID );
	}
    
    /// <summary>
    /// True only when the currency menu singleton exists, its window is found by name, the item can
    /// be bought with currency, and that window isn't already open.
    /// </summary>
    bool CanOpenCurrencyMenu ()
    {
        if ( CurrencyIAPMenu.Instance != null )
        {
            MenuWindow currencyMenu = MenuManager.Instance.GetMenu( CurrencyIAPMenu.Instance.name );

            return StoreManager.Instance.CanPurchaseWithCurrency ( itemID ) && currencyMenu != null && currencyMenu.CurrentMenuState != MenuWindow.MenuState.Open;
        }
        
        return false;
    }

	public override void TryFulfilling ()
	{
        // A press while the not-enough-currency popup is on top swaps it for the currency shop and
        // starts no purchase.
        if ( MenuManager.Instance.CurrentPopupMenu != null && MenuManager.Instance.CurrentPopupMenu.name == "CommonCurrencyNotEnoughMenu" )
        {
            MenuManager.Instance.CloseMenu ( "CommonCurrencyNotEnoughMenu" );
            
            MenuManager.Instance.OpenMenu ( "Shop_Currency" );
            
            return;
        }
        
        
        if ( CanOpenCurrencyMenu () )
        {
            CurrencyIAPMenu.Instance.OpenMenu ( itemID );
        }
        else
        {
            ChangeStoreHandlersAttachment ( true );
            
            // informIfAlreadyPurchuased is passed to the store unchanged.
            StoreManager.Instance.TryPurchuase ( itemID, informIfAlreadyPurchuased );
        }
	}
    
    void ChangeStoreHandlersAttachment ( bool state )
    {
        if ( state )
        {
            StoreManager.Instance.InAppPurchuaseSuccess += HandleStoreManagerInstanceInAppPurchuaseSuccess;
            StoreManager.Instance.InAppPurchuaseFail += HandleStoreManagerInstanceInAppPurchuaseFail;
            
        }
        else 
        {
            StoreManager.Instance.InAppPurchuaseSuccess -= HandleStoreManagerInstanceInAppPurchuaseSuccess;
            StoreManager.Instance.InAppPurchuaseFail -= HandleStoreManagerInstanceInAppPurchuaseFail;
        }
    }
    void HandleStoreManagerInstanceInAppPurchuaseFail ( string obj )
    {
        ChangeStoreHandlersAttachment ( false );
        
        OnConditionFailedEvent();
    }
    
    void HandleStoreManagerInstanceInAppPurchuaseSuccess ( string obj )
    {
        ChangeStoreHandlersAttachment ( false );
        
        // Unity cannot start a coroutine on an inactive object, so then fulfilment is reported at
        // once without the frame delay.
        if ( gameObject.activeInHierarchy )
            StartCoroutine ( "WaitAndCallFullfilled" );
        else OnConditionFullfilled ();
    }
    
    IEnumerator WaitAndCallFullfilled ()
    {        
        // Waits two frames before reporting fulfilment.
        yield return StartCoroutine ( Util.WaitForFrames ( 2 ) );
        
        OnConditionFullfilled ();
    }
}
