using System.Linq;
using PlayFab.ClientModels;
using TELVEZO;

/// <summary>
/// A PlayFab store item at its first virtual-currency price, joined to the catalog item GameData holds.
/// </summary>
public class StoreItemPlayfab : StoreItemBase
{
    public StoreItemPlayfab(StoreItem item)
    {
        itemId = item.ItemId;
        if (item.VirtualCurrencyPrices.Count > 0)
        {
            currencyCode = item.VirtualCurrencyPrices.First().Key;
            price = item.VirtualCurrencyPrices.First().Value;
        }
        catalogItem = SingletonInstance<GameData>.Instance.allItems.FirstOrDefault(c => c.itemId == itemId);
    }
}
