/*
 * xUnit tests for multiplayer, in which the game's NetworkManager and extra standalone connections
 * share one in-memory server. MultiplayerScene builds the scene and swaps the spawn order. Guest
 * adds connections that act as other players, and StartMatch joins one guest to a room the host
 * creates, which starts the match. The tests check who is server and the player counts, the room
 * list slots, what happens when a player leaves or the host quits, and that an object spawned by
 * path appears once per connection in the room.
 */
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
        /// <summary>
        /// Shorthands for the singletons that every test queries.
        /// </summary>
        static NetworkManager network => NetworkManager.Instance;
        static GameManager game => GameManager.Instance;

        /// The example host's scene with the game's transport and a two-player match set up on its NetworkManager,
        /// run to the main menu; player 0 starts at the second start as the second avatar, player 1 at the first as the first.
        static void MultiplayerScene()
        {
            Scene.Build();
            var config = network.GetComponent<MultiplayerGameConfig>().config;
            // Reversing both lists swaps which start and which avatar each player index gets, so
            // player 0 ends up with the second of each.
            config.spawnPositions.Reverse();
            config.avatarPrefabs.Reverse();
            // The two starting locations sit at x 0 and x 10, so the position asserted for player
            // 0 is (10, 0, 5).
            for (int i = 0; i < 2; i++) AvatarManager.Instance.multiplayerStartingLocations[i].position = new Vector3(10 * i, 0, 5);
            RunUntil(() => game.currentGameState is GameState_MainMenu);
        }

        /// Another player's connection: its game runs elsewhere, so no NetworkManager hears it.
        static MultiplayerConnection Guest(string name)
        {
            var guest = Make<MultiplayerConnection>(name);
            guest.Connect();
            // The step lets the connection finish connecting before the caller uses it.
            UnityHost.Step();
            return guest;
        }

        /// The host opens multiplayer and creates a room; a guest's quick play joins it, which starts the match.
        static MultiplayerConnection StartMatch(List<int> guestHeard)
        {
            MultiplayerScene();
            var screen = MasterCanvas.Instance.GetScreen<MultiplayerPlaySelectScreen>();
            game.PlayMultiplayer();
            var guest = Guest("Guest");
            guest.OnRoomEvent += (code, data) => guestHeard.Add(code);
            UnityHost.Click("UIB - CreateRoom");
            // The step lets the host's room exist before the guest's random join searches for one.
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
            // The host created the room, so it is both the server and player index 0.
            Assert.Same(network.myPlayer, network.serverPlayer);
            Assert.Equal("MultiplayerAvatar 1(Clone)", AvatarManager.Instance.currentAvatar.name);
            Assert.Equal(new Vector3(10, 0, 5), AvatarManager.Instance.currentAvatar.transform.position);
            // The guest hears the room events in order, first LOAD_GAME and then GAME_LOADED.
            Assert.Equal(new[] { MultiplayerGameEvent.LOAD_GAME, MultiplayerGameEvent.GAME_LOADED }, guestHeard);

            // The only room is taken by the match, so a late random join ends up as server of a
            // room of its own, and the host's count stays at 2.
            var late = Guest("Late");
            late.JoinRandomRoom();
            UnityHost.Step();
            Assert.True(late.isServer);
            Assert.Equal(2, network.playerCount);

            // A plain Connection is in a room straight after the call, with no step in between.
            var offline = Make<Connection>("Offline");
            offline.JoinRandomRoom();
            Assert.True(offline.isInRoom);
        }

        [Fact]
        public void TheRoomListShowsOpenRoomsAndASlotJoinsItsRoom()
        {
            MultiplayerScene();
            var screen = MasterCanvas.Instance.GetScreen<MultiplayerPlaySelectScreen>();
            game.PlayMultiplayer();
            RunUntil(() => network.connection.state == NetworkState.IN_LOBBY);
            var first = Guest("First");
            first.JoinRoom("", "");
            var second = Guest("Second");
            second.JoinRoom("", "");
            UnityHost.Step();
            // The slot texts are read in child order and compared with network.rooms in its own
            // order.
            var shown = screen.GetComponentsInChildren<RoomSelectSlot>().Select(s => s.GetComponentInChildren<TMPro.TMP_Text>().text).ToList();
            // The guests' rooms have no player limit.
            Assert.Equal(network.rooms.Select(r => r.Name + "  1/0"), shown);

            // Clicking the first room's slot joins it as a client, which makes two players with
            // the guest who owns it.
            UnityHost.Click("UIB - Room 1");
            UnityHost.Step();
            Assert.Equal(NetworkState.ROOM_JOINED, network.connection.state);
            Assert.False(network.isServer);
            Assert.Equal(2, network.playerCount);
        }

        [Fact]
        public void ADepartureEndsTheMatchUnlessDroppedGamesGoOn()
        {
            var guest = StartMatch(new List<int>());
            // With dropped-game reconnection on, the host reopens the room and a third player
            // joins and leaves, yet the match goes on with 2 players.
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
            // With reconnection off, the guest's departure sends the game to the ending state and
            // then back to the main menu. The room is left, the player list is empty and the plain
            // Avatar is back.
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
            // Once the host has gone, the guest left in the room becomes its server.
            Assert.True(guest.isServer);
        }

        [Fact]
        public void ASpawnByPathAppearsForEveryPlayerInTheRoomWhereAsked()
        {
            MultiplayerScene();
            // The object is registered under the path that InstantiateObject resolves below.
            Resources.assets["Ships/Fighter"] = new GameObject("Fighter");
            var host = Guest("Host");
            var guest = Guest("Guest");
            host.JoinRoom("", "");
            UnityHost.Step();
            guest.JoinRandomRoom();
            UnityHost.Step();
            // The host spawns by path and the step lets the spawn reach the guest. Each connection
            // should then hold one clone at (1, 2, 3), and the host's returned instance is one of
            // them.
            var mine = host.InstantiateObject("Ships/Fighter", new Vector3(1, 2, 3), Quaternion.identity);
            UnityHost.Step();
            // The registered object is named Fighter without (Clone), so only the spawned copies
            // are counted.
            var all = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Fighter(Clone)").ToList();
            Assert.Equal(2, all.Count);
            Assert.All(all, t => Assert.Equal(new Vector3(1, 2, 3), t.position));
            Assert.Contains(mine.transform, all);
        }
    }
}
