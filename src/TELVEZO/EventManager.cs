/*
 * Keeps one shared dictionary from each event name to a list of delegates of any of the four
 * handler shapes. RegisterEvent and UnregisterEvent add or remove one delegate in that list.
 * ExecuteEvent walks a copy of it and calls only the handlers whose delegate type matches the
 * arguments given.
 */
using System;
using System.Collections.Generic;

namespace TELVEZO
{
    /// <summary>
    /// Static, name-keyed events with no argument and with one, two and three typed arguments. Handlers run in
    /// registration order; a name with no handlers does nothing; handlers of destroyed objects are dropped.
    /// </summary>
    public static class EventManager
    {
        /// <summary>
        /// Adding the same handler twice keeps two entries, so it runs twice, and one
        /// UnregisterEvent removes just the first match.
        /// </summary>
        static readonly Dictionary<string, List<Delegate>> events = new Dictionary<string, List<Delegate>>();

        public static void RegisterEvent(string eventName, Action handler) => Add(eventName, handler);
        public static void RegisterEvent<T>(string eventName, Action<T> handler) => Add(eventName, handler);
        public static void RegisterEvent<T1, T2>(string eventName, Action<T1, T2> handler) => Add(eventName, handler);
        public static void RegisterEvent<T1, T2, T3>(string eventName, Action<T1, T2, T3> handler) => Add(eventName, handler);

        public static void UnregisterEvent(string eventName, Action handler) => Remove(eventName, handler);
        public static void UnregisterEvent<T>(string eventName, Action<T> handler) => Remove(eventName, handler);
        public static void UnregisterEvent<T1, T2>(string eventName, Action<T1, T2> handler) => Remove(eventName, handler);
        public static void UnregisterEvent<T1, T2, T3>(string eventName, Action<T1, T2, T3> handler) => Remove(eventName, handler);

        public static void ExecuteEvent(string eventName) => Execute<Action>(eventName, h => h());
        public static void ExecuteEvent<T>(string eventName, T arg) => Execute<Action<T>>(eventName, h => h(arg));
        public static void ExecuteEvent<T1, T2>(string eventName, T1 arg1, T2 arg2) => Execute<Action<T1, T2>>(eventName, h => h(arg1, arg2));
        public static void ExecuteEvent<T1, T2, T3>(string eventName, T1 arg1, T2 arg2, T3 arg3) => Execute<Action<T1, T2, T3>>(eventName, h => h(arg1, arg2, arg3));

        static void Add(string eventName, Delegate handler)
        {
            // The list is created on first registration and stays in the dictionary even after
            // every handler is removed.
            if (!events.TryGetValue(eventName, out var list)) events[eventName] = list = new List<Delegate>();
            list.Add(handler);
        }

        static void Remove(string eventName, Delegate handler)
        {
            if (events.TryGetValue(eventName, out var list)) list.Remove(handler);
        }

        static void Execute<TDelegate>(string eventName, Action<TDelegate> call) where TDelegate : Delegate
        {
            if (!events.TryGetValue(eventName, out var list)) return;
            // Iterating over a copy lets handlers register or unregister during the call without
            // breaking the loop.
            foreach (var handler in list.ToArray())
            {
                // Skips a handler that an earlier handler in this same run has unregistered.
                if (!list.Contains(handler)) continue;
                // Unity reports a destroyed object as false, so its handler is dropped; handlers
                // with no target object, such as static methods, are kept.
                if (handler.Target is UnityEngine.Object target && !target) { list.Remove(handler); continue; }
                // A handler registered under the name with another signature is skipped silently,
                // for example an Action<int> when the event is run with a string.
                if (handler is TDelegate typed) call(typed);
            }
        }
    }
}
