/*
 * Runs the vehicle-unlock purchase dialogs. The static Open methods look up a vehicle's IAP item,
 * store the vehicle in the static vehicleType field, and open either the "enough" or the "not
 * enough currency" menu by name, depending on whether the player can afford the item. The
 * component listens to MenuManager open and close events for its two MenuWindow references. It
 * attaches store handlers only while the matching menu is open and detaches them on close and on
 * destroy. Outcomes are reported through three static events: vehicle bought, currency pack
 * covering it bought, or dialog cancelled.
 */
using UnityEngine;
using System;
using IAP;
using Garage;

public class CurrencyMenus : MonoBehaviour
{
    /// <summary>
    /// OpenCommon uses the Common pair of names, OpenEndScreen uses the EndScreen pair, and
    /// CloseAll closes all four.
    /// </summary>
    public static readonly string CommonEnoughCurrencyMenuName = "CommonCurrencyEnoughMenu";
    public static readonly string CommonNotEnoughCurrencyMenuName = "CommonCurrencyNotEnoughMenu";                    
    public static readonly string EndScreenEnoughCurrencyMenuName = "EndScreenCurrencyEnoughMenu";
    public static readonly string EndScreenNotEnoughCurrencyMenuName = "EndScreenCurrencyNotEnoughMenu";
    

    public MenuWindow EnoughCurrencyMenu;
    public MenuWindow NotEnoughCurrencyMenu;
    /// <summary>
    /// Set by the Open methods before the menu opens, so the open handlers below read the requested
    /// vehicle.
    /// </summary>
    public static VehicleType vehicleType;
    public static VehicleType vehicleToShowOnMissionList = (VehicleType)(-1);

    public DisplayIAPCurrencyCost notEnoughCurrencyIAPCurrencyCount;
    public CurrencyOnlyCondition unlockCarCurrencyCondition;
    public DisplayIAPCurrencyCost unlockCarDisplayIAPCurrencyCount;
    public Transform imagesParent;
    public IAPCondition buyCoinsPackIAPCondition;
	public Label vehicleNameTxt;


        
    /// <summary>
    /// Filled by TryGetValue when either menu opens; the purchase and currency handlers read it
    /// later.
    /// </summary>
    private IAPItemID currentIAP;

    public static event Action SpecificGarageVehicleBought;

    void OnSpecificGarageVehicleBought()
    {
        if (SpecificGarageVehicleBought != null)
        {
            SpecificGarageVehicleBought();
        }
    }
    
    public static event Action CurrencyPackContainingSpecificGarageVehicleBought;

    void OnCurrencyPackContainingSpecificGarageVehicleBought ()
    {
        if (CurrencyPackContainingSpecificGarageVehicleBought != null)
        {
            CurrencyPackContainingSpecificGarageVehicleBought();
        }                 
    }
    
    public static event Action NothingBought;
    
    void OnNothingBought ()
    {
        if (NothingBought != null)
        {
            NothingBought();
        }           
    }
    
