using System;
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Scoring;
using PluginAgents;
using UnityEngine;

namespace IAP
{
    /// <summary>
    /// Constructed only through Instance; the constructor subscribes to static PluginManager and
    /// RemotePrefsAgent events, so a second instance would receive every plugin callback as well.
    /// </summary>
    public class StoreManager
    {
        /// <summary>
        /// Set true when a purchase flow starts and false on restore or when ClearPurchaseData
        /// runs.
        /// </summary>
        private bool showPurchuasePopups;

        /// <summary>
        /// Guards against overlapping purchases: TryPurchuase and ForceUnlockIAP return early while
        /// it is true, and every completion, cancel or failure handler resets it.
        /// </summary>
        private bool isPurchasing;
        /// <summary>
        /// True between calling PluginManager.InitInapps and either init callback, so repeated
        /// InitInApps calls do not start a second initialisation.
        /// </summary>
        private bool isInitializing;

        /// <summary>
        /// Star count before the latest SetCurencyStarCount; together with currentStarCount it
        /// detects requirements that were just crossed.
        /// </summary>
        private int previousStarCount;
        private int currentStarCount;

        /// <summary>
        /// Offer wall variant used when requesting points or opening the wall without an explicit
        /// variant.
        /// </summary>
        private string offerWallVariant = "DEFAULT_WALL";

        /// <summary>
        /// Popups for the purchase in progress; the fail popup is shown by
        /// HandlePluginManagerPurchaseInappFailEvent, and all three are nulled by
        /// ClearPurchaseData.
        /// </summary>
        private PopupContent currentPopupFail;
        private PopupContent currentPopupSuccess;
        private PopupContent currentPopupQuestion;
        /// <summary>
        /// Item id of the flow in progress; ShowPopup reads its display name, so it must be set
        /// before any popup is shown.
        /// </summary>
        private PurchuaseReques currentPurchuaseRequest;

        /// <summary>
        /// Shop state loaded through StoreDataManager; every change to it is written back with
        /// SaveStoreData.
        /// </summary>
        private ShopData storeData;
        private static StoreManager instance;

        public event Action<string> InAppPurchuaseStoreKitStarted;
        /// <summary>
        /// Public raisers let other code fire these events; the null check skips invocation when
        /// nothing is subscribed.
        /// </summary>
        public void OnInAppPurchuaseStoreKitStarted(string iapID) {
            if (InAppPurchuaseStoreKitStarted != null) {
                InAppPurchuaseStoreKitStarted(iapID);
            }
        }

        public event Action<string> InAppPurchuaseStarted;
        public void OnInAppPurchuaseStarted(string iapID) {
            if (InAppPurchuaseStarted != null) {
                InAppPurchuaseStarted(iapID);
            }
        }

        public event Action<string> InAppPurchuaseSuccess;
        public void OnInAppPurchaseSuccess(string iapID) {
            if (InAppPurchuaseSuccess != null) {
                InAppPurchuaseSuccess(iapID);
            }
        }

        public event Action<string> InAppPurchuaseFail;
        public void OnInAppPutchuaseFail(string iapID) {
            if (InAppPurchuaseFail != null) {
                InAppPurchuaseFail(iapID);
            }
        }

        public event Action RestoreSuccess;
        public void OnRestoreSuccess(){
            if (RestoreSuccess != null) {
                RestoreSuccess();
            }
        }

        public event Action RestoreFail;
        public void OnRestoreFail(){
            if (RestoreFail != null) {
                RestoreFail();
            }
        }

        public event Action<string> ConsumableUsed;
        private void OnConsumableUsed(string itemID)
        {
            if (ConsumableUsed != null)
            {
                ConsumableUsed(itemID);
            }
        }

        public event Action<string> ConsumablePurchased;
        private void OnConsumablePurchased(string itemID)
        {
            if (ConsumablePurchased != null)
            {
                ConsumablePurchased(itemID);
            }
        }

        public event Action<GameItemID> GameItemUsed;
        private void OnGameItemUsed(GameItemID itemID)
        {
            if (GameItemUsed != null)
            {
                GameItemUsed(itemID);
            }
        }
        public event Action<GameItemID> GameItemPurchased;
        private void OnGameItemPurchased(GameItemID itemID)
        {
            if (GameItemPurchased != null)
            {
                GameItemPurchased(itemID);
            }
        }

        public event Action<int> CurrencyCountChanged;
        /// <summary>
        /// Passes the current balance so listeners need not read CurrencyCount themselves.
        /// </summary>
        private void OnCurrencyCountChanged()
        {
            if (CurrencyCountChanged != null)
            {
                CurrencyCountChanged(CurrencyCount);
            }
        }

        public event Action CurrencyEarningSuccess;
        private void OnCurrencyEarningSuccess()
        {
            if (CurrencyEarningSuccess != null)
            {
                CurrencyEarningSuccess();
            }
        }

        public event Action CurrencyEarningFail;
        private void OnCurrencyEarningFail()
        {
            if (CurrencyEarningFail != null)
            {
                CurrencyEarningFail();
            }
        }

        public event Action<IAPItemID> ItemUnlockedWithStars;
        private void OnItemUnlockedWithStars(IAPItemID itemID)
        {
            if (ItemUnlockedWithStars != null)
            {
                ItemUnlockedWithStars(itemID);
            }
        }

        public event Action StoreInitialized;
        /// <summary>
        /// Runs the one-time all-levels check before notifying listeners, so subscribers see levels
        /// already unlocked.
        /// </summary>
        private void OnStoreInitialized()
        {
            CheckForAllLevelsIAPUnlock();
            if (StoreInitialized != null)
            {
                StoreInitialized();
            }
        }
 
        public event Action StoreInitializationFailed;
        private void OnStoreInitializationFailed(){
            if (StoreInitializationFailed != null) {
                StoreInitializationFailed();
            }
        }

