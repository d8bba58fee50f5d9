using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// A named game setting holding a number, a flag or a string. Changing it raises its change event with the
    /// setting and, when the SettingsManager saves to PlayerPrefs, stores it there; it is read back at start.
    /// </summary>
    public class GameSetting : MonoBehaviour
    {
        public string settingName = string.Empty;
        public GameSettingType type;
        public float value;
        public string stringValue = string.Empty;

        public string onChangeEventName { get { return EventNameHelper.GetSettingChangeEventName(settingName); } }
        public bool boolValue { get { return value != 0; } }
        public int intValue { get { return Mathf.RoundToInt(value); } }

        void Awake()
        {
            if (saveToPlayerPrefs && PlayerPrefs.HasKey(settingName))
            {
                value = PlayerPrefs.GetFloat(settingName);
                stringValue = PlayerPrefs.GetString(settingName + "_text", stringValue);
            }
        }

        static bool saveToPlayerPrefs { get { return SingletonInstance<SettingsManager>.Instance && SingletonInstance<SettingsManager>.Instance.saveToPlayerPrefs; } }

        public void SetValue(float newValue)
        {
            value = newValue;
            Changed();
        }

        public void SetBool(bool newValue)
        {
            SetValue(newValue ? 1 : 0);
        }

        /// <summary>
        /// A string setting also moves its number, since listeners only react when the number changes.
        /// </summary>
        public void SetString(string newValue)
        {
            stringValue = newValue;
            value = newValue.GetHashCode();
            Changed();
        }

        void Changed()
        {
            if (saveToPlayerPrefs)
            {
                PlayerPrefs.SetFloat(settingName, value);
                PlayerPrefs.SetString(settingName + "_text", stringValue);
                PlayerPrefs.Save();
            }
            EventManager.ExecuteEvent<GameSetting>(onChangeEventName, this);
        }
    }
}
