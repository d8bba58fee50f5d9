/*
 * A backpack tool that carries no resource type and, each time an item is taken out, records a
 * time itemEnterDelay seconds later.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{

    public class ToolBackpack : Tool
    {
        public string inventoryName = "Inventory";

        public GameObject inventoryWindow;

        private TriggerProxy backpackContents;

        public float itemEnterDelay = 5;
        private float itemEnterTime;

        protected override void Awake()
        {
            base.Awake();

            // Set after base.Awake, so any type chosen in the inspector is replaced with NONE.
            type = ResourceType.NONE;

            backpackContents = GetComponentInChildren<TriggerProxy>();

            EventManager.RegisterEvent(HelperEventTypes.OnItemTakenFromBackpack, ItemTakenFromBackpack);
        }

        private void OnDestroy()
        {
            // Removes the same handler that Awake registered, so it stays registered no longer
            // than the object lives.
            EventManager.UnregisterEvent(HelperEventTypes.OnItemTakenFromBackpack, ItemTakenFromBackpack);
        }



        private void ItemTakenFromBackpack()
        {
            // Example: an item taken at time 10 with the default delay of 5 gives 15; each later
            // take restarts the delay.
            itemEnterTime = Time.time + itemEnterDelay;
        }
    }
}