        /// <summary>
        /// Reading the star count first also seeds currentStarCount, so the first
        /// SetCurencyStarCount compares against the stored value rather than zero.
        /// </summary>
        public StoreManager()
        {
            previousStarCount = GetCurencyStarCount();

            storeData = StoreDataManager.LoadStoreData();

            PluginManager.PurchaseInappFailEvent += HandlePluginManagerPurchaseInappFailEvent;
            PluginManager.RestoreInappsSuccessfullEvent += HandlePluginManagerRestoreInappsSuccessfullEvent;
            PluginManager.RestoreInappsFailEvent += HandlePluginManagerRestoreInappsFailEvent;
            PluginManager.InitInappsSuccessfullEvent += HandlePluginManagerInitInappsSuccessfullEvent;
            PluginManager.InitInappsFailEvent += HandlePluginManagerInitInappsFailEvent;

            PluginManager.EarnPointsByOfferWallEvent += HandleEarnPointsByOfferWallEvent;
            PluginManager.FailWhileShowingOfferWallEvent += HandleFailWhileShowingOfferWallEvent;
            PluginManager.GetAllOfferWallPointsEvent += HandleGetAllOfferWallPointsEvent;

            // Reloads shop data whenever remote prefs arrive, so the balance reflects the latest
            // stored values.
            PluginAgents.RemotePrefsAgent.RemotePrefsLoadedHandler += LoadStoreData;

            // Runs on every construction, so the per-item ad counter defaults in PlayerPrefs are
            // rewritten at each launch.
            InitAdsCounts();
        }

        public bool IsInitialized { get; private set; }

        public int CurrencyCount
        {
            get
            {
                return storeData.CurrencyCount;
            }
            // Writes and notifies only when the value actually changes; setting the same balance
            // does not save or raise CurrencyCountChanged.
            private set
            {
                if (storeData.CurrencyCount != value)
                {
                    storeData.CurrencyCount = value;
                    SaveStoreData();
                    OnCurrencyCountChanged();
                }
            }
        }

        public void InitInApps()
        {
            // Shop data is reloaded only when at least one currency cost table has entries.
            if (IAPStoreData.gameItemCurrencyCost.Count + IAPStoreData.iapCurrencyCost.Count > 0)
            {
                storeData = StoreDataManager.LoadStoreData();
            }

            CheckForAllLevelsIAPUnlock();

            // Init is requested only once; a call made while initialised or still initialising
            // only logs, but the offer wall points request below still goes out every time.
            if (!IsInitialized && !isInitializing){
                isInitializing = true;
                // Every IAPItemID name is passed to the plugin as the product list.
                PluginManager.InitInapps(Enum.GetNames(typeof(IAPItemID)));
            } else {
                Debug.Log("DON'T START INITIALIZING IsInitialized = "+IsInitialized + " : isInitializing = "+isInitializing);
            }
            PluginManager.GetOfferWallPoints(offerWallVariant);
        }

        /// <summary>
        /// Dims the screen and shows the activity view; both restore handlers hide the activity
        /// view and undim once their popup is dismissed.
        /// </summary>
        public void Restore()
        {
            showPurchuasePopups = false;
            PluginManager.RestoreInapps();
            LockScreen();
            EtceteraWrapper.ShowActivityView();
        }

        public void TryPurchuase(IAPItemID iapID) {
            TryPurchuase(iapID, false);
        }

        public void TryPurchuase(IAPItemID iapID, bool informIfAlreadyPurchuased) {
            TryPurchuase(iapID.ToString(), informIfAlreadyPurchuased);
        }

        public void TryPurchuase(string iapID, bool informIfAlreadyPurchuased) {
            TryPurchuase(iapID, PopupContent.contentPurchuaseQuery, PopupContent.contentPurchuaseFail, PopupContent.contentPurchuaseSuccess, informIfAlreadyPurchuased);
        }

        public void TryPurchuase(IAPItemID iapID, PopupContent popupQuestion, PopupContent popupFail, PopupContent popupSuccess, bool informIfAlreadyPurchuased) {
            TryPurchuase(iapID.ToString(), popupQuestion, popupFail, popupSuccess, informIfAlreadyPurchuased);
        }

        /// <summary>
        /// All TryPurchuase overloads end here. The first check makes concurrent calls return
        /// silently, so a caller gets no event when a purchase is already running.
        /// </summary>
        public void TryPurchuase(string iapID, PopupContent popupQuestion, PopupContent popupFail, PopupContent popupSuccess, bool informIfAlreadyPurchuased)
        {
            Debug.Log("TryPurchuase:" + iapID);
            if (isPurchasing)
            {
                Debug.Log("PURCHASE ALREADY IN PROGRESS");
                return;
            }
            isPurchasing = true;

            // Show popups
            showPurchuasePopups = true;
            currentPurchuaseRequest = new PurchuaseReques(iapID, string.Empty);

            // Consumables can be bought repeatedly; a non-consumable with a recorded purchase
            // skips the flow and is reported as a success straight away.
            if (ItemPurchuaseCheck(iapID) == false || IsConsumable(iapID))
            {        
                currentPopupFail = popupFail;
                currentPopupSuccess = popupSuccess;
                // The dim set here is removed by the success handler, the cancel branch of the
                // question popup, or the popup that follows a failure.
                LockScreen();
                ProcessPurchase();
            }
            else
            {
                if(informIfAlreadyPurchuased){
                    ShowPopup (PopupContent.contentPurchuaseAlreadyDone);
                }
                // The flag is cleared before raising success so listeners can start another
                // purchase from their handler.
                isPurchasing = false;
                OnInAppPurchaseSuccess (currentPurchuaseRequest.iapID);
            }
        }

