using PlayFab.ClientModels;

/// <summary>
/// A PlayFab catalog item; a durable item (neither consumable nor stackable) is bought once.
/// </summary>
public class CatalogItemPlayfab : CatalogItemBase
{
    public CatalogItemPlayfab(CatalogItem item)
    {
        itemId = item.ItemId;
        displayName = item.DisplayName;
        isSinglePurchase = !item.IsStackable && item.Consumable?.UsageCount == null;
    }
}
