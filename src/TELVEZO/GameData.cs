using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Singleton holder of the title's and player's data that the game reads while it runs.
    /// </summary>
    public class GameData : SingletonInstance<GameData>
    {
        /// <summary>
        /// Lets the game start without a network connection.
        /// </summary>
        public bool allowOfflinePlay;
    }
}
