/*
 * A building plan tool that turns building placement and part selection on when grabbed or used
 * and off when released or unused, by firing two events with a true or false flag.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class ToolBuildingPlan : Tool
    {
        protected override void OnGrabbed()
        {
            base.OnGrabbed();

            // Base behaviour runs first; part selection is then toggled after placement and also
            // receives this tool as its first argument.
            EventManager.ExecuteEvent(HelperEventTypes.OnToggleBuildingPlacement, true);
            EventManager.ExecuteEvent(HelperEventTypes.OnToggleBuildingPartSelection, this, true);
        }
        protected override void OnUngrabbed()
        {
            base.OnUngrabbed();

            EventManager.ExecuteEvent(HelperEventTypes.OnToggleBuildingPlacement, false);
            EventManager.ExecuteEvent(HelperEventTypes.OnToggleBuildingPartSelection, this, false);

        }

        protected override void OnUsed()
        {
            base.OnUsed();

            EventManager.ExecuteEvent(HelperEventTypes.OnToggleBuildingPlacement, true);
            EventManager.ExecuteEvent(HelperEventTypes.OnToggleBuildingPartSelection, this, true);

        }
        /// <summary>
        /// Ending use turns both modes off even while the plan is still held.
        /// </summary>
        protected override void OnUnused()
        {
            base.OnUnused();

            EventManager.ExecuteEvent(HelperEventTypes.OnToggleBuildingPlacement, false);
            EventManager.ExecuteEvent(HelperEventTypes.OnToggleBuildingPartSelection, this, false);
        }
    }
}
