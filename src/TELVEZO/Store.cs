/*
 * Base for stores that register with the StoreManager while enabled and fill a screen with items.
 * RequestStore records the screen and calls PrepareStore. A subclass fills storeItems and then
 * calls OnStoreReady, which filters the items and passes them to the screen. OnStoreReady uses the
 * recorded screen, so it must come after RequestStore.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVEZO
{
    public abstract class Store : MonoBehaviour
    {
        public string storeName = string.Empty;

        protected Dictionary<string, StoreItemBase> storeItems = new Dictionary<string, StoreItemBase>();

        StoreScreen storeScreen;

        private void OnEnable()
        {
            SingletonInstance<StoreManager>.Instance.RegisterStore(this);
        }

        private void OnDisable()
        {
            // Unregistering is skipped when Instance tests false.
            if(SingletonInstance<StoreManager>.Instance)
                SingletonInstance<StoreManager>.Instance.UnregisterStore(this);
        }

        public void RequestStore(StoreScreen screen)
        {
            storeScreen = screen;

            PrepareStore();
        }

        public virtual void PrepareStore()
        {

        }

        protected void OnStoreReady()
        {
            // Logs the items about to be dropped: those with no catalogItem, and single-purchase
            // items the inventory already owns.
            DebugLogger.Log("Will Remove " + SingletonInstance<Serializer>.Instance.Serialize(storeItems.Where(i => i.Value.catalogItem == null || (i.Value.catalogItem.isSinglePurchase == true && SingletonInstance<GameData>.Instance.inventory.OwnsItem(i.Value.itemId)))));
            // Keeps the complement of that test. An owned item that is not single-purchase stays
            // listed.
            storeItems = storeItems.Where(i => i.Value.catalogItem != null && !(i.Value.catalogItem.isSinglePurchase == true && SingletonInstance<GameData>.Instance.inventory.OwnsItem(i.Value.itemId))).ToDictionary(i => i.Key, i => i.Value);
            DebugLogger.Log("Will Retain " + SingletonInstance<Serializer>.Instance.Serialize(storeItems));

            storeScreen.DisplayStore(this, storeItems);
        }

        public virtual void BuyItem(string sku)
        {
            
        }

        public virtual void CompletePurchase(string sku)
        {

        }
    }
}
