using System.Linq;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Singleton parent of the GameSettings: finds them by name and says whether they are kept in PlayerPrefs.
    /// </summary>
    public class SettingsManager : SingletonInstance<SettingsManager>
    {
        public bool saveToPlayerPrefs = true;

        /// <summary>
        /// The child setting with that name, or null.
        /// </summary>
        public GameSetting GetSetting(string settingName)
        {
            return GetComponentsInChildren<GameSetting>(true).FirstOrDefault(s => s.settingName == settingName);
        }
    }
}
