using TMPro;
using UnityEngine.UI;

namespace TELVEZO
{
    /// <summary>
    /// A save slot in the save/load list: shows when the slot was saved and how far the game got, or that it is
    /// empty; an empty slot can be saved into but not loaded.
    /// </summary>
    public class SaveSlot : Slot
    {
        public void SetData(int index, SlotSaveSlotsScreen screen, SaveGameInfo info, bool isSaveScreen)
        {
            gameObject.SetActive(true);
            SetData(index, screen);
            SetLabel(this, info != null ? info.GetSaveTimeString() + "  " + info.GetCompletionPercentString() : "Empty");
            button.interactable = isSaveScreen || info != null;
        }

        /// <summary>
        /// Writes the slot's text into its TextMesh Pro label, else its legacy Text label.
        /// </summary>
        internal static void SetLabel(Slot slot, string text)
        {
            var label = slot.GetComponentInChildren<TMP_Text>(true);
            if (label)
            {
                label.text = text;
            }
            else if (slot.GetComponentInChildren<Text>(true))
            {
                slot.GetComponentInChildren<Text>(true).text = text;
            }
        }
    }
}
