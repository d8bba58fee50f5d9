/// <summary>
/// One item the player owns, by its catalog item id.
/// </summary>
public class ItemInstanceBase
{
    public string itemId;
}
