/*
 * Forwards connection and room requests to the Connection component on the same GameObject and
 * keeps the lobby state for a multiplayer session. UpdateRoomList, PlayerJoinedRoom and
 * PlayerLeftRoom take reports of network events, and OnConnected, OnJoinedRoom and OnLeftRoom
 * relay them as C# events; together they maintain the rooms and connectedPlayers lists and raise
 * EventManager events. Starting a game goes through the MultiplayerGameConfig on the same object.
 * That happens on every join when allowContinuousJoin is set; otherwise it happens once, when the
 * server reaches playerCountToStart. Both components are looked up lazily on first access and
 * cached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TELVEZO
{
    public class NetworkManager : SingletonInstance<NetworkManager>
    {
        private Connection _connection;
        private MultiplayerGameConfig _game;

        public bool allowContinuousJoin;
        public bool tryReconnectDroppedGame;
        public bool serverAuthoritative;
        public bool playersOwnObjects;
        protected bool _isInRoom;

        public GameObject lobbyPlayerPrefab;
        /// <summary>
        /// The list reference is readonly; UpdateRoomList replaces its contents in place, so
        /// references held elsewhere see the new rooms.
        /// </summary>
        public readonly List<RoomInfo> rooms = new List<RoomInfo>();
        public byte maxPlayerCount = 4;
        public byte playerCountToStart = 4;
        public bool startWhenEnoughPlayers = true;
        public bool serverIsPlayer = true;
        /// <summary>
        /// Kept in join order; on the server, each player's index is its position here at the time
        /// it joined.
        /// </summary>
        public readonly List<ILobbyPlayer> connectedPlayers = new List<ILobbyPlayer>();

        public event Action OnConnectedCallback;
        public event Action OnJoinedRoomCallback;
        public event Action OnLeftRoomCallback;

        public Connection connection
        {
            get
            {
                // Unity's bool conversion treats a destroyed component as false, so a destroyed
                // Connection is looked up again; GetComponent searches only this GameObject.
                if (!_connection)
                {
                    _connection = GetComponent<Connection>();
                }
                return _connection;
            }
        }

        public bool isServer { get { return connection.isServer; } }
        /// <summary>
        /// Reads the Connection's state, not the _isInRoom field.
        /// </summary>
        public bool isInRoom { get { return connection.state == NetworkState.ROOM_JOINED; } }
        public MultiplayerGameConfig game
        {
            get
            {
                if (!_game)
                {
                    _game = GetComponent<MultiplayerGameConfig>();
                }
                return _game;
            }
        }

        public int playerCount { get { return connectedPlayers.Count; } }
        public ILobbyPlayer serverPlayer { get; set; }
        public ILobbyPlayer myPlayer { get; set; }

        #region Connection
        public void PlayMultiplayer()
        {   
            print("PLAY MULTIPLAYER");
            connection.Connect();
            MasterCanvas.Instance.ShowScreen<MultiplayerPlaySelectScreen>(true);
        }

        public void UpdateRoomList(List<RoomInfo> roomList)
        {
            rooms.Clear();
            rooms.AddRange(roomList);
            EventManager.ExecuteEvent(HelperEventTypes.OnRoomListUpdated);
        }

        public void JoinRandomRoom()
        {
            connection.JoinRandomRoom();
        }

        public void JoinRoom(string roomName, string password)
        {
            connection.JoinRoom(roomName, password);
        }

        public void LeaveRoom()
        {
            connection.LeaveRoom();
        }

        public void Disconnect()
        {
            connection.Disconnect();
        }
        #endregion

        #region Player Login / Lobby
        public void PlayerJoinedRoom(ILobbyPlayer player)
        {
            connectedPlayers.Add(player);
            if (connection.isServer)
            {
                // Assigned only on the server, e.g. the third player to join gets index 2; later
                // removals do not renumber the remaining players.
                player.index = connectedPlayers.IndexOf(player);
            }
            if (allowContinuousJoin)
            {
                // With continuous join every arrival calls StartGame, including arrivals after the
                // game has started.
                StartGame();
            }
            else
            {
                CheckCanStartGame();
            }
            EventManager.ExecuteEvent(HelperEventTypes.OnLobbyPlayerListChanged);
        }

        private void CheckCanStartGame()
        {
            if (Instance.isServer)
            {
                print("Can start game? " + this.playerCount + "/" + playerCountToStart);
                // For example, with playerCountToStart 4, the fourth join seen by the server
                // starts the game and then closes the room; clients do not start the game here.
                if (!allowContinuousJoin && startWhenEnoughPlayers && this.playerCount >= playerCountToStart)
                {
                    StartGame();
                    Instance.connection.CloseRoom();
                }
            }
        }

        public void StartGame()
        {
            game.InitiateGameStart();
        }

        public void PlayerLeftRoom(ILobbyPlayer player)
        {
            print("Left Room");
            connectedPlayers.Remove(player);
            // A leave during GameState_EndingGame finishes teardown through EndGame. Otherwise,
            // unless dropped games may reconnect, the game moves to that state; with
            // tryReconnectDroppedGame set, the player is only removed from the list.
            if (GameManager.Instance.currentGameState is GameState_EndingGame)
            {
                EndGame();
            }
            else if (!tryReconnectDroppedGame)
            {
                GameManager.Instance.ChangeGameState<GameState_EndingGame>();
            }
        }

        public void EndGame()
        {
            // Removes the avatar and resets the prefab to index 0 before the game config ends; the
            // player list is cleared last.
            AvatarManager.Instance.DestroyMultiplayerAvatar();
            AvatarManager.Instance.ChangeMultiplayerAvatarPrefab(0);
            game.EndGame();

            connectedPlayers.Clear();
        }
        #endregion

        public void OnConnected()
        {
            // The three On* methods only relay to their event; with no subscribers they do
            // nothing.
            if (OnConnectedCallback != null) OnConnectedCallback();
        }

        public void OnJoinedRoom()
        {
            if (OnJoinedRoomCallback != null) OnJoinedRoomCallback();
        }

        public void OnLeftRoom()
        {
            if (OnLeftRoomCallback != null) OnLeftRoomCallback();
        }
    }
}
