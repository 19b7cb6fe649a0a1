/*
 * Holds a player's store state: a currency count, item quantities keyed by GameItemID and purchase
 * counts keyed by a string id. Entries are created on first write. Reads of unknown keys return
 * zero or a shared empty history rather than failing.
 */
using System.Collections.Generic;
using DataManagement;

namespace IAP
{
    public class ShopData
    {
        public class ItemPurchaseHistory
        {
            public static readonly ItemPurchaseHistory emptyHistory = new ItemPurchaseHistory();
            
        public int PurchaseCount { get; set; }
        }

        public ShopData()
        {
            this.CurrencyCount = 0;
            this.ItemCount = new Dictionary<GameItemID, int>();
            this.ItemsPurchaseHistory = new Dictionary<string, ItemPurchaseHistory>();
        }
        
        public int CurrencyCount { get; set; }

        public Dictionary<GameItemID, int> ItemCount { get; set; }

        public Dictionary<string, ItemPurchaseHistory> ItemsPurchaseHistory { get; set; }

        public void AddItems(GameItemID itemID, int toAdd)
        {
            // GetItemCount supplies 0 for a missing item, so adding 2 to an absent item stores 2.
            this.ItemCount[itemID] = this.GetItemCount(itemID) + toAdd;
        }

        public bool ConsumeItems(GameItemID itemID, int toConsume)
        {
            int oldItemCount = GetItemCount(itemID);
            // Consumes only when enough are held: with 3 held, consuming 5 returns false and
            // leaves the count at 3.
            if (oldItemCount >= toConsume)
            {
                this.ItemCount[itemID] = oldItemCount - toConsume;
                return true;
            }

            return false;
        }

        public int GetItemCount(GameItemID itemID)
        {
            int itemCount;
            // When the key is missing, itemCount keeps its default of 0, so unknown items read as
            // zero.
            this.ItemCount.TryGetValue(itemID, out itemCount);


            return itemCount;
        }

        public void IncreaseItemPurchaseCountHistory(string itemID)
        {
            ItemPurchaseHistory purchase;
            bool historyExist = ItemsPurchaseHistory.TryGetValue(itemID, out purchase);
            // The first purchase of an id creates and stores a history, so its count goes from 0
            // to 1.
            if (historyExist == false)
            {
                purchase = new ItemPurchaseHistory();
                ItemsPurchaseHistory[itemID] = purchase;
            }

            purchase.PurchaseCount = purchase.PurchaseCount + 1;
        }

        public ItemPurchaseHistory GetItemPurchaseHistory(string itemID)
        {
            ItemPurchaseHistory purchase;
            bool historyExist = ItemsPurchaseHistory.TryGetValue(itemID, out purchase);
            if (historyExist)
            {
                return purchase;
            }

            // Unknown ids all get the one shared emptyHistory instance, and nothing is added to
            // the dictionary.
            return ItemPurchaseHistory.emptyHistory;
        }
        
    }
}
