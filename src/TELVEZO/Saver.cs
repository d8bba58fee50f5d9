using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Stores SaveManager's slot strings under their keys in PlayerPrefs, written to disk at once. Each call
    /// reports completion through its callback.
    /// </summary>
    public class Saver : MonoBehaviour
    {
        public void SaveData(string key, string data, string infoKey, string infoData, System.Action callback)
        {
            PlayerPrefs.SetString(key, data);
            PlayerPrefs.SetString(infoKey, infoData);
            PlayerPrefs.Save();
            if (callback != null) callback();
        }

        /// <summary>
        /// An empty string for a key that holds nothing.
        /// </summary>
        public void LoadData(string key, System.Action<string> callback)
        {
            callback(PlayerPrefs.GetString(key, string.Empty));
        }

        /// <summary>
        /// One entry a key, in order; an empty string where nothing is stored.
        /// </summary>
        public void GetSaveSlotsInfo(List<string> infoKeys, System.Action<List<string>> callback)
        {
            callback(infoKeys.ConvertAll(k => PlayerPrefs.GetString(k, string.Empty)));
        }

        public void DeleteSaveGameData(string key, string infoKey, System.Action callback)
        {
            PlayerPrefs.DeleteKey(key);
            PlayerPrefs.DeleteKey(infoKey);
            PlayerPrefs.Save();
            if (callback != null) callback();
        }
    }
}
