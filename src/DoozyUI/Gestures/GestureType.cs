/*
 * Lists the recognized gesture kinds: a tap, a long tap, or a swipe.
 */
using UnityEngine;

namespace DoozyUI.Gestures
{
    public enum GestureType
    {
        Tap,
        LongTap,
        Swipe
    }
}
