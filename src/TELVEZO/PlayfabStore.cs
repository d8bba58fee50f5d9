/*
 * Loads and buys store items through the BackendManager singleton, both asynchronously. The item
 * list is keyed by itemId before OnStoreReady runs, and each instance returned from a purchase is
 * broadcast as an OnItemPurchased event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVEZO
{
    public class PlayfabStore : RemoteStore
    {
        public override void PrepareStore()
        {
            SingletonInstance<BackendManager>.Instance.GetStoreItems(storeName,
                delegate (List<StoreItemBase> result)
                {
                    // ToDictionary throws if two items share an itemId.
                    storeItems = result.ToDictionary(i => i.itemId, i => i);

                    OnStoreReady();
                });
        }

        public override void BuyItem(string sku)
        {
            SingletonInstance<BackendManager>.Instance.BuyItem(storeItems[sku], storeName,
                delegate (List<ItemInstanceBase> result)
                {
                    // Fires one event for each instance the backend returns.
                    foreach (ItemInstanceBase inventoryItemInstance in result)
                    {
                        EventManager.ExecuteEvent<ItemInstanceBase>(HelperEventTypes.OnItemPurchased, inventoryItemInstance);
                    }
                });
        }
    }
}
