/*
 * Gates a button on an item being owned, and when it isn't, buys it through the store singleton
 * and reports the outcome asynchronously. TryFulfilling subscribes to the store's success and fail
 * events, then either spends currency on the item directly or, when currency is short, buys the
 * currency pack chosen by GetLowestCurrencyPackAllowingToBuyItem. Each handler unsubscribes first,
 * so one store result ends one attempt, and success reports fulfilment one frame later.
 */
using UnityEngine;
using System.Collections;
using IAP;
using ParkingGame;

public class CurrencyOnlyCondition : ButtonConditionAsync
{
	public IAPItemID itemID;

	/// <summary>
	/// Set only in the shortfall branch, to the pack bought instead of the item.
	/// </summary>
	IAPItemID iapCurrencyPack;
	public override bool IsFullfiled()
	{
		if ( StoreManager.Instance.ItemOrDependenciesPurchaseCheck( itemID ) )
			return true;
		
		return false;
	}

	public override void TryFulfilling()
	{        
		if( StoreManager.Instance.CanAffordCurrencyPurchase ( itemID ) )
		{            
            // Subscribing before the purchase call means a result raised synchronously inside
            // TryCurrencyPurchase still reaches the handlers.
            ChangeStoreHandlersAttachment ( true );
            
            StoreManager.Instance.TryCurrencyPurchase ( itemID );
        }
		else
        {
            iapCurrencyPack = StoreManager.Instance.GetLowestCurrencyPackAllowingToBuyItem( itemID );
            
            ChangeStoreHandlersAttachment ( true );
            
            StoreManager.Instance.TryPurchuase ( iapCurrencyPack );
           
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

    
    /// <summary>
    /// The string argument is ignored, and any failure reports the condition as failed.
    /// </summary>
    void HandleStoreManagerInstanceInAppPurchuaseFail ( string obj )
    {
        ChangeStoreHandlersAttachment ( false );
        
        OnConditionFailedEvent();
    }

    void HandleStoreManagerInstanceInAppPurchuaseSuccess ( string obj )
    {
        ChangeStoreHandlersAttachment ( false );
        
        CoroutineHost.HostCoroutine ( WaitAndCallFullfilled () );
    }

    IEnumerator WaitAndCallFullfilled ()
    {
        // The one-frame wait is hosted by CoroutineHost rather than by this component.
        yield return CoroutineHost.HostCoroutine ( Util.WaitForFrames ( 1 ) );
        
        OnConditionFullfilled ();
    }
}
