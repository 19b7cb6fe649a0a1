/*
 * A lazily created singleton that sums the value of coins picked up during a run and moves the
 * total into the store's currency. Each registered coin's pickup adds its value and raises
 * CoinCountChangedEvent. Level load, game finish, restart and opening the pause menu all bank the
 * collected coins, reset the run count and remember the new balance. On level load it also queues
 * priced items that cost more than the remembered balance.
 */
using ParkingGame.Gameplay;
using System;
using System.Collections.Generic;
using UnityEngine;
using IAP;

namespace ParkingGame.Pickups.Coins
{
	public class PickupCoinManager
	{
		#region Singleton
		private static PickupCoinManager instance;
        private int lastStoreCointCount = 0;
        private List<IAP.IAPItemID> itemsToCheck;

		private PickupCoinManager()
		{
			Coins = new List<ICoin>();

            itemsToCheck = new List<IAP.IAPItemID>();

            // If GameManager already exists its events are hooked now; InstanceInit hooks them
            // when an instance is initialised later.
            if (GameManager.Instance != null)
            {
                HandleInstanceInit();
            }

            GameManager.InstanceInit += HandleInstanceInit;

            MenuManager.Instance.MenuOpened += HandleMenuOpened;
        }

		public static PickupCoinManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PickupCoinManager();
				}
				return instance;
			}
		}
		#endregion //Singleton

		#region Properties
		public int CurrentlyCollectedCoinsCount { get; private set; }
		List<ICoin> Coins { get; set; }
		#endregion //Properties

        #region HANDLE GAMEMANAGER

        private void HandleMenuOpened(MenuWindow menu)
        {
            // Opening the pause menu banks the run's coins just as finishing the game does.
            if (menu.name == "PauseMenu")
            {
                HandleGameFinished();
            }
        }

        private void HandleInstanceInit()
        {
            GameManager.Instance.LevelLoaded += HandleLevelLoaded;
            GameManager.Instance.GameFinished += HandleGameFinished;
            GameManager.Instance.GameRestart += HandleGameFinished;
        }

        private void HandleLevelLoaded()
        {
            foreach (IAP.IAPItemID item in Enum.GetValues(typeof(IAP.IAPItemID)))
            {
                if (IAP.StoreManager.Instance.GetItemCurrencyCost(item) != 0)
                {
                    // Only items that have a cost and are priced above the balance remembered at
                    // the last banking are queued.
                    if (IAP.StoreManager.Instance.GetItemCurrencyCost(item) > lastStoreCointCount)
                    {
                        itemsToCheck.Add(item);
                    }
                }
            }

            // Banking happens after the list is built, so the comparison above used the balance
            // from before this load.
            HandleGameFinished();
        }


        private void HandleGameFinished()
        {
            if (CurrentlyCollectedCoinsCount > 0)
            {
                // Example: a balance of 100 with 7 coins collected sets the store count to 107,
                // which becomes the remembered balance while the run count returns to 0.
                StoreManager.Instance.SetCurrencyCount(StoreManager.Instance.CurrencyCount + CurrentlyCollectedCoinsCount);
            }

            lastStoreCointCount = StoreManager.Instance.CurrencyCount;
            CurrentlyCollectedCoinsCount = 0;
            // Raised even when the count was already 0, so displays refresh after each banking.
            OnCoinCountChangedEvent();
        }
        #endregion //HANDLE GAMEMANAGER

        #region PUBLIC MEMBERS
        public void RegisterClient(ICoin coin)
        {
            Coins.Add(coin);
            coin.CollectedEvent += HandlePickedUp;
        }

        public void RemoveClient(ICoin coin)
        {
            Coins.Remove(coin);
            coin.CollectedEvent -= HandlePickedUp;
        }
        #endregion //PUBLIC MEMBERS

        #region CALLBACKS
        private void HandlePickedUp(ICoin coin)
        {
            CurrentlyCollectedCoinsCount += coin.Value;

            CheckIfCanAffordItem();

            OnCoinCountChangedEvent();
        }

        private void CheckIfCanAffordItem()
        {
            foreach (IAPItemID item in itemsToCheck)
            {
                int itemCost = StoreManager.Instance.GetItemCurrencyCost(item);
                if (itemCost <= lastStoreCointCount + CurrentlyCollectedCoinsCount)
                {
                }
            }
        }

        #endregion //CALLBACKS

        #region COIN COUNT CHANGED EVENT

        public event Action CoinCountChangedEvent;

        private void OnCoinCountChangedEvent()
        {
            if(CoinCountChangedEvent != null)
            {
                CoinCountChangedEvent();
            }
        }

        #endregion //COIN COUNT CHANGED EVENT
        
    }
}
