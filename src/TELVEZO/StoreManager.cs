/*
 * Stores add and remove themselves by reference. RequestStore finds a store by storeName and
 * passes the screen on to it, logging an error when none has that name.
 */
using System.Collections.Generic;

namespace TELVEZO
{
    /// <summary>
    /// Keeps the scene's enabled stores and opens the one a StoreButton names in its screen.
    /// </summary>
    public class StoreManager : SingletonInstance<StoreManager>
    {
        List<Store> stores = new List<Store>();

        public void RegisterStore(Store store)
        {
            // The Contains check keeps each store listed once, so a single Unregister removes it.
            if (!stores.Contains(store))
            {
                stores.Add(store);
            }
        }

        public void UnregisterStore(Store store)
        {
            stores.Remove(store);
        }

        public void RequestStore(string storeName, StoreScreen screen)
        {
            // If two stores share a name, the one registered first is used.
            Store store = stores.Find(s => s.storeName == storeName);
            if (store == null)
            {
                DebugLogger.LogError("No store named " + storeName, GetType().Name);
                return;
            }
            store.RequestStore(screen);
        }
    }
}
