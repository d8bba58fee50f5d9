/*
 * Save-slot screen used both to save and to load, with the mode chosen by isSaveScreen. Slots are
 * filled through a callback from SaveManager's slot info. Selecting a slot either saves into it
 * and then fires DoozyUI's back event, or starts the game from that slot.
 */
namespace TELVEZO
{
    using UnityEngine;

    public class SlotSaveSlotsScreen : SlotSelectScreen
    {

        /// <summary>
        /// Must be set before the screen is shown, because DisplaySlots passes it to each slot; the
        /// two Show helpers below set it first.
        /// </summary>
        public bool isSaveScreen = false;

        protected override void DisplaySlots()
        {
            SingletonInstance<SaveManager>.Instance.GetSaveSlotsInfo(result =>
                {
                    // Display the slots for each save game
                    for (int i = 0; i < result.Count; ++i)
                    {
                        // Get the next Slot
                        var slot = GetNextSlot(i);
                        // A null slot, such as an index past the static views, is skipped, so
                        // extra save entries are not shown.
                        if (slot)
                        {
                            // Setup slot
                            (slot as SaveSlot).SetData(i, this, result[i],isSaveScreen);
                        }
                    }
                }
            );
        }

        public override void SelectSlot(int slot)
        {
            if (isSaveScreen)
            {
               // The back event fires only after the save completes, from SaveManager's callback.
               SingletonInstance<SaveManager>.Instance.Save(slot,()=>
               {
                    DoozyUI.UIManager.BackButtonEvent();
               });
            }
            else
            {
                SingletonInstance<GameManager>.Instance.PlayFromSavedSlot(slot);
            }
        }

        public void ShowSlotsToLoad()
        {
            isSaveScreen = false;
            Show(true);
        }

        public void ShowSlotsToSave()
        {
            isSaveScreen = true;
            Show(true);
        }
    }
}
