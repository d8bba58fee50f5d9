// Stand-in for the multiplayer transport's RoomInfo: a listed room as the server reports it.
public class RoomInfo
{
    public string Name { get; }
    public int PlayerCount { get; }
    public int MaxPlayers { get; }

    public RoomInfo(string name, int playerCount, int maxPlayers)
    {
        Name = name; PlayerCount = playerCount; MaxPlayers = maxPlayers;
    }
}
