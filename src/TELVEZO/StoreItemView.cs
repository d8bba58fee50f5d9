using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO
{
    /// <summary>
    /// One item of a store screen: shows its name and price, and its buy button buys it from the store it came from.
    /// </summary>
    public class StoreItemView : MonoBehaviour
    {
        public string itemSku = string.Empty;
        public Text nameText;
        public Text priceText;
        public Button buyButton;

        Store store;

        void Awake()
        {
            if (buyButton)
            {
                buyButton.onClick.AddListener(() => store.BuyItem(itemSku));
            }
        }

        public void SetItem(Store itemStore, StoreItemBase item)
        {
            store = itemStore;
            itemSku = item.itemId;
            if (nameText)
            {
                nameText.text = item.catalogItem.displayName;
            }
            if (priceText)
            {
                priceText.text = item.price + " " + item.currencyCode;
            }
            gameObject.SetActive(true);
        }
    }
}
