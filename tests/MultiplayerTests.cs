using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// Multiplayer: rooms on the in-memory server, room events, the lobby and the match.
    /// </summary>
    public class MultiplayerTests : GameTest
    {
        static MultiplayerConnection Connected(string name)
        {
            var connection = Make<MultiplayerConnection>(name);
            connection.Connect();
            UnityHost.Step();
            return connection;
        }

        [Fact]
        public void TwoConnectionsMeetInARoomAndBothHearItsEvents()
        {
            var host = Connected("Host");
            var guest = Connected("Guest");
            Assert.Equal(NetworkState.IN_LOBBY, guest.state);
            host.JoinRoom("", "");
            UnityHost.Step();
            guest.JoinRandomRoom();
            UnityHost.Step();
            Assert.Equal(NetworkState.ROOM_JOINED, guest.state);
            Assert.True(host.isServer);
            Assert.False(guest.isServer);

            var heard = new List<string>();
            host.OnRoomEvent += (code, data) => heard.Add("host " + code + data);
            guest.OnRoomEvent += (code, data) => heard.Add("guest " + code + data);
            guest.SendRoomEvent(MultiplayerGameEvent.GAME_LOADED, "!");
            UnityHost.Step();
            Assert.Equal(new[] { "guest 5!", "host 5!" }, heard.OrderBy(h => h));
        }

        [Fact]
        public void AClosedRoomTakesNoOneAndTheNextPlayerServesWhenTheHostLeaves()
        {
            var host = Connected("Host");
            var guest = Connected("Guest");
            var late = Connected("Late");
            host.JoinRoom("", "");
            UnityHost.Step();
            guest.JoinRandomRoom();
            UnityHost.Step();
            host.CloseRoom();
            late.JoinRandomRoom();
            UnityHost.Step();
            Assert.True(late.isServer);
            int heard = 0;
            late.OnRoomEvent += (code, data) => heard++;
            host.SendRoomEvent(MultiplayerGameEvent.START_GAME, "");

            host.LeaveRoom();
            UnityHost.Step();
            Assert.Equal(NetworkState.LEFT_ROOM, host.state);
            Assert.True(guest.isServer);
            Assert.Equal(0, heard);
        }

        [Fact]
        public void ASpawnByPathAppearsForEveryPlayerInTheRoomWhereAsked()
        {
            Resources.assets["Ships/Fighter"] = new GameObject("Fighter");
            var host = Connected("Host");
            var guest = Connected("Guest");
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
