/*
 * Each method puts a fixed prefix for its kind in front of the given name, so a stat named
 * "Health" changes under "OnStatChange_Health" and resets under "OnStatReset_Health".
 */
namespace TELVEZO
{
    /// <summary>
    /// Builds the EventManager names of stat, power-up and setting events, one distinct name per item and kind.
    /// </summary>
    public static class EventNameHelper
    {
        public static string GetStatResetEventName(string statName) => "OnStatReset_" + statName;
        public static string GetStatChangeEventName(string statName) => "OnStatChange_" + statName;
        /// <summary>
        /// The view names share the "OnStatChange" start, but their longer prefixes keep them
        /// distinct; a null or empty name gives just the prefix.
        /// </summary>
        public static string GetStatChangeViewValueEventName(string statName) => "OnStatChangeViewValue_" + statName;
        public static string GetStatChangeViewStateEventName(string statName) => "OnStatChangeViewState_" + statName;
        public static string GetPowerupCollectedEventName(string powerupName) => "OnPowerupCollected_" + powerupName;
        public static string GetPowerupWillExpireEventName(string powerupName) => "OnPowerupWillExpire_" + powerupName;
        public static string GetPowerupExpiredEventName(string powerupName) => "OnPowerupExpired_" + powerupName;
        public static string GetSettingChangeEventName(string settingName) => "OnSettingChange_" + settingName;
    }
}
