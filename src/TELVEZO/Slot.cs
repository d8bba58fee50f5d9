using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO
{
    /// <summary>
    /// One clickable entry of a slot list: a click on its button calls its screen's SelectSlot with its index.
    /// Until SetData says otherwise, the screen is the parent one and the index is the slot's place among its
    /// siblings.
    /// </summary>
    public class Slot : MonoBehaviour
    {
        public Button button;
        protected int index;
        protected SlotSelectScreen screen;

        protected virtual void Awake()
        {
            if (!button)
            {
                button = GetComponentInChildren<Button>(true);
            }
            screen = GetComponentInParent<SlotSelectScreen>();
            index = transform.GetSiblingIndex();
            button.onClick.AddListener(Select);
        }

        public void SetData(int index, SlotSelectScreen screen)
        {
            this.index = index;
            this.screen = screen;
        }

        public void Select()
        {
            screen.SelectSlot(index);
        }
    }
}
