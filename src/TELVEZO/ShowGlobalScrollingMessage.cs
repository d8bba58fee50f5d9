/*
 * Broadcasts a list of messages through the ShowScrollingMessage event, either at once or after a
 * delay in seconds set through ScheduleManager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    public class ShowGlobalScrollingMessage : MonoBehaviour
    {
        public void ShowScrollingMessage(List<string> msgs, float delay = 0)
        {
            // A delay of zero or less sends at once. The lambda holds the same list reference, so
            // changes made before the delay ends are seen.
            if (delay > 0)
            {
                ScheduleManager.Schedule(delay, () => { EventManager.ExecuteEvent(HelperEventTypes.ShowScrollingMessage, msgs); });
            }
            else
            {
                EventManager.ExecuteEvent(HelperEventTypes.ShowScrollingMessage, msgs);
            }
        }
    }
}
