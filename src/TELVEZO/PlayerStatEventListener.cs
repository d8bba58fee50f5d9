/*
 * Fires the inherited action plus bool, float and int UnityEvents when a PlayerStat is reset or
 * changes in the way eventTime selects. Awake finds the stat, by name from PlayerStatusManager or
 * else on the same GameObject, and records its value as lastValue. It then subscribes to the
 * stat's own reset and change events, and OnDestroy removes both. Each handler updates lastValue
 * afterwards, which is how ON_INCR and ON_DECR tell the direction of a change.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace TELVEZO
{

#pragma warning disable 1591

    [Serializable]
    public sealed class PlayerStatEventBool : UnityEvent<bool>
    {
    }

    [Serializable]
    public sealed class PlayerStatEventFloat : UnityEvent<float>
    {
    }

    [Serializable]
    public sealed class PlayerStatEventInt : UnityEvent<int>
    {
    }

    [Serializable]
    public class PlayerStatEventListener : EventListener
    {
        /// <summary>
        /// ON_RESET fires from OnStatReset. OnStatChange has no case for it, so, like any unlisted
        /// value, it takes the default branch and also fires on every change.
        /// </summary>
        public PlayerStatEventType eventTime;
        public PlayerStat playerStat;

        protected float lastValue;

        public PlayerStatEventBool onStatEventBool = new PlayerStatEventBool();
        public PlayerStatEventFloat onStatEventFloat = new PlayerStatEventFloat();
        public PlayerStatEventInt onStatEventInt = new PlayerStatEventInt();

        protected override void Awake()
        {
            if (string.IsNullOrEmpty(eventName))
            {
                playerStat = GetComponent<PlayerStat>();
            }
            else
            {
                playerStat = SingletonInstance<PlayerStatusManager>.Instance.GetStat(eventName);
            }


            // A stat must have been found by this point; a null one throws here.
            lastValue = playerStat.value;



            EventManager.RegisterEvent<PlayerStat>(playerStat.onResetEventName, OnStatReset);

            EventManager.RegisterEvent<PlayerStat>(playerStat.onChangeEventName, OnStatChange);

        }

        void OnDestroy()
        {
            // Unity's null check also skips a stat that was destroyed before this component.
            if (playerStat)
            {
                EventManager.UnregisterEvent<PlayerStat>(playerStat.onResetEventName, OnStatReset);
                EventManager.UnregisterEvent<PlayerStat>(playerStat.onChangeEventName, OnStatChange);
            }
        }

        void OnStatReset(PlayerStat stat)
        {
            if (eventTime == PlayerStatEventType.ON_RESET)
            {
                ExecuteEvent();
            }

            lastValue = stat.value;
        }

        void OnStatChange(PlayerStat stat)
        {
            switch (eventTime)
            {
                case PlayerStatEventType.ON_MIN:
                    if (stat.value == stat.minValue)
                    {
                        ExecuteEvent();
                    }
                    break;
                case PlayerStatEventType.ON_MAX:
                    if (stat.value == stat.maxValue)
                    {
                        ExecuteEvent();
                    }
                    break;
                case PlayerStatEventType.ON_INCR:
                    // Example with lastValue 5 and a maximum of 10: a new value of 7 fires and 10
                    // does not, since reaching the maximum is left to ON_MAX.
                    if (stat.value > lastValue && stat.value < stat.maxValue)
                    {
                        ExecuteEvent();
                    }
                    break;
                case PlayerStatEventType.ON_DECR:
                    // This mirrors ON_INCR: a drop that lands exactly on the minimum does not
                    // fire.
                    if (stat.value < lastValue && stat.value > stat.minValue)
                    {
                        ExecuteEvent();
                    }
                    break;
                default:
                    ExecuteEvent();
                    break;
            }

            lastValue = stat.value;
        }

        protected override void ExecuteEvent()
        {
            base.ExecuteEvent();

            if (onStatEventBool != null)
            {
                // Values come from the resolved playerStat field, not from the stat passed to the
                // handler.
                onStatEventBool.Invoke(playerStat.boolValue);
            }

            if (onStatEventFloat != null)
            {
                onStatEventFloat.Invoke(playerStat.value);
            }

            if (onStatEventInt != null)
            {
                onStatEventInt.Invoke(playerStat.intValue);
            }
        }


        protected override void OnValidate()
        {
            base.OnValidate();

            // This is set after base.OnValidate, so an assigned stat's name overrides a name
            // copied from a StringDefinition.
            if (playerStat)
            {
                eventName = playerStat.statName;
            }
        }

    }
#pragma warning restore 1591
}
