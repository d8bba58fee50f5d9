/*
 * Each update swaps in the caller's whole collection instead of merging into the old one, then
 * raises a change event. Clear goes through the same two update methods, so both the inventory and
 * currency events fire.
 */
using System;
using System.Collections.Generic;

namespace TELVEZO
{
    /// <summary>
    /// The items and virtual currencies the player owns, as the backend last reported them.
    /// </summary>
    [Serializable]
    public class PlayerInventory
    {
        public List<ItemInstanceBase> items = new List<ItemInstanceBase>();
        public Dictionary<string, int> currencies = new Dictionary<string, int>();

        public void Clear()
        {
            UpdatePlayerInventory(new List<ItemInstanceBase>());
            UpdatePlayerCurrencies(new Dictionary<string, int>());
        }

        public void UpdatePlayerInventory(List<ItemInstanceBase> newItems)
        {
            // The caller's list object itself is kept, so the caller's later edits show here
            // without an event.
            items = newItems;
            EventManager.ExecuteEvent(HelperEventTypes.OnInventoryChanged);
        }

        public void UpdatePlayerCurrencies(Dictionary<string, int> newCurrencies)
        {
            currencies = newCurrencies;
            EventManager.ExecuteEvent(HelperEventTypes.OnCurrencyChanged);
        }

        public bool OwnsItem(string itemId)
        {
            // Matches on itemId alone, so an item held several times still gives a single true.
            return items.Exists(i => i.itemId == itemId);
        }
    }
}
