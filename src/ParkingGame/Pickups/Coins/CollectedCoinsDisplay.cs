/*
 * Keeps a DisplayItemCount showing the coins collected in the current run. It subscribes to the
 * coin manager's change event and the level-loaded event in Start, copies the count on each, and
 * unsubscribes in OnDestroy.
 */
using UnityEngine;
using ParkingGame.Gameplay;

namespace ParkingGame.Pickups.Coins
{
    public class CollectedCoinsDisplay : MonoBehaviour
    {
        public DisplayItemCount displayCount;

        private void Start()
        {
            if (displayCount == null)
            {
                // Falls back to the first DisplayItemCount among the children when none is
                // assigned in the inspector.
                displayCount = GetComponentInChildren<DisplayItemCount>();
            }

            PickupCoinManager.Instance.CoinCountChangedEvent += HandleCoinCountChangedEvent;
            GameManager.Instance.LevelLoaded += HandleLevelLoaded;
        }

        private void OnDestroy()
        {
            if (PickupCoinManager.Instance != null)
            {
                PickupCoinManager.Instance.CoinCountChangedEvent -= HandleCoinCountChangedEvent;
            }

            if (GameManager.Instance != null)
            {
                GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            }
        }

        private void HandleLevelLoaded()
        {
            displayCount.Count = PickupCoinManager.Instance.CurrentlyCollectedCoinsCount;
        }

        private void HandleCoinCountChangedEvent()
        {
            displayCount.Count = PickupCoinManager.Instance.CurrentlyCollectedCoinsCount;
        }
    }
}
