using UnityEngine;

namespace AirStrikeKit
{
    /// <summary>
    /// Global access to the AI finder pool.
    /// </summary>
    public static class AirStrike
    {
        /// <summary>
        /// Static field: null until assigned, and it keeps its value across scene loads.
        /// </summary>
        public static AIFinderPool AIPool;
    }

    /// <summary>
    /// Global access to the main game components.
    /// </summary>
    public static class AirStrikeGame
    {
        /// <summary>
        /// These static references outlive scene loads, so after a scene change they can point at
        /// destroyed objects.
        /// </summary>
        public static GameManager gameManager;
        public static GameUI gameUI;
        public static PlayerController playerController;
    }
}
