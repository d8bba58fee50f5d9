/*
 * Chooses how controller input is read: not at all, by key code, or by virtual button.
 */
using UnityEngine;

namespace DoozyUI
{
    public enum ControllerInputMode
    {
        None,
        KeyCode,
        VirtualButton
    }
}
