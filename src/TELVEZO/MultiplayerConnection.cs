using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// The game's network transport on the multiplayer server: it connects, creates, lists, joins and leaves rooms,
    /// passes room events and spawns objects for the whole room. What the server sends is handled each frame.
    /// </summary>
    public class MultiplayerConnection : Connection, IMultiplayerCallbacks
    {
        public string applicationId;
        private MultiplayerClient client;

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
            client = new MultiplayerClient(this);
            client.Connect(string.Empty);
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
                client.CreateRoom(roomName, 0);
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
                client.JoinRandomOrCreateRoom(0);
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

        #region server callbacks
        public void OnConnected()
        {
            state = NetworkState.IN_LOBBY;
        }

        public void OnRoomListUpdate(List<RoomInfo> rooms)
        {
        }

        public void OnJoinedRoom(List<MultiplayerClient> players)
        {
            state = NetworkState.ROOM_JOINED;
        }

        public void OnJoinRoomFailed()
        {
            state = NetworkState.IN_LOBBY;
        }

        public void OnLeftRoom()
        {
            state = NetworkState.LEFT_ROOM;
        }

        public void OnPlayerEnteredRoom(MultiplayerClient player)
        {
        }

        public void OnPlayerLeftRoom(MultiplayerClient player)
        {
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
    }
}