        public void ForceUnlockFakeIAP(IAPItemID iapID) {
            ForceUnlockFakeIAP(iapID.ToString());
        }
        /// <summary>
        /// Unlocks through the plugin and raises success without touching isPurchasing, the screen
        /// lock or purchase history.
        /// </summary>
        public void ForceUnlockFakeIAP(string iapID) {
            if (ItemPurchuaseCheck(iapID) == false || IsConsumable(iapID))
            {      
                UnlockInapp(iapID);
                OnInAppPurchaseSuccess(iapID);
            }
        }

        /// <summary>
        /// Like TryPurchuase but skips the question popup and unlocks through the plugin directly;
        /// in the unlock branch isPurchasing stays true and currentPurchuaseRequest stays set until
        /// the caller's own reset or ClearPurchaseData clears them.
        /// </summary>
        public void ForceUnlockIAP(string iapID)
        {
            if (isPurchasing)
            {
                Debug.Log("PURCHASE ALREADY IN PROGRESS");
                return;
            }
            isPurchasing = true;

            // Show popups
            showPurchuasePopups = true;
            currentPurchuaseRequest = new PurchuaseReques(iapID, string.Empty);

            if (ItemPurchuaseCheck(iapID) == false || IsConsumable(iapID))
            {        
                currentPopupFail = PopupContent.contentPurchuaseFail;
                currentPopupSuccess = PopupContent.contentPurchuaseSuccess;
                UnlockInapp(iapID);
            }
            else
            {
                isPurchasing = false;
                OnInAppPurchaseSuccess (currentPurchuaseRequest.iapID);
            }
        }

        private void UnlockInapp(string iapID)
        {
            PluginManager.UnlockInapp(iapID);
        }

        public bool ItemPurchuaseCheck(IAPItemID iapID)
        {
            return ItemPurchuaseCheck(iapID.ToString(), false);
        }

        public bool ItemPurchuaseCheck(IAPItemID iapID, bool checkLocked)
        {
            return ItemPurchuaseCheck(iapID.ToString(), checkLocked);
        }

        public bool ItemPurchuaseCheck(string iapID)
        {
            return ItemPurchuaseCheck(iapID, false);
        }

        /// <summary>
        /// The result depends only on consumability and the stored purchase count: consumables
        /// always give false, and a non-consumable gives true once IncreaseItemPurchaseCountHistory
        /// has run for it.
        /// </summary>
        public bool ItemPurchuaseCheck(string iapID, bool checkLocked)
        {
            return !IsConsumable(iapID) && storeData.GetItemPurchaseHistory(iapID).PurchaseCount > 0;
        }

        /// <summary>
        /// Consumables use the stored purchase history; non-consumables ask the plugin, and when
        /// checkLocked is set after application initialisation the plugin's lock state decides
        /// instead of the real-money record.
        /// </summary>
        public bool ItemRealPurchuaseCheck(string iapID, bool checkLocked)
        {
            if (IsConsumable(iapID))
            {
                return storeData.GetItemPurchaseHistory(iapID).PurchaseCount > 0;
            }
            else
            {
                if (!checkLocked)
                {
                    return PluginManager.InappBoughtForRealMoney(iapID);
                }
                if (ApplicationInitialization.IsInitialized)
                {
                    return !PluginManager.IsInappLock(iapID);
                }
                return PluginManager.InappBoughtForRealMoney(iapID);
            }
        }

        public bool InappDefined(string iapID)
        {
            // Checks for null or empty first, because Enum.IsDefined throws on a null value; names
            // must match an IAPItemID member exactly.
            return !string.IsNullOrEmpty(iapID) && Enum.IsDefined(typeof(IAPItemID), iapID);
        }

        public bool ItemOrDependenciesPurchaseCheck(string iapID)
        {
            return InappDefined(iapID) && ItemOrDependenciesPurchaseCheck((IAPItemID)Enum.Parse(typeof(IAPItemID), iapID));
        }

        public bool ItemOrDependenciesPurchaseCheck(IAPItemID iapID)
        {
            return ItemOrDependenciesPurchaseCheck(iapID, false);
        }

