/// <summary>
/// An item of the title's catalog. A single-purchase item is one a player owns once and for good.
/// </summary>
public class CatalogItemBase
{
    public string itemId;
    public string displayName;
    public bool isSinglePurchase;
}
