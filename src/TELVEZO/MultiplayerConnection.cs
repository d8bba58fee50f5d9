using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// The game's network transport on the multiplayer server: it connects with the backend's token, creates, lists,
    /// joins and leaves rooms, passes room events and spawns objects for the whole room. What the server sends is
    /// handled each frame and reported to the NetworkManager beside it.
    /// </summary>
    public class MultiplayerConnection : Connection, IMultiplayerCallbacks
    {
        public string applicationId;
        private MultiplayerClient client;
        private readonly List<Player> players = new List<Player>();

        /// <summary>
        /// The NetworkManager on this object hears the news; a connection without one only keeps its state.
        /// </summary>
        private NetworkManager network { get { return GetComponent<NetworkManager>(); } }
        private int maxPlayers { get { return network ? network.maxPlayerCount : 0; } }

        public override bool isServer { get { return client != null && client.IsMasterClient; } }
        public override bool isInRoom { get { return client != null && client.InRoom; } }

        void Update()
        {
            if (client != null)
            {
                client.Service();
            }
        }

        void OnDestroy()
        {
            Disconnect();
        }

        public override void Connect()
        {
            Disconnect();
            state = NetworkState.CONNECTING_TO_SERVER;
            var connecting = client = new MultiplayerClient(this);
            SingletonInstance<BackendManager>.Instance.GetMultiplayerConnectionToken(applicationId, token =>
            {
                if (client == connecting) connecting.Connect(token);
            });
        }

        /// <summary>
        /// An empty name creates a new room.
        /// </summary>
        public override void JoinRoom(string roomName, string password)
        {
            if (client == null)
            {
                return;
            }
            state = NetworkState.JOINING_ROOM;
            if (string.IsNullOrEmpty(roomName))
            {
                state = NetworkState.CREATING_ROOM;
                client.CreateRoom(roomName, maxPlayers);
            }
            else
            {
                client.JoinRoom(roomName);
            }
        }

        public override void JoinRandomRoom()
        {
            if (client != null)
            {
                state = NetworkState.JOINING_ROOM;
                client.JoinRandomOrCreateRoom(maxPlayers);
            }
        }

        public override void CloseRoom()
        {
            if (client != null) client.SetRoomOpen(false);
        }

        public override void OpenRoom()
        {
            if (client != null) client.SetRoomOpen(true);
        }

        public override void SendRoomEvent(int code, string data)
        {
            if (client != null) client.RaiseEvent(code, data);
        }

        public override void LeaveRoom()
        {
            if (isInRoom)
            {
                client.LeaveRoom();
            }
        }

        public override void Disconnect()
        {
            if (client != null)
            {
                client.Disconnect();
                client = null;
                players.Clear();
                base.Disconnect();
            }
        }

        /// <summary>
        /// The object is made here and, in a room, by every other player.
        /// </summary>
        public override GameObject InstantiateObject(string go, Vector3 pos, Quaternion rot, byte group = 0)
        {
            if (isInRoom) client.Instantiate(go, pos, rot);
            return base.InstantiateObject(go, pos, rot, group);
        }

        public override GameObject InstantiateSceneObject(string go, Vector3 pos, Quaternion rot, byte group = 0, object[] data = null)
        {
            return InstantiateObject(go, pos, rot, group);
        }

        private Player PlayerOf(MultiplayerClient c)
        {
            return players.First(p => p.client == c);
        }

        #region server callbacks
        public void OnConnected()
        {
            state = NetworkState.IN_LOBBY;
            if (network) network.OnConnected();
        }

        public void OnRoomListUpdate(List<RoomInfo> rooms)
        {
            if (network) network.UpdateRoomList(rooms);
        }

        /// <summary>
        /// The players already in the room join the lobby in their order, this one last.
        /// </summary>
        public void OnJoinedRoom(List<MultiplayerClient> inRoom)
        {
            state = NetworkState.ROOM_JOINED;
            players.AddRange(inRoom.Select(c => new Player(c)));
            if (network)
            {
                network.myPlayer = PlayerOf(client);
                network.serverPlayer = players[0];
                players.ToList().ForEach(network.PlayerJoinedRoom);
                network.OnJoinedRoom();
            }
        }

        public void OnJoinRoomFailed()
        {
            state = NetworkState.IN_LOBBY;
        }

        /// <summary>
        /// This player leaving is reported as a departure too, so a match being ended finishes here as well.
        /// </summary>
        public void OnLeftRoom()
        {
            state = NetworkState.LEFT_ROOM;
            var me = PlayerOf(client);
            players.Clear();
            if (network)
            {
                network.PlayerLeftRoom(me);
                network.OnLeftRoom();
            }
        }

        public void OnPlayerEnteredRoom(MultiplayerClient player)
        {
            var joined = new Player(player);
            players.Add(joined);
            if (network) network.PlayerJoinedRoom(joined);
        }

        public void OnPlayerLeftRoom(MultiplayerClient player)
        {
            var left = PlayerOf(player);
            players.Remove(left);
            if (network)
            {
                network.serverPlayer = players[0];
                network.PlayerLeftRoom(left);
            }
        }

        public void OnEvent(int code, string data)
        {
            RoomEventReceived(code, data);
        }

        public void OnInstantiate(string prefab, Vector3 pos, Quaternion rot)
        {
            base.InstantiateObject(prefab, pos, rot);
        }
        #endregion

        /// <summary>
        /// A player of the room as the lobby lists it; its name is unique in the room. Nothing asks it to take control
        /// of objects or to be removed, so those do nothing.
        /// </summary>
        public class Player : ILobbyPlayer
        {
            public readonly MultiplayerClient client;

            public Player(MultiplayerClient client)
            {
                this.client = client;
            }

            public bool ready { get { return true; } }
            public int index { get; set; }
            public string playerName { get { return "Player " + client.ActorNumber; } }
            public Color playerColor { get { return Color.white; } }

            public void TakeControlOf(GameObject go)
            {
            }

            public void RemovePlayer()
            {
            }
        }
    }
}
