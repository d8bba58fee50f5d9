/*
 * Holds the current player's account info and profile, copying each one into DataCache under a
 * fixed key when it is set, and supplies a device id kept in PlayerPrefs.
 */
using UnityEngine;

namespace TELVEZO
{
    public class PlayerManager : SingletonInstance<PlayerManager>
    {
        private PlayerAccountInfoBase _currentPlayerAccountInfo;
        private PlayerProfileBase _currentPlayerPlayerProfile;

        //PROPERTIES
        public PlayerAccountInfoBase currentPlayerAccountInfo { get { return _currentPlayerAccountInfo; } }
        public PlayerProfileBase currentPlayerPlayerProfile { get { return _currentPlayerPlayerProfile; } }

        public void SetPlayerAccountInfo(PlayerAccountInfoBase accountInfo)
        {
            _currentPlayerAccountInfo = accountInfo;
            SingletonInstance<DataCache>.Instance.SetData<PlayerAccountInfoBase>("AccountInfo", accountInfo, false);
        }

        public void SetPlayerProfile(PlayerProfileBase playerProfile)
        {
            _currentPlayerPlayerProfile = playerProfile;
            // The name-changed event fires before the profile is cached.
            EventManager.ExecuteEvent(HelperEventTypes.OnPlayerNameChanged);
            SingletonInstance<DataCache>.Instance.SetData<PlayerProfileBase>("PlayerProfile", playerProfile, false);
        }

        public bool isLoggedIn {
            get {
                // Login depends only on account info having been set; the profile does not count.
                return currentPlayerAccountInfo != null;
            }
        }

        public string DeviceUniqueId {
            get {
                // The first read stores SystemInfo.deviceUniqueIdentifier under "deviceId", and
                // later reads return the stored value; each read also rewrites and saves
                // PlayerPrefs.
                string deviceId = PlayerPrefs.GetString("deviceId", this.DefaultDeviceId);
                PlayerPrefs.SetString("deviceId", deviceId);
                PlayerPrefs.Save();
                return deviceId;
            }
        }

        public string DefaultDeviceId {
            get {
                return SystemInfo.deviceUniqueIdentifier;
            }
        }
    }
}
