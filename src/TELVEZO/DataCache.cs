using System.Text.Json;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Keeps the backend's last answers by key in PlayerPrefs, so that an offline start finds them. Title-wide data
    /// and the player's own data are kept apart. Storing null removes the key, so it reads as a miss.
    /// </summary>
    public class DataCache : SingletonInstance<DataCache>
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public bool TryGetData<T>(string key, out T value, bool titleData)
        {
            string json = PlayerPrefs.GetString(PrefsKey(key, titleData), null);
            value = json == null ? default : JsonSerializer.Deserialize<T>(json, options);
            return json != null;
        }

        public void SetData<T>(string key, T value, bool titleData)
        {
            if (value == null)
            {
                PlayerPrefs.DeleteKey(PrefsKey(key, titleData));
            }
            else
            {
                PlayerPrefs.SetString(PrefsKey(key, titleData), JsonSerializer.Serialize(value, options));
            }
            PlayerPrefs.Save();
        }

        static string PrefsKey(string key, bool titleData)
        {
            return (titleData ? "cache.title." : "cache.player.") + key;
        }
    }
}