        /// <summary>
        /// Looks one level deep: an item counts as owned when it, or any item listed for it in
        /// iapUnlockDependencies, is owned; dependencies of dependencies are not followed.
        /// </summary>
        public bool ItemOrDependenciesPurchaseCheck(IAPItemID iapID, bool checkXML)
        {
            if (!ItemPurchuaseCheck(iapID, checkXML))
            {
                IAPItemID[] array;
                if (IAPStoreData.iapUnlockDependencies.TryGetValue(iapID, out array))
                {
                    for (int i = 0; i < array.Length; ++i)
                    {
                        if (ItemPurchuaseCheck(array[i], checkXML))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tests only whether dependencyID appears in itemID's direct dependency list, without
        /// checking ownership.
        /// </summary>
        public bool ItemDependencyCheck(IAPItemID itemID, IAPItemID dependencyID)
        {
            IAPItemID[] array;
            if (IAPStoreData.iapUnlockDependencies.TryGetValue(itemID, out array))
            {
                for (int i = 0; i < array.Length; ++i)
                {
                    if (array[i] == dependencyID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An item is consumable exactly when it has a pack size entry.
        /// </summary>
        public bool IsConsumable(IAPItemID iapID)
        {
            return IAPStoreData.consumablePackSize.ContainsKey(iapID);
        }

        public bool IsConsumable(string iapID)
        {
            // The name must match an enum member exactly; a null id reaches Enum.IsDefined and
            // throws.
            return Enum.IsDefined(typeof(IAPItemID), iapID) && IsConsumable((IAPItemID)Enum.Parse(typeof(IAPItemID), iapID));
        }

        public int GetConsumableItemsCount(string iapID)
        {
            if (!Enum.IsDefined(typeof(IAPItemID), iapID))
            {
                return 0;
            }
            return GetConsumableItemsCount((IAPItemID)Enum.Parse(typeof(IAPItemID), iapID));
        }

        /// <summary>
        /// Reads the remaining count from remote prefs under the item's name; zero or negative
        /// stored values are reported as 0.
        /// </summary>
        public int GetConsumableItemsCount(IAPItemID iapID)
        {
            if (!IsConsumable(iapID))
            {
                return 0;
            }
            int currentItemCount = RemotePrefsAgent.GetInt(iapID.ToString());
            if (currentItemCount > 0)
            {
                return currentItemCount;
            }
            return 0;
        }

        public int GetConsumablePackSize(string iapID)
        {
            if (!Enum.IsDefined(typeof(IAPItemID), iapID))
            {
                return 0;
            }
            return GetConsumablePackSize((IAPItemID)Enum.Parse(typeof(IAPItemID), iapID));
        }

        /// <summary>
        /// Returns 0 for items without a pack size entry, which is also every non-consumable.
        /// </summary>
        public int GetConsumablePackSize(IAPItemID iapID)
        {
            int packSize;
            if (IAPStoreData.consumablePackSize.TryGetValue(iapID, out packSize))
            {
                return packSize;
            }
            return 0;
        }

        /// <summary>
        /// Does nothing when nothing is left; otherwise stores one less and raises ConsumableUsed,
        /// so the count never goes below zero through this method.
        /// </summary>
        public void UseConsumableItem(IAPItemID iapID)
        {
            int itemCount = GetConsumableItemsCount(iapID);
            if (itemCount > 0)
            {
                itemCount--;
                RemotePrefsAgent.SetInt(iapID.ToString(), itemCount);
                OnConsumableUsed(iapID.ToString());
            }
        }

        #region Purchase methods

        /// <summary>
        /// The question popup comes from popupQuestions; items without an entry go straight to
        /// CallStore. With a popup, the button click handler is subscribed before showing it so the
        /// answer cannot be missed.
        /// </summary>
        private void ProcessPurchase()
        {
            currentPopupQuestion = SetPopupQuestion(currentPurchuaseRequest.iapID);

            if (currentPopupQuestion != null)
            {
                PluginManager.PopupButtonClickEvent += HandlePluginManagerPopupButtonClickEvent;
                OnInAppPurchuaseStarted(currentPurchuaseRequest.iapID);
                ShowPopup(currentPopupQuestion);
            }
            else
            {
                CallStore();
            }
        }

        /// <summary>
        /// Passes true directly to the success handler without waiting for a store callback.
        /// </summary>
        private void CallStore()
        {
            EtceteraWrapper.ShowActivityView();
            HandlePluginManagerPurchaseInappSucesfullEvent(currentPurchuaseRequest.iapID,true);
        }

        public string GetItemFormattedPrice(IAPItemID itemID){
            return PluginManager.GetInappFormattedPrice(itemID.ToString());
        }
        public string GetItemDisplayName(IAPItemID itemID){
            return itemID.ToString();
        }

        /// <summary>
        /// Resets every field of the current flow; callers read currentPurchuaseRequest before
        /// this, because it is null afterwards.
        /// </summary>
        private void ClearPurchaseData()
        {
            currentPopupSuccess = null;
            currentPopupFail = null;
            currentPopupQuestion = null;
            currentPurchuaseRequest = null;

            showPurchuasePopups = false;
        }

        /// <summary>
        /// One-shot handler that removes itself and its failure counterpart before resuming the
        /// purchase, so a later init event does not restart it.
        /// </summary>
        private void HandleInitInappsSuccessfullEvent()
        {
            PluginManager.InitInappsSuccessfullEvent -= HandleInitInappsSuccessfullEvent;
            PluginManager.InitInappsFailEvent -= HandleInitInappsFailedEvent;
            EtceteraWrapper.HideActivityView();
            ProcessPurchase();
        }

        /// <summary>
        /// Subscribes the closing handler before showing the popup so the dim is removed when the
        /// player dismisses it.
        /// </summary>
        private void HandleInitInappsFailedEvent()
        {
            PluginManager.InitInappsSuccessfullEvent -= HandleInitInappsSuccessfullEvent;
            PluginManager.InitInappsFailEvent -= HandleInitInappsFailedEvent;
            PluginManager.PopupButtonClickEvent += HandleNotReadyPopupClosed;
            EtceteraWrapper.HideActivityView();
            ShowPopup(PopupContent.storeNotReady);
            isPurchasing = false;
        }

        /// <summary>
        /// Clearing isInitializing lets a later InitInApps retry only if IsInitialized is false,
        /// which this handler never leaves.
        /// </summary>
        private void HandlePluginManagerInitInappsSuccessfullEvent()
        {
            Debug.Log("INIT INAPPS WAS SUCCESS");

            IsInitialized = true;
            isInitializing = false;

            OnStoreInitialized();
        }

        /// <summary>
        /// Clearing isInitializing allows the next InitInApps call to try again.
        /// </summary>
        private void HandlePluginManagerInitInappsFailEvent()
        {
            Debug.Log("INIT INAPPS FAILED");
            IsInitialized = false;
            isInitializing = false;

            OnStoreInitializationFailed();
        }

        private void HandlePluginManagerRestoreInappsSuccessfullEvent()
        {
            Debug.Log("HandlePluginManagerRestoreInappsSuccessfullEvent ");

            PluginManager.ShowPopup(
                PopupContent.restoreSuccess.title,
                PopupContent.restoreSuccess.message,
                PopupContent.restoreSuccess.buttons);
            // Subscribed after the popup call, so the dim set by Restore is removed on the first
            // button click that follows.
            PluginManager.PopupButtonClickEvent += DisableScreenLockAfterPopup;

            EtceteraWrapper.HideActivityView();
            OnRestoreSuccess();
        }

        private void HandlePluginManagerRestoreInappsFailEvent()
        {
            Debug.Log("HandlePluginManagerRestoreInappsFailEvent ");

            PluginManager.ShowPopup(
                PopupContent.restoreFail.title,
                PopupContent.restoreFail.message,
                PopupContent.restoreFail.buttons);
            PluginManager.PopupButtonClickEvent += DisableScreenLockAfterPopup;

            EtceteraWrapper.HideActivityView();
            OnRestoreFail();
        }

        /// <summary>
        /// Reached from CallStore; the value is the item id, which is handed to ADHelper as the
        /// reward video's identifier. The second argument is not read.
        /// </summary>
        private void HandlePluginManagerPurchaseInappSucesfullEvent(string value, bool s)
        {
            Debug.Log("HandlePluginManagerPurchaseInappSucesfullEvent " + value);

            EtceteraWrapper.HideActivityView();
            UnlockScreen();
            ADHelper.Instance.ShowRewardVideo(value);
            isPurchasing = false;
        }

        /// <summary>
        /// Counts down the item's ad counter and completes the purchase only when it runs out.
        /// Example: iap_currency_pack_10k starts at 3; the calls store 2, then 1, and the third
        /// gets 0, so the counter is reset to the default of 3 and the purchase is recorded. An
        /// item with no counter reads 0, becomes -1 and completes at once.
        /// </summary>
        public void ProcessInappSuccess(string itemID)
        {
            var isConsumable = IsConsumable(itemID);
            var adCounts = PlayerPrefs.GetInt(itemID + "_adcounts");
            adCounts--;

            Debug.Log("ProcessInappSuccess:" + itemID + " " + isConsumable + " " + adCounts);

            if (adCounts > 0)
            {
                PlayerPrefs.SetInt(itemID + "_adcounts", adCounts);
            }
            else
            {
                // Refills the counter from the stored default so the next purchase of the same
                // item needs the same number of calls.
                PlayerPrefs.SetInt(itemID + "_adcounts", PlayerPrefs.GetInt(itemID + "_adcounts_default"));
                storeData.IncreaseItemPurchaseCountHistory(itemID);
                SaveStoreData();

                // Check item packs and unlock dependencies
                CheckGameItemPack(itemID);
                CheckCurrencyPack(itemID);
                CheckLevelsUnlockedByVehicle(itemID);

                if (isConsumable)
                {
                    var itemCount = GetConsumableItemsCount(itemID);
                    var packSize = GetConsumablePackSize(itemID);
                    OnConsumablePurchased(itemID);
                }

                OnInAppPurchaseSuccess (itemID);
            }
            // These resets also clear the flag and request that ForceUnlockIAP may have set during
            // the vehicle check.
            isPurchasing = false;
            ClearPurchaseData();
        }

        private void ProcessInappSuccessAfterPopup(string s)
        {
            // One-shot handler: removes itself before unlocking the screen.
            PluginManager.PopupButtonClickEvent -= ProcessInappSuccessAfterPopup;
            UnlockScreen();
        }

        private void HandlePluginManagerPurchaseInappFailEvent(string value)
        {
            Debug.Log("HandlePluginManagerPurchaseInappFailEvent " + value);

            EtceteraWrapper.HideActivityView();
            // The dim stays on until the player dismisses this popup; SignalInappFailAfterPopup
            // then removes it and raises the fail event.
            ShowPopup(currentPopupFail);
            PluginManager.PopupButtonClickEvent += SignalInappFailAfterPopup;
            isPurchasing = false;
        }

        private void SignalInappFailAfterPopup(string s)
        {
            PluginManager.PopupButtonClickEvent -= SignalInappFailAfterPopup;
            // Reads the id before SignalInappFail clears the request; swapping the order would
            // pass a null reference.
            SignalInappFail(currentPurchuaseRequest.iapID);
            UnlockScreen();
        }

        private void SignalInappFail(string itemID)
        {
            ClearPurchaseData();
            OnInAppPutchuaseFail(itemID);
        }
        #endregion

        #region Currency purcahse methods

        public void TryEarnCurrency()
        {
            OpenOfferWall();
        }

        /// <summary>
        /// Applies only to items with a currency cost the balance covers. On success it deducts the
        /// price, unlocks the item, records it and runs the same pack and vehicle checks as a
        /// completed purchase.
        /// </summary>
        public bool TryCurrencyPurchase(IAPItemID itemID)
        {
            int itemPrice;
            if (IAPStoreData.iapCurrencyCost.TryGetValue(itemID, out itemPrice) && CurrencyCount >= itemPrice)
            {
                Debug.Log("TryCurrencyPurchase:" + itemID + " " + itemPrice);

                currentPurchuaseRequest = new PurchuaseReques(itemID.ToString(), string.Empty);

                CurrencyCount -= itemPrice;
                UnlockInapp(itemID.ToString());
                storeData.IncreaseItemPurchaseCountHistory(itemID.ToString());
                SaveStoreData();

                // Check item packs and unlock dependencies
                CheckGameItemPack(itemID);
                CheckCurrencyPack(itemID);
                CheckLevelsUnlockedByVehicle(itemID);

                OnInAppPurchaseSuccess (itemID.ToString());
                isPurchasing = false;
                ClearPurchaseData();
                return true;
            }

            // Reuses the plugin failure path, so the player sees currentPopupFail and the fail
            // event fires after the popup closes.
            HandlePluginManagerPurchaseInappFailEvent(itemID.ToString());
            return false;
        }

        public bool TryCurrencyPurchase(GameItemID itemID){
            return TryCurrencyPurchase(itemID, 1);
        }
        /// <summary>
        /// The unit price is multiplied by count: a price of 50 with count 3 needs a balance of at
        /// least 150 and deducts 150. Nothing happens when the item has no currency cost.
        /// </summary>
        public bool TryCurrencyPurchase(GameItemID itemID, int count)
        {
            int itemPrice;
            if (IAPStoreData.gameItemCurrencyCost.TryGetValue(itemID, out itemPrice) && CurrencyCount >= itemPrice * count)
            {
                CurrencyCount -= (itemPrice * count);
                AddGameItems(itemID, count);
                SaveStoreData();
                return true;
            }
            return false;
        }

        public bool CanAffordCurrencyPurchase(IAPItemID itemID)
        {
            int itemPrice;
            return IAPStoreData.iapCurrencyCost.TryGetValue(itemID, out itemPrice) && CurrencyCount >= itemPrice;
        }

        public bool CanAffordCurrencyPurchase(GameItemID itemID) {
            return CanAffordCurrencyPurchase(itemID, 1);
        }
        public bool CanAffordCurrencyPurchase(GameItemID itemID, int count)
        {
            int itemPrice;
            return IAPStoreData.gameItemCurrencyCost.TryGetValue(itemID, out itemPrice) && CurrencyCount >= itemPrice * count;
        }

        /// <summary>
        /// Gives 0 for items without a currency cost, because TryGetValue leaves the default value.
        /// </summary>
        public int GetItemCurrencyCost(IAPItemID itemID)
        {
            int itemPrice;
            IAPStoreData.iapCurrencyCost.TryGetValue(itemID, out itemPrice);
            return itemPrice;
        }

        public bool CanPurchaseWithCurrency(IAPItemID itemID){
            return IAPStoreData.iapCurrencyCost.ContainsKey(itemID);
        }

        private void CheckCurrencyPack(string iapName)
        {
            if (!Enum.IsDefined(typeof(IAPItemID), iapName))
            {
                return;
            }
            CheckCurrencyPack((IAPItemID)Enum.Parse(typeof(IAPItemID), iapName));
        }

        /// <summary>
        /// Adds the pack's value to the balance, then takes one unit off the item's consumable
        /// count.
        /// </summary>
        private void CheckCurrencyPack(IAPItemID iapID)
        {
            int itemIndex;
            if (IAPStoreData.iapCurrencyPacks.TryGetValue(iapID, out itemIndex))
            {
                CurrencyCount += itemIndex;
                SaveStoreData();
                UseConsumableItem(iapID);
            }
        }

        private void CheckGameItemPack(string iapName)
        {
            if (!Enum.IsDefined(typeof(IAPItemID), iapName))
            {
                return;
            }
            CheckGameItemPack((IAPItemID)Enum.Parse(typeof(IAPItemID), iapName));
        }

        /// <summary>
        /// Takes one unit of the consumable and adds each listed game item, raising
        /// GameItemPurchased once per entry.
        /// </summary>
        private void CheckGameItemPack(IAPItemID iapID)
        {
            IAPGameItemPackData[] packContent;
            if (IAPStoreData.iapGameItemPacks.TryGetValue(iapID, out packContent))
            {
                UseConsumableItem(iapID);
                for (int i = 0; i < packContent.Length; ++i)
                {
                    AddGameItems(packContent[i].itemID, packContent[i].count);
                }
            }
        }

        private void CheckLevelsUnlockedByVehicle(string iapName)
        {
            if (!Enum.IsDefined(typeof(IAPItemID), iapName))
            {
                return;
            }
            CheckLevelsUnlockedByVehicle((IAPItemID)Enum.Parse(typeof(IAPItemID), iapName));
        }

        /// <summary>
        /// A vehicle item unlocks the levels of its vehicle type, the first map key whose value
        /// matches. When every mapped vehicle item is owned, directly or through a dependency, the
        /// all-cars item is unlocked as well. The all-cars and deluxe items unlock every level.
        /// </summary>
        private void CheckLevelsUnlockedByVehicle(IAPItemID iapID)
        {
            if (IAPStoreData.vehiclesToIAPsMap.ContainsValue(iapID))
            {
                LevelScoreDataManager.Instance.UnlockLevelsWithVehicleType(IAPStoreData.vehiclesToIAPsMap.Where(x => x.Value == iapID).First().Key);

                int unlockedVehiclePacks = 0;
                foreach (var id in IAPStoreData.vehiclesToIAPsMap.Values)
                {
                    if (ItemOrDependenciesPurchaseCheck(id))
                    {
                        unlockedVehiclePacks++;
                    }

                }

                // The count check keeps an empty map from unlocking all cars.
                if (unlockedVehiclePacks > 0 && unlockedVehiclePacks == IAPStoreData.vehiclesToIAPsMap.Values.Count)
                {
                    ForceUnlockIAP(IAPItemID.iap_unlock_all_cars.ToString());
                }
            }
            else if (iapID == IAPItemID.iap_unlock_all_cars || iapID == IAPItemID.iap_deluxe)
            {
                LevelScoreDataManager.Instance.UnlockAllLevels();
            }
        }

        /// <summary>
        /// Picks the cheapest currency pack covering the gap between the item's cost and the
        /// balance. Example: cost 5000 and balance 1200 give a gap of 3800; with packs worth 3000
        /// and 10000, the 10000 pack wins. Returns (IAPItemID)(-1) when no pack is large enough;
        /// when the gap is zero or negative, the smallest pack is chosen.
        /// </summary>
        public IAPItemID GetLowestCurrencyPackAllowingToBuyItem(IAPItemID itemID)
        {
            int coinsDifference = GetItemCurrencyCost(itemID) - CurrencyCount;
            int lowestCount = int.MaxValue;

            IAPItemID bestPack = (IAPItemID)(-1);

            foreach (var packPair in IAPStoreData.iapCurrencyPacks)
            {
                if (packPair.Value >= coinsDifference && packPair.Value < lowestCount)
                {
                    lowestCount = packPair.Value;
                    bestPack = packPair.Key;
                }
            }
            return bestPack;
        }

        #endregion

        #region Offer walls
        public void OpenOfferWall()
        {
            OpenOfferWall(offerWallVariant);
        }

        public void OpenOfferWall(string variant)
        {
            PluginManager.ShowOfferWall(variant);
        }

        public bool IsOfferWallAvailable()
        {
            return PluginManager.IsFunctionalityEnableInReview(PMFunctionality.OfferWall);
        }

        private void HandleEarnPointsByOfferWallEvent(int value)
        {
            EarnCurrency(value);
        }

        /// <summary>
        /// Requests the offer wall balance again before reporting the failure to listeners.
        /// </summary>
        private void HandleFailWhileShowingOfferWallEvent()
        {
            PluginManager.GetOfferWallPoints(offerWallVariant);
            OnCurrencyEarningFail();
        }

        private void HandleGetAllOfferWallPointsEvent(int value)
        {
            EarnCurrency(value);
        }

        /// <summary>
        /// The setter saves only on change, but this saves again and raises earning success even
        /// when the value is the same.
        /// </summary>
        public void SetCurrencyCount(int value)
        {
            CurrencyCount = value;
            StoreDataManager.SaveStoreData(storeData);
            OnCurrencyEarningSuccess();
        }

        private void EarnCurrency(int value)
        {
            CurrencyCount += value;
            TryCurrencyPurchase(GameItemID.continue_level, CurrencyCount);
            SaveStoreData();
            OnCurrencyEarningSuccess();
        }
        #endregion

        #region Game item methods

        public void AddGameItems(GameItemID itemID, int count){
            if (storeData != null){
                storeData.AddItems(itemID, count);
                OnGameItemPurchased(itemID);
            }
        }

        /// <summary>
        /// Raises GameItemUsed only when ConsumeItems reports that an item was taken.
        /// </summary>
        public void UseGameItem(GameItemID gameItem)
        {
            if (storeData != null && storeData.ConsumeItems(gameItem, 1))
            {
                OnGameItemUsed(gameItem);
            }
        }

        public int GetGameItemCount(GameItemID itemID)
        {
            if (storeData != null)
            {
                return storeData.GetItemCount(itemID);
            }
            return 0;
        }

        private void SaveStoreData()
        {
            if (storeData != null){
                StoreDataManager.SaveStoreData(storeData);
            }
        }

        /// <summary>
        /// Replaces the in-memory data with the stored copy and always raises CurrencyCountChanged.
        /// </summary>
        public void LoadStoreData()
        {
            storeData = StoreDataManager.LoadStoreData();
            OnCurrencyCountChanged();
        }
        #endregion

        #region Star methods

        /// <summary>
        /// Fires ItemUnlockedWithStars only for items not already owned whose requirement lies in
        /// (previous, current]. Example: a requirement of 10 fires when the count moves from 8 to
        /// 12, and not again on the next move from 12 to 15.
        /// </summary>
        public void SetCurencyStarCount(int value)
        {
            RemotePrefsAgent.SetInt(PrefNamesInt.StarCount.ToString(), value);

            previousStarCount = currentStarCount;
            currentStarCount = value;
            foreach (var itemStarCountPair in IAPStoreData.starRequirements)
            {
                if (ItemPurchuaseCheck(itemStarCountPair.Key) == false && previousStarCount < itemStarCountPair.Value && currentStarCount >= itemStarCountPair.Value)
                {
                    OnItemUnlockedWithStars(itemStarCountPair.Key);
                }
            }
        }

        public int GetCurencyStarCount()
        {
            currentStarCount = RemotePrefsAgent.GetInt(PrefNamesInt.StarCount.ToString());
            return currentStarCount;
        }

        /// <summary>
        /// Adds up the star counts of every level score returned for the mode, difficulty and
        /// vehicle type; it does not touch the currentStarCount field.
        /// </summary>
        public int GetCurrentStarCount(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType)
        {
            List<LevelScoreData> currentModeLevelsData = LevelScoreDataManager.Instance.LoadModeScores(gameMode, gameDifficulty, vehicleType);
            int currentStarCount = 0;
            for (int i = 0; i < currentModeLevelsData.Count; ++i)
            {
                currentStarCount += currentModeLevelsData[i].StarCount;
            }

            return currentStarCount;
        }

        /// <summary>
        /// Returns -1 for items that have no star requirement.
        /// </summary>
        public int GetRequiredStarCount(IAPItemID itemID){
            int requiredStarCount;
            if (IAPStoreData.starRequirements.TryGetValue(itemID, out requiredStarCount)){
                return requiredStarCount;
            } else {
                return -1;
            }
        }
        #endregion

        #region Screen lock methods

        /// <summary>
        /// Hides the banner and dims every layer; UnlockScreen reverses both.
        /// </summary>
        private void LockScreen()
        {
            AdManager.HideBanner();
            DimmManager.Instance.EnableDimm(true, DimmLayer.Everything);
        }

        private void UnlockScreen()
        {
            AdManager.ShowProperBannerIfPossible();
            DimmManager.Instance.DisableDimm(true, DimmLayer.Everything);
        }

        /// <summary>
        /// One-shot handler: removes itself before undimming.
        /// </summary>
        private void DisableScreenLockAfterPopup(string s)
        {
            PluginManager.PopupButtonClickEvent -= DisableScreenLockAfterPopup;
            UnlockScreen();
        }
        #endregion

        /// <summary>
        /// Runs once per stored key: the flag is written before the ownership check, so if the
        /// all-levels item is not owned the first time, the unlock is never attempted again under
        /// this key.
        /// </summary>
        private void CheckForAllLevelsIAPUnlock()
        {
            var key = PrefNames.AllLevelUnlockedThisVersion.ToString();
            key += "1.0";

            if (RemotePrefsAgent.GetInt(key) == 0)
            {
                RemotePrefsAgent.SetInt(key, 1);
                if (Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_level_all))
                {
                    Debug.Log("UNLOCKING ALL " + key);
                    LevelScoreDataManager.Instance.UnlockAllLevels();
                }
            }
        }

        #region Popup methods

        /// <summary>
        /// Formats the message with the current request's display name, which is string.Empty for
        /// every request created in this class.
        /// </summary>
        private void ShowPopup(PopupContent content)
        {
            PluginManager.ShowPopup(content.title,
                content.GetPopupMessage(currentPurchuaseRequest.iapDisplaName),
                content.buttons);
        }

        private PopupContent SetPopupQuestion(string iapID)
        {
            PopupContent popupContent;
            if (IAPStoreData.popupQuestions.TryGetValue(iapID, out popupContent))
            {
                return popupContent;
            }
            return null;
        }

        private void HandleNotReadyPopupClosed(string value)
        {
            PluginManager.PopupButtonClickEvent -= HandleNotReadyPopupClosed;
            UnlockScreen();
        }

        /// <summary>
        /// The first button confirms and moves on to CallStore; any other button cancels, and the
        /// fail event then carries the button's text rather than the item id.
        /// </summary>
        private void HandlePluginManagerPopupButtonClickEvent(string value)
        {
            PluginManager.PopupButtonClickEvent -= HandlePluginManagerPopupButtonClickEvent;
            if (value == currentPopupQuestion.buttons[0] && currentPurchuaseRequest != null)
            {
                CallStore();
            }
            else
            {
                currentPurchuaseRequest = null;
                UnlockScreen();
                isPurchasing = false;
                OnInAppPutchuaseFail (value);
            }
        }
        #endregion

        /// <summary>
        /// Item id and display name of the purchase in progress.
        /// </summary>
        private class PurchuaseReques
        {
            public string iapID;
            public string iapDisplaName;

            public PurchuaseReques(string iapID, string iapDisplayName)
            {
                this.iapID = iapID;
                iapDisplaName = iapDisplayName;
            }

            public PurchuaseReques() : this(string.Empty, string.Empty)
            {
            }
        }

        /// <summary>
        /// Created on first access, without any locking.
        /// </summary>
        public static StoreManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StoreManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Defaults are overwritten on every call; a current counter is seeded only when it reads
        /// 0, which covers both a missing key and a counter at zero.
        /// </summary>
        private void InitAdsCounts()
        {
            PlayerPrefs.SetInt(IAPItemID.iap_currency_pack_3k + "_adcounts_default", 1);
            PlayerPrefs.SetInt(IAPItemID.iap_currency_pack_10k + "_adcounts_default", 3);
            PlayerPrefs.SetInt(IAPItemID.iap_currency_pack_25k + "_adcounts_default", 5);
            PlayerPrefs.SetInt(IAPItemID.iap_currency_pack_55k + "_adcounts_default", 10);
            PlayerPrefs.SetInt(IAPItemID.iap_currency_pack_100k + "_adcounts_default", 18);
            PlayerPrefs.SetInt(IAPItemID.iap_unlimited_chances + "_adcounts_default", 10);
            PlayerPrefs.SetInt(IAPItemID.iap_level_Baby + "_adcounts_default", 10);
            PlayerPrefs.SetInt(IAPItemID.iap_level_Kids + "_adcounts_default", 10);
            PlayerPrefs.SetInt(IAPItemID.iap_level_Fun + "_adcounts_default", 10);

            if (PlayerPrefs.GetInt(IAPItemID.iap_currency_pack_3k + "_adcounts", 0) == 0)
                PlayerPrefs.SetInt(IAPItemID.iap_currency_pack_3k + "_adcounts", 1);
            if (PlayerPrefs.GetInt(IAPItemID.iap_currency_pack_10k + "_adcounts", 0) == 0)
                PlayerPrefs.SetInt(IAPItemID.iap_currency_pack_10k + "_adcounts", 3);
            if (PlayerPrefs.GetInt(IAPItemID.iap_currency_pack_25k + "_adcounts", 0) == 0)
                PlayerPrefs.SetInt(IAPItemID.iap_currency_pack_25k + "_adcounts", 5);
            if (PlayerPrefs.GetInt(IAPItemID.iap_currency_pack_55k + "_adcounts", 0) == 0)
                PlayerPrefs.SetInt(IAPItemID.iap_currency_pack_55k + "_adcounts", 10);
            if (PlayerPrefs.GetInt(IAPItemID.iap_currency_pack_100k + "_adcounts", 0) == 0)
                PlayerPrefs.SetInt(IAPItemID.iap_currency_pack_100k + "_adcounts", 18);
            if (PlayerPrefs.GetInt(IAPItemID.iap_unlimited_chances + "_adcounts", 0) == 0)
                PlayerPrefs.SetInt(IAPItemID.iap_unlimited_chances + "_adcounts", 10);
            if (PlayerPrefs.GetInt(IAPItemID.iap_level_Baby + "_adcounts", 0) == 0)
                PlayerPrefs.SetInt(IAPItemID.iap_level_Baby + "_adcounts", 10);
            if (PlayerPrefs.GetInt(IAPItemID.iap_level_Kids + "_adcounts", 0) == 0)
                PlayerPrefs.SetInt(IAPItemID.iap_level_Kids + "_adcounts", 10);
            if (PlayerPrefs.GetInt(IAPItemID.iap_level_Fun + "_adcounts", 0) == 0)
                PlayerPrefs.SetInt(IAPItemID.iap_level_Fun + "_adcounts", 10);

            PlayerPrefs.Save();
        }
    }
}
