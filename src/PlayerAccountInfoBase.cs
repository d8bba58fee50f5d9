using System.Collections.Generic;

/// <summary>
/// The signed-in player's account as the game keeps it, whatever the backend: its id, user name and the sign-in
/// methods linked to it.
/// </summary>
public class PlayerAccountInfoBase
{
    public string playerId;
    public string username;

    /// <summary>
    /// Linked sign-in methods by name ("Email", "FacebookInfo", "SteamInfo", "CustomIdInfo"), each with its id.
    /// </summary>
    public Dictionary<string, string> linkedLoginMethods = new Dictionary<string, string>();
}
