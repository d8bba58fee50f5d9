// Stand-in for the multiplayer server and its client library: rooms and their players held in memory in this process.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// What a client hears from the server; calls reach it when the client services its queue.
public interface IMultiplayerCallbacks
{
    void OnConnected();
    void OnRoomListUpdate(List<RoomInfo> rooms);
    void OnJoinedRoom(List<MultiplayerClient> players);
    void OnJoinRoomFailed();
    void OnLeftRoom();
    void OnPlayerEnteredRoom(MultiplayerClient player);
    void OnPlayerLeftRoom(MultiplayerClient player);
    void OnEvent(int code, string data);
    void OnInstantiate(string prefab, Vector3 pos, Quaternion rot);
}

/// One connection to the server. Room events reach every player in the room, the sender too.
public class MultiplayerClient
{
    class Room
    {
        public string name;
        public int maxPlayers;
        public bool open = true;
        public readonly List<MultiplayerClient> players = new List<MultiplayerClient>();
        public bool Joinable => open && (maxPlayers == 0 || players.Count < maxPlayers);
    }

    static readonly List<MultiplayerClient> clients = new List<MultiplayerClient>();
    static readonly List<Room> rooms = new List<Room>();
    static int lastActor, lastRoom;

    readonly IMultiplayerCallbacks callbacks;
    readonly Queue<Action> inbox = new Queue<Action>();
    Room room;

    public int ActorNumber { get; } = ++lastActor;
    public string Token { get; private set; }
    public bool InRoom => room != null;
    /// The room's oldest player; the next oldest takes over when it leaves.
    public bool IsMasterClient => room != null && room.players[0] == this;

    public MultiplayerClient(IMultiplayerCallbacks callbacks) { this.callbacks = callbacks; }

    public void Connect(string token)
    {
        Token = token;
        clients.Add(this);
        Post(c => c.OnConnected());
        SendRoomList();
    }

    public void Disconnect()
    {
        LeaveRoom();
        clients.Remove(this);
    }

    /// An empty name makes a new one.
    public void CreateRoom(string name, int maxPlayers)
    {
        if (!clients.Contains(this) || room != null) return;
        if (string.IsNullOrEmpty(name)) name = "Room " + ++lastRoom;
        if (rooms.Any(r => r.name == name)) { Post(c => c.OnJoinRoomFailed()); return; }
        var created = new Room { name = name, maxPlayers = maxPlayers };
        rooms.Add(created);
        Enter(created);
    }

    public void JoinRoom(string name) => Enter(rooms.FirstOrDefault(r => r.name == name && r.Joinable));

    /// Fills the oldest open room, or creates one when none has space.
    public void JoinRandomOrCreateRoom(int maxPlayers)
    {
        var open = rooms.FirstOrDefault(r => r.Joinable);
        if (open != null) Enter(open); else CreateRoom(null, maxPlayers);
    }

    public void LeaveRoom()
    {
        if (room == null) return;
        var left = room;
        room = null;
        left.players.Remove(this);
        if (left.players.Count == 0) rooms.Remove(left);
        foreach (var p in left.players) p.Post(c => c.OnPlayerLeftRoom(this));
        Post(c => c.OnLeftRoom());
        RoomListChanged();
    }

    public void SetRoomOpen(bool open)
    {
        if (!IsMasterClient) return;
        room.open = open;
        RoomListChanged();
    }

    public void RaiseEvent(int code, string data)
    {
        if (room != null) foreach (var p in room.players) p.Post(c => c.OnEvent(code, data));
    }

    /// Has the other players of the room make the same object.
    public void Instantiate(string prefab, Vector3 pos, Quaternion rot)
    {
        if (room != null) foreach (var p in room.players.Where(p => p != this)) p.Post(c => c.OnInstantiate(prefab, pos, rot));
    }

    /// Delivers what arrived; the transport calls it each frame.
    public void Service()
    {
        while (inbox.Count > 0) inbox.Dequeue()();
    }

    void Enter(Room r)
    {
        if (r == null || !clients.Contains(this) || room != null) { Post(c => c.OnJoinRoomFailed()); return; }
        foreach (var p in r.players) p.Post(c => c.OnPlayerEnteredRoom(this));
        r.players.Add(this);
        room = r;
        var players = r.players.ToList();
        Post(c => c.OnJoinedRoom(players));
        RoomListChanged();
    }

    void Post(Action<IMultiplayerCallbacks> call) => inbox.Enqueue(() => call(callbacks));

    static void RoomListChanged()
    {
        foreach (var c in clients.Where(c => c.room == null)) c.SendRoomList();
    }

    void SendRoomList()
    {
        var list = rooms.Where(r => r.Joinable).Select(r => new RoomInfo(r.name, r.players.Count, r.maxPlayers)).ToList();
        Post(c => c.OnRoomListUpdate(list));
    }
}
