using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Singleton holder of the title's and player's data that the game reads while it runs. What the backend hands
    /// in is also written to DataCache, where an offline start finds it.
    /// </summary>
    public class GameData : SingletonInstance<GameData>
    {
        /// <summary>
        /// Lets the game start without a network connection.
        /// </summary>
        public bool allowOfflinePlay;

        public Dictionary<string, string> titleData = new Dictionary<string, string>();
        public List<CatalogItemBase> allItems = new List<CatalogItemBase>();
        public Dictionary<string, StoreItemBase> localStoreItemDefinitions = new Dictionary<string, StoreItemBase>();
        public List<TitleNewsBase> gameNews = new List<TitleNewsBase>();
        public Dictionary<string, string> playerData = new Dictionary<string, string>();
        /// <summary>
        /// The version of playerData, cached as "pdv": it is the server's version when the data came from or went to
        /// the server, and one more for each save made offline.
        /// </summary>
        public int playerDataVersion;
        public Dictionary<string, int> playerStatistics = new Dictionary<string, int>();
        public PlayerInventory inventory = new PlayerInventory();

        public void SetTitleData(Dictionary<string, string> data)
        {
            titleData = data;
            SingletonInstance<DataCache>.Instance.SetData("TitleData", data, true);
        }

        public void SetAllItems(List<CatalogItemBase> items)
        {
            allItems = items;
            SingletonInstance<DataCache>.Instance.SetData("ItemsCatalog", items, true);
        }

        public void SetLocalStoreItems(List<StoreItemBase> items)
        {
            localStoreItemDefinitions = items.ToDictionary(i => i.itemId, i => i);
            SingletonInstance<DataCache>.Instance.SetData("LocalStore", items, true);
        }

        public void SetTitleNews(List<TitleNewsBase> news)
        {
            gameNews = news;
            SingletonInstance<DataCache>.Instance.SetData("TitleNews", news, true);
            EventManager.ExecuteEvent(HelperEventTypes.OnTitleNewsChanged);
        }

        /// <summary>
        /// Null data (after a logout) leaves the player with no data, and removes it from the cache.
        /// </summary>
        public void SetPlayerData(Dictionary<string, string> data, int version)
        {
            playerData = data ?? new Dictionary<string, string>();
            playerDataVersion = version;
            SingletonInstance<DataCache>.Instance.SetData("PlayerData", data, false);
            SingletonInstance<DataCache>.Instance.SetData("pdv", version, false);
        }

        public void UpdatePlayerData(Dictionary<string, string> data)
        {
            foreach (var pair in data)
            {
                playerData[pair.Key] = pair.Value;
            }
        }

        public void SetPlayerStatistics(Dictionary<string, int> statistics)
        {
            playerStatistics = statistics;
        }
    }
}
