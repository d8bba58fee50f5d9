using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Starts and ends a multiplayer match from the NetworkManager's object, placing each player by its index with
    /// the config's spawn positions and avatar prefabs.
    /// </summary>
    public class MultiplayerGameConfig : MonoBehaviour
    {
        public MultiplayerGameConfigBase config;

        public void InitiateGameStart()
        {
        }

        public void EndGame()
        {
        }
    }
}
