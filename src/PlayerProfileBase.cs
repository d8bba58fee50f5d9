/// <summary>
/// The signed-in player's public profile: the name other players see.
/// </summary>
public class PlayerProfileBase
{
    public string displayName;
}