    /// <summary>
    /// If the vehicle has no entry in vehiclesToIAPsMap, no menu opens and vehicleType keeps its
    /// previous value.
    /// </summary>
    public static void OpenCommon(VehicleType vehicleType)
    {
        IAPItemID id;
        if (IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out id))
        {
            CurrencyMenus.vehicleType = vehicleType;
		    if (StoreManager.Instance.CanAffordCurrencyPurchase(id))
		    {
			    MenuManager.Instance.OpenMenu(CommonEnoughCurrencyMenuName);
		    }
		    else
		    {
			    MenuManager.Instance.OpenMenu(CommonNotEnoughCurrencyMenuName);
		    }		
        }
    }
    
    /// <summary>
    /// Same as OpenCommon, except that it opens the EndScreen menu names.
    /// </summary>
    public static void OpenEndScreen(VehicleType vehicleType)
    {
        IAPItemID id;
        if (IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out id))
        {
            CurrencyMenus.vehicleType = vehicleType;            
            if (StoreManager.Instance.CanAffordCurrencyPurchase(id))
            {
                MenuManager.Instance.OpenMenu(EndScreenEnoughCurrencyMenuName);
            }
            else
            {
                MenuManager.Instance.OpenMenu(EndScreenNotEnoughCurrencyMenuName);
            }
        }
    }
    
    /// <summary>
    /// Does nothing when no MenuManager instance exists.
    /// </summary>
    public static void CloseAll()
    {
        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.CloseMenu(CommonEnoughCurrencyMenuName);
            MenuManager.Instance.CloseMenu(CommonNotEnoughCurrencyMenuName);
            MenuManager.Instance.CloseMenu(EndScreenEnoughCurrencyMenuName);
            MenuManager.Instance.CloseMenu(EndScreenNotEnoughCurrencyMenuName);
        }
    }

    /// <summary>
    /// Every CloseMenuCommand under this object also reports NothingBought when its button is
    /// released.
    /// </summary>
    void Start()
    {
        MenuManager.Instance.MenuOpen += HandleMenuOpen;
        MenuManager.Instance.MenuClose += HandleMenuClose;

        foreach (var closeCommand in GetComponentsInChildren<CloseMenuCommand>())
        {
            closeCommand.GetComponent<Button>().ButtonUp += CancelButtonClicked;
        }
    }

    /// <summary>
    /// Comparing against this component's own windows means open and close events for unrelated
    /// menus are ignored.
    /// </summary>
    void HandleMenuOpen(MenuWindow obj)
    {
        if (obj == EnoughCurrencyMenu)
        {
            EnoughCurrencyMenuOpen();
        }
        else if (obj == NotEnoughCurrencyMenu)
        {
            NotEnoughCurrencyMenuOpen();
        }
    }

    void HandleMenuClose(MenuWindow obj)
    {
        if (obj == EnoughCurrencyMenu)
        {
            EnoughCurrencyMenuClose();
        }
        else if (obj == NotEnoughCurrencyMenu)
        {
            NotEnoughCurrencyMenuClose();
        }
    }

    void CancelButtonClicked(Button button)
    {
        OnNothingBought();
    }
    
	/// <summary>
	/// Uses the alias from SetGarageVehicleName when one exists, otherwise the enum member's name.
	/// </summary>
	public void changeVehicleTxt(VehicleType obj)
	{
		if (SetGarageVehicleName.aliases.ContainsKey(obj))
			vehicleNameTxt.Text = SetGarageVehicleName.aliases[obj];
		else
			vehicleNameTxt.Text = obj.ToString();
	}

    void EnoughCurrencyMenuOpen()
    {
        // The subscription is made before the lookup, so it stays active even if the lookup fails;
        // EnoughCurrencyMenuClose removes it.
        StoreManager.Instance.InAppPurchuaseSuccess += EnoughCurrencyInAppSuccess;

        if(IAPStoreData.vehiclesToIAPsMap.TryGetValue (vehicleType, out currentIAP))
        {
            unlockCarCurrencyCondition.itemID = currentIAP;
            unlockCarDisplayIAPCurrencyCount.itemID = currentIAP;
            unlockCarDisplayIAPCurrencyCount.Refresh ();  
			changeVehicleTxt(vehicleType);
            if (imagesParent != null)
			{
                // Only the child whose GameObject name equals vehicleType.ToString() stays active;
                // if no child matches, all are hidden.
                foreach (Transform image in imagesParent)
				{
					if(image.name == vehicleType.ToString())
					{
						image.gameObject.SetActive(true);
					}
					else
					{
						image.gameObject.SetActive(false);
					}
					
				}
			}
		}
    }

    void EnoughCurrencyMenuClose()
    {
        if (StoreManager.Instance != null)
        {
            StoreManager.Instance.InAppPurchuaseSuccess -= EnoughCurrencyInAppSuccess;
        }
    }

    /// <summary>
    /// obj is the identifier of the item just bought, compared as a string against currentIAP.
    /// </summary>
    void EnoughCurrencyInAppSuccess(string obj)
    {
        // Close menus
        if (StoreManager.Instance.ItemOrDependenciesPurchaseCheck(currentIAP))
        {
            MenuManager.Instance.CloseMenu(EnoughCurrencyMenu);
        }

        // Any identifier other than the vehicle's own item is treated as a currency pack purchase.
        if (obj != currentIAP.ToString())
        {
            // Acquired coins pack containing specific garage vehicle
            OnCurrencyPackContainingSpecificGarageVehicleBought();
        }
        else
        {
            // The bought vehicle becomes the current one only outside gameplay or on the end-game
            // screen; otherwise only the event is raised.
            if(ParkingGame.Gameplay.GameManager.Instance == null || 
               ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.EndGameScreen)
            {
                GarageConfigDataManager.Instance.Config.CurrentVehicleType = vehicleType;
            }
            // Acquired specific garage vehicle
            OnSpecificGarageVehicleBought();
        }        
    }

    /// <summary>
    /// Both store subscriptions stay until NotEnoughCurrencyMenuClose runs.
    /// </summary>
    void NotEnoughCurrencyMenuOpen()
    {
        StoreManager.Instance.CurrencyCountChanged += HandleCurrencyCountChanged;
        StoreManager.Instance.InAppPurchuaseSuccess += NotEnoughCurrencyInAppSuccess;
        
        if(IAPStoreData.vehiclesToIAPsMap.TryGetValue (vehicleType, out currentIAP))
        {
			changeVehicleTxt(vehicleType);
            // The coin-pack button is pointed at the cheapest currency pack that still lets the
            // player afford the item.
            buyCoinsPackIAPCondition.itemID = StoreManager.Instance.GetLowestCurrencyPackAllowingToBuyItem(currentIAP);
            notEnoughCurrencyIAPCurrencyCount.itemID = currentIAP;
            notEnoughCurrencyIAPCurrencyCount.Refresh ();  
        }
    }

    /// <summary>
    /// Runs on every currency change. Once the item becomes affordable, the menu swaps to the
    /// enough-currency window. Its MenuClose and MenuOpen events come back through HandleMenuClose
    /// and HandleMenuOpen, which swap the store subscriptions.
    /// </summary>
    void HandleCurrencyCountChanged(int obj)
    {        
        if (StoreManager.Instance.CanAffordCurrencyPurchase(currentIAP))
        {
            MenuManager.Instance.CloseMenu(NotEnoughCurrencyMenu);
            MenuManager.Instance.OpenMenu(EnoughCurrencyMenu);
        }
    }

    void NotEnoughCurrencyMenuClose()
    {
        if (StoreManager.Instance != null)
        {
            StoreManager.Instance.InAppPurchuaseSuccess -= NotEnoughCurrencyInAppSuccess;
            StoreManager.Instance.CurrencyCountChanged -= HandleCurrencyCountChanged;
        }
    }

    /// <summary>
    /// Success is judged by the purchase state of currentIAP, whatever item was bought; the event
    /// fires before the menu closes.
    /// </summary>
    void NotEnoughCurrencyInAppSuccess(string iapID)
    {   
        if (StoreManager.Instance.ItemOrDependenciesPurchaseCheck(currentIAP))
        {
            // Acquired coins pack containing specific garage vehicle
            OnCurrencyPackContainingSpecificGarageVehicleBought();
                
            MenuManager.Instance.CloseMenu(NotEnoughCurrencyMenu);
        }
    }

    /// <summary>
    /// Both close handlers run unconditionally; removing a delegate that was never added to a C#
    /// event has no effect.
    /// </summary>
    void OnDestroy()
    {
        EnoughCurrencyMenuClose();
        NotEnoughCurrencyMenuClose();

        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.MenuClose -= HandleMenuClose;
            MenuManager.Instance.MenuOpen -= HandleMenuOpen;
        }

        var closeCommands = GetComponentsInChildren<CloseMenuCommand>();

        foreach (var closeCommand in closeCommands)
        {
            // The Button is checked here because children may lack one at teardown.
            if (closeCommand.GetComponent<Button>() != null)
            {
                closeCommand.GetComponent<Button>().ButtonUp -= CancelButtonClicked;
            }
        }
    }
}
