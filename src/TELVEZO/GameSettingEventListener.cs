/*
 * Passes changes of one GameSetting to inspector UnityEvents, sending its bool, float, int and
 * string forms along with the inherited parameterless action. Awake resolves the setting, by name
 * from the SettingsManager or else from the same GameObject. It then subscribes to the setting's
 * own change event instead of eventName. A notification fires the events only when the float value
 * differs from the last one seen.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace TELVEZO
{
    [Serializable]
    public sealed class GameSettingEventBool : UnityEvent<bool>
    {
    }

    [Serializable]
    public sealed class GameSettingEventFloat : UnityEvent<float>
    {
    }

    [Serializable]
    public sealed class GameSettingEventInt : UnityEvent<int>
    {
    }

    [Serializable]
    public sealed class GameSettingEventString : UnityEvent<string>
    {
    }

    public class GameSettingEventListener : EventListener
    {
        public GameSetting gameSetting;
        public GameSettingEventBool onSettingEventBool = null;
        public GameSettingEventFloat onSettingEventFloat = null;
        public GameSettingEventInt onSettingEventInt = null;
        public GameSettingEventString onSettingEventString = null;

        /// <summary>
        /// -1 stands for "nothing seen yet", so the first notification fires unless the value is
        /// exactly -1.
        /// </summary>
        protected float lastValue = -1f;
      
        protected override void Awake()
        {
            if (gameSetting)
            {
                eventName = gameSetting.settingName;
            }

            if (string.IsNullOrEmpty(eventName))
            {
                gameSetting = GetComponent<GameSetting>();
            }
            else
            {
                // The referenced setting only supplies the name; the instance the manager returns
                // for that name is the one watched.
                gameSetting = SingletonInstance<SettingsManager>.Instance.GetSetting(eventName);

            }

            // A setting must be resolved by this point; a null one throws here.
            EventManager.RegisterEvent<GameSetting>(gameSetting.onChangeEventName, OnSettingChanged);


        }


        void OnSettingChanged(GameSetting setting)
        {
            // Example: with a last value of 0.5, a new value of 0.8 fires, and a second
            // notification at 0.8 does not.
            if (setting.value != lastValue)
            {
                DebugLogger.Log(setting.settingName + "  Changed " + setting.value, string.Empty);
                ExecuteEvent();

            }
            lastValue = gameSetting.value;
        }

        protected override void ExecuteEvent()
        {
            // The inherited action runs first, then the typed events in the order bool, float,
            // int, string.
            base.ExecuteEvent();

            if (onSettingEventBool != null)
            {
                onSettingEventBool.Invoke(gameSetting.boolValue);
            }

            if (onSettingEventFloat != null)
            {
                onSettingEventFloat.Invoke(gameSetting.value);
            }

            if (onSettingEventInt != null)
            {
                onSettingEventInt.Invoke(gameSetting.intValue);
            }

            if (onSettingEventString != null)
            {
                onSettingEventString.Invoke(gameSetting.stringValue);
            }
        }


        protected override void OnValidate()
        {
            base.OnValidate();

            // This runs after base.OnValidate, so an assigned setting's name overrides a name
            // copied from a StringDefinition.
            if (gameSetting)
            {
                eventName = gameSetting.settingName;
            }
        }

    }
}
