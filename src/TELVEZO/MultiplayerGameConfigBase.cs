/*
 * A serializable holder for two integer lists, spawnPositions and avatarPrefabs, which are both
 * empty by default.
 */
using System;
using System.Collections.Generic;

namespace TELVEZO
{
    [Serializable]
    public class MultiplayerGameConfigBase
    {
        public List<int> spawnPositions = new List<int>();
        public List<int> avatarPrefabs = new List<int>();
    }
}
