/*
 * Slot select screen with no behaviour of its own, relying entirely on the base slot handling.
 */
namespace TELVEZO
{
    using UnityEngine;
    using UnityEngine.UI;

    public class PlayerInventoryScreen : SlotSelectScreen
    {
    }
}
