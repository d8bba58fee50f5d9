/*
 * Invokes an inspector UnityEvent with the purchased item when an OnItemPurchased event reports an
 * item whose itemId equals sku.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace TELVEZO
{
    [Serializable]
    public class OnItemPurchased : UnityEvent<ItemInstanceBase>
    {
    }

    public class ItemPurchasedEventListener : MonoBehaviour
    {
        public OnItemPurchased OnItemPurchased;

        public string sku = string.Empty;

        protected virtual void Awake()
        {
            // With no sku, the component never subscribes.
            if (string.IsNullOrEmpty(sku))
            {
                return;
            }

            EventManager.RegisterEvent<ItemInstanceBase>(HelperEventTypes.OnItemPurchased, ItemPurchased);
        }

        protected void ItemPurchased(ItemInstanceBase item)
        {

            // This is an exact, case-sensitive match; items with other ids are ignored.
            if (item.itemId == sku)
            {
                if (OnItemPurchased != null)
                {
                    OnItemPurchased.Invoke(item);
                }
            }
        }
    }
}
