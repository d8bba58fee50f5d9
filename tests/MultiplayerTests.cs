using System.Collections.Generic;
using System.Linq;
using TELVEZO.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// Multiplayer: rooms on the in-memory server, the room list, the match's start and end, spawning for the room.
    /// </summary>
    public class MultiplayerTests : GameTest
    {
        static NetworkManager network => NetworkManager.Instance;
        static GameManager game => GameManager.Instance;

        /// The example host's scene with the game's transport and a two-player match set up on its NetworkManager,
        /// run to the main menu; player 0 starts at "Spawn 1" as "Avatar 1", player 1 at "Spawn 0" as "Avatar 0".
        static void MultiplayerScene()
        {
            Scene.Build();
            Object.DestroyImmediate(network.GetComponent<Connection>());
            network.gameObject.AddComponent<MultiplayerConnection>();
            var config = network.gameObject.AddComponent<MultiplayerGameConfig>().config;
            config.spawnPositions.AddRange(new[] { 1, 0 });
            config.avatarPrefabs.AddRange(new[] { 1, 0 });
            for (int i = 0; i < 2; i++)
            {
                var spawn = new GameObject("Spawn " + i).transform;
                spawn.position = new Vector3(10 * i, 0, 5);
                AvatarManager.Instance.multiplayerStartingLocations.Add(spawn);
                AvatarManager.Instance.multiplayerAvatarPrefabs.Add(new GameObject("Avatar " + i));
            }
            network.playerCountToStart = 2;
            RunUntil(() => game.currentGameState is GameState_MainMenu);
        }

        /// The room list screen as a designer builds it: quick play, create room and two room slots.
        static MultiplayerPlaySelectScreen RoomScreen()
        {
            var go = new GameObject("MultiplayerPlaySelectScreen");
            go.SetActive(false);
            var screen = go.AddComponent<MultiplayerPlaySelectScreen>();
            screen.startHostingImmediately = true;
            screen.quickPlayButton = new GameObject("UIB - QuickPlay").AddComponent<Button>();
            screen.createRoomButton = new GameObject("UIB - CreateRoom").AddComponent<Button>();
            foreach (var child in new Component[] { screen.quickPlayButton, screen.createRoomButton }) child.transform.SetParent(go.transform);
            for (int i = 0; i < 2; i++)
            {
                var slot = new GameObject("Room Slot " + i);
                slot.transform.SetParent(go.transform);
                slot.AddComponent<Button>();
                slot.AddComponent<Text>();
                slot.AddComponent<RoomSelectSlot>();
            }
            go.SetActive(true);
            return screen;
        }

        /// Another player's connection: its game runs elsewhere, so no NetworkManager hears it.
        static MultiplayerConnection Guest(string name)
        {
            var guest = Make<MultiplayerConnection>(name);
            guest.Connect();
            UnityHost.Step();
            return guest;
        }

        /// The host opens multiplayer and creates a room; a guest's quick play joins it, which starts the match.
        static MultiplayerConnection StartMatch(List<int> guestHeard)
        {
            MultiplayerScene();
            var screen = RoomScreen();
            game.PlayMultiplayer();
            var guest = Guest("Guest");
            guest.OnRoomEvent += (code, data) => guestHeard.Add(code);
            UnityHost.Click("UIB - CreateRoom");
            UnityHost.Step();
            guest.JoinRandomRoom();
            RunUntil(() => game.levelInProgress);
            return guest;
        }

        [Fact]
        public void TwoConnectionsMeetInARoomAndEnoughPlayersStartTheMatchForTheRoom()
        {
            var guestHeard = new List<int>();
            var guest = StartMatch(guestHeard);
            Assert.True(network.isServer);
            Assert.False(guest.isServer);
            Assert.Equal(new[] { 0, 1 }, network.connectedPlayers.Select(p => p.index));
            Assert.Same(network.myPlayer, network.serverPlayer);
            Assert.Equal("Avatar 1(Clone)", AvatarManager.Instance.currentAvatar.name);
            Assert.Equal(new Vector3(10, 0, 5), AvatarManager.Instance.currentAvatar.transform.position);
            Assert.Equal(new[] { MultiplayerGameEvent.LOAD_GAME, MultiplayerGameEvent.GAME_LOADED }, guestHeard);

            var late = Guest("Late");
            late.JoinRandomRoom();
            UnityHost.Step();
            Assert.True(late.isServer);
            Assert.Equal(2, network.playerCount);
        }

        [Fact]
        public void TheRoomListShowsOpenRoomsAndASlotJoinsItsRoom()
        {
            MultiplayerScene();
            var screen = RoomScreen();
            game.PlayMultiplayer();
            UnityHost.Step();
            Assert.Equal(NetworkState.IN_LOBBY, network.connection.state);
            var first = Guest("First");
            first.JoinRoom("", "");
            var second = Guest("Second");
            second.JoinRoom("", "");
            UnityHost.Step();
            var shown = screen.GetComponentsInChildren<RoomSelectSlot>().Select(s => s.GetComponent<Text>().text).ToList();
            // The guests' rooms have no player limit.
            Assert.Equal(network.rooms.Select(r => r.Name + "  1/0"), shown);

            UnityHost.Click("Room Slot 1");
            UnityHost.Step();
            Assert.Equal(NetworkState.ROOM_JOINED, network.connection.state);
            Assert.False(network.isServer);
            Assert.Equal(2, network.playerCount);
        }

        [Fact]
        public void ADepartureEndsTheMatchUnlessDroppedGamesGoOn()
        {
            var guest = StartMatch(new List<int>());
            network.tryReconnectDroppedGame = true;
            var other = Guest("Other");
            network.connection.OpenRoom();
            other.JoinRandomRoom();
            UnityHost.Step();
            other.LeaveRoom();
            UnityHost.Step();
            Assert.True(game.levelInProgress);
            Assert.Equal(2, network.playerCount);

            network.tryReconnectDroppedGame = false;
            guest.LeaveRoom();
            UnityHost.Step();
            Assert.IsType<GameState_EndingGame>(game.currentGameState);
            RunUntil(() => game.currentGameState is GameState_MainMenu);
            Assert.False(network.isInRoom);
            Assert.Empty(network.connectedPlayers);
            Assert.Equal("Avatar", AvatarManager.Instance.currentAvatar.name);
        }

        [Fact]
        public void QuittingTheMatchLeavesTheRoom()
        {
            var guest = StartMatch(new List<int>());
            game.QuitGame();
            RunUntil(() => game.currentGameState is GameState_MainMenu);
            Assert.False(network.isInRoom);
            Assert.True(guest.isServer);
        }

        [Fact]
        public void ASpawnByPathAppearsForEveryPlayerInTheRoomWhereAsked()
        {
            MultiplayerScene();
            Resources.assets["Ships/Fighter"] = new GameObject("Fighter");
            var host = Guest("Host");
            var guest = Guest("Guest");
            host.JoinRoom("", "");
            UnityHost.Step();
            guest.JoinRandomRoom();
            UnityHost.Step();
            var mine = host.InstantiateObject("Ships/Fighter", new Vector3(1, 2, 3), Quaternion.identity);
            UnityHost.Step();
            var all = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Fighter(Clone)").ToList();
            Assert.Equal(2, all.Count);
            Assert.All(all, t => Assert.Equal(new Vector3(1, 2, 3), t.position));
            Assert.Contains(mine.transform, all);
        }
    }
}
