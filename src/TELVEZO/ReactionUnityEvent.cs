/*
 * Invokes one UnityEvent when the reaction starts and another when it stops, each optionally after
 * a delay through ScheduleManager. A start cancels a pending delayed stop and a stop cancels a
 * pending delayed start, so when the two overlap only the later one fires.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{
    public class ReactionUnityEvent : Reaction
    {

        public UnityEvent actionStart;
        public float delayStart = 0;

        public UnityEvent actionStop;
        public float delayStop = 0;

        protected ScheduledEvent startEvent;
        protected ScheduledEvent stoppedEvent;

        protected override void StartReaction()
        {
            if (stoppedEvent != null)
            {
                // A stop still waiting from an earlier StopReaction is cancelled, so it cannot
                // fire after this start.
                ScheduleManager.Cancel(ref stoppedEvent);
            }

            // A delay of zero or less runs the start event at once, inside this call; the same
            // rule holds for stops.
            if (delayStart > 0)
            {
                startEvent = ScheduleManager.Schedule(delayStart, ExecuteActionStart);
            }
            else
            {
                ExecuteActionStart();
            }
        }

        protected override void StopReaction()
        {
            if (startEvent != null)
            {
                ScheduleManager.Cancel(ref startEvent);
            }

            if (delayStop > 0)
            {
                stoppedEvent = ScheduleManager.Schedule(delayStop, ExecuteActionStop);
            }
            else
            {
                ExecuteActionStop();
            }
        }

        protected void ExecuteActionStart()
        {
            // An unassigned event is skipped, here and in ExecuteActionStop.
            if (actionStart != null)
            {
                actionStart.Invoke();
            }
        }

        protected void ExecuteActionStop()
        {
            if (actionStop != null)
            {
                actionStop.Invoke();
            }
        }
    }
}
