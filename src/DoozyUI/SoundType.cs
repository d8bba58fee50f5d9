/*
 * Groups sounds as all sounds, UI button sounds, or UI element sounds.
 */
using UnityEngine;

namespace DoozyUI
{
    public enum SoundType
    {
        All,
        UIButtons,
        UIElements
    }
}
