// Stand-in for the AirStrikeKit flight plug-in's MouseLock: locks and hides the cursor.
using UnityEngine;

namespace AirStrikeKit
{
    public static class MouseLock
    {
        public static bool MouseLocked
        {
            get => Cursor.lockState == CursorLockMode.Locked;
            set { Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None; Cursor.visible = !value; }
        }
    }
}
