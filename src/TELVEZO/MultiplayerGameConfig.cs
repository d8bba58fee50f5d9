using System;
using System.Linq;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Starts and ends a multiplayer match from the NetworkManager's object. The server tells the room to load the game
    /// (room event LOAD_GAME with the players' names in index order); each player then takes, by its index, the
    /// multiplayer avatar and starting location the config gives it and starts a new game, once a match.
    /// </summary>
    public class MultiplayerGameConfig : MonoBehaviour
    {
        public MultiplayerGameConfigBase config;
        private bool started;

        private NetworkManager network { get { return GetComponent<NetworkManager>(); } }

        void Start()
        {
            network.connection.OnRoomEvent += RoomEvent;
        }

        public void InitiateGameStart()
        {
            if (network.isServer)
            {
                var names = network.connectedPlayers.OrderBy(p => p.index).Select(p => p.playerName);
                network.connection.SendRoomEvent(MultiplayerGameEvent.LOAD_GAME, string.Join(",", names));
            }
        }

        void RoomEvent(int code, string data)
        {
            if (code != MultiplayerGameEvent.LOAD_GAME || started)
            {
                return;
            }
            started = true;
            int index = Array.IndexOf(data.Split(','), network.myPlayer.playerName);
            network.myPlayer.index = index;
            DebugLogger.Log("Match starts as player " + index, GetType().Name);

            var avatars = SingletonInstance<AvatarManager>.Instance;
            var spawn = avatars.multiplayerStartingLocations[config.spawnPositions[index]];
            avatars.ChangeMultiplayerAvatarPrefab(config.avatarPrefabs[index]);
            avatars.SetCurrentAvatar(network.connection.InstantiateObject(avatars.currentAvatarPrefab, spawn.position, spawn.rotation));
            // The level is loaded to a marker, as a saved position is, since starting the level destroys it.
            var location = new GameObject("MultiplayerStartLocation").transform;
            location.SetPositionAndRotation(spawn.position, spawn.rotation);
            avatars.SetLoadedStartingLocation(location);
            SingletonInstance<GameManager>.Instance.ChangeGameState(GameManager.GetState<GameState_LoadingGame>().SetParameters(-1, true));
        }

        public void EndGame()
        {
            started = false;
            SingletonInstance<AvatarManager>.Instance.ClearLoadedStartingLocation();
        }
    }
}
