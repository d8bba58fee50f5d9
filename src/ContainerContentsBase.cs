using System.Collections.Generic;

/// <summary>
/// What an opened container gave the player.
/// </summary>
public class ContainerContentsBase
{
    public List<ItemInstanceBase> grantedItems = new List<ItemInstanceBase>();
}
