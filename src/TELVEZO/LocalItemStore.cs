/*
 * Fills the store from the GameData singleton's local definitions and reports ready at once;
 * buying only looks up the SKU.
 */
using UnityEngine;

namespace TELVEZO
{
    public class LocalItemStore : LocalStore
    {
        public override void PrepareStore()
        {
            storeItems = SingletonInstance<GameData>.Instance.localStoreItemDefinitions;

            OnStoreReady();
        }

        public override void BuyItem(string sku)
        {
            StoreItemBase itemDefinition = storeItems[sku];

        }
    }
}
