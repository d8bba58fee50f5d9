using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class ToolBuildingPlan : Tool
    {
        protected override void OnGrabbed()
        {
            base.OnGrabbed();

            // Both modes switch together; part selection also gets this tool as sender.
            EventManager.ExecuteEvent("OnToggleBuildingPlacement", true);
            EventManager.ExecuteEvent("OnToggleBuildingPartSelection", this, true);
        }
        protected override void OnUngrabbed()
        {
            base.OnUngrabbed();

            // Releasing mirrors grabbing, turning both off; use and unuse repeat the same on/off
            // pair.
            EventManager.ExecuteEvent("OnToggleBuildingPlacement", false);
            EventManager.ExecuteEvent("OnToggleBuildingPartSelection", this, false);

        }

        protected override void OnUsed()
        {
            base.OnUsed();

            EventManager.ExecuteEvent("OnToggleBuildingPlacement", true);
            EventManager.ExecuteEvent("OnToggleBuildingPartSelection", this, true);

        }
        protected override void OnUnused()
        {
            base.OnUnused();

            EventManager.ExecuteEvent("OnToggleBuildingPlacement", false);
            EventManager.ExecuteEvent("OnToggleBuildingPartSelection", this, false);
        }
    }
}
