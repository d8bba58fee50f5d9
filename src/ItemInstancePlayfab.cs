using PlayFab.ClientModels;

/// <summary>
/// An item instance of a PlayFab inventory.
/// </summary>
public class ItemInstancePlayfab : ItemInstanceBase
{
    public ItemInstancePlayfab(ItemInstance item)
    {
        itemId = item.ItemId;
    }
}
