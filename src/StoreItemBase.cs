/// <summary>
/// An item offered in a store at a price in a virtual currency, with its catalog entry (null when the catalog
/// does not hold it).
/// </summary>
public class StoreItemBase
{
    public string itemId;
    public uint price;
    public string currencyCode;
    public CatalogItemBase catalogItem;
}
