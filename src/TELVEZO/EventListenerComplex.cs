/*
 * Lets one component answer a named event with a bool, float, int or string payload by passing it
 * on to an inspector UnityEvent of the same type. Awake registers one generic handler for each
 * assigned field under eventName, and each handler checks its field again before invoking.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace TELVEZO
{
    /// <summary>
    /// A concrete [Serializable] subclass is the form Unity's inspector serializes for a
    /// one-argument UnityEvent, so each payload type gets one.
    /// </summary>
    [Serializable]
    public sealed class BoolEvent : UnityEvent<bool>
    {
    }

    [Serializable]
    public sealed class FloatEvent : UnityEvent<float>
    {
    }

    [Serializable]
    public sealed class IntEvent : UnityEvent<int>
    {
    }

    [Serializable]
    public sealed class StringEvent : UnityEvent<string>
    {
    }

    public class EventListenerComplex : EventListener
    {
        public BoolEvent onEventBool;
        public FloatEvent onEventFloat;
        public IntEvent onEventInt;
        public StringEvent onEventString;

        /// <summary>
        /// Each non-null typed event is registered. base.Awake is not called, so the parameterless
        /// action is not registered by this method.
        /// </summary>
        protected override void Awake()
        {
            // Unlike the base class, an empty eventName is not checked here, so the handlers are
            // registered under whatever name is set.
            if (onEventBool != null)
            {
                EventManager.RegisterEvent<bool>(eventName, OnBoolEvent);
            }
            if (onEventFloat != null)
            {
                EventManager.RegisterEvent<float>(eventName, OnFloatEvent);
            }
            if (onEventInt != null)
            {
                EventManager.RegisterEvent<int>(eventName, OnIntEvent);
            }
            if (onEventString != null)
            {
                EventManager.RegisterEvent<string>(eventName, OnStringEvent);
            }
        }

        void OnBoolEvent(bool val)
        {
            // The check is repeated so that a field cleared after registration is skipped rather
            // than invoked.
            if (onEventBool != null)
            {
                onEventBool.Invoke(val);
            }
        }

        void OnFloatEvent(float val)
        {
            if (onEventFloat != null)
            {
                onEventFloat.Invoke(val);
            }
        }

        void OnIntEvent(int val)
        {
            if (onEventInt != null)
            {
                onEventInt.Invoke(val);
            }
        }

        void OnStringEvent(string val)
        {
            if (onEventString != null)
            {
                onEventString.Invoke(val);
            }
        }

    }
}
