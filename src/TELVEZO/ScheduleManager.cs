/*
 * Schedule creates one runner GameObject on first use and adds each event to its list. Every frame
 * the runner fires, once, each event whose EndTime has passed. Cancel takes an event out of the
 * list before that happens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Runs callbacks after a delay in game time, driven each frame by a runner object it creates.
    /// </summary>
    public static class ScheduleManager
    {
        class Runner : MonoBehaviour
        {
            public readonly List<ScheduledEvent> scheduled = new List<ScheduledEvent>();

            void Update()
            {
                // Loops over a copy, so callbacks may schedule or cancel events during the loop.
                foreach (var ev in scheduled.ToArray())
                {
                    // A failed Remove means an earlier callback this frame cancelled the event, so
                    // it is skipped. Example: a delay of 2 set at time 5 fires on the first frame
                    // at time 7 or later.
                    if (ev.EndTime > Time.time || !scheduled.Remove(ev)) continue;
                    ev.Callback?.Invoke();
                    ev.CallbackArg?.Invoke(ev.Argument);
                }
            }
        }

        static Runner runner;

        public static ScheduledEvent Schedule(float delay, Action callback)
        {
            if (!runner) runner = new GameObject("ScheduleManager").AddComponent<Runner>();
            var ev = new ScheduledEvent { Callback = callback, EndTime = Time.time + delay };
            runner.scheduled.Add(ev);
            return ev;
        }

        public static void Cancel(ref ScheduledEvent ev)
        {
            if (ev != null && runner) runner.scheduled.Remove(ev);
            // Clears the caller's variable even when no runner exists.
            ev = null;
        }
    }
}
