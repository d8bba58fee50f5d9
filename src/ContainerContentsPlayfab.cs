using System.Linq;
using PlayFab.ClientModels;

/// <summary>
/// The items a PlayFab container unlocked.
/// </summary>
public class ContainerContentsPlayfab : ContainerContentsBase
{
    public ContainerContentsPlayfab(UnlockContainerItemResult result)
    {
        grantedItems = result.GrantedItems.Select(i => (ItemInstanceBase)new ItemInstancePlayfab(i)).ToList();
    }
}
