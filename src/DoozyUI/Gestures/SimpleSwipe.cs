/*
 * Names a swipe's direction, with None meaning that no swipe was made.
 */
using UnityEngine;

namespace DoozyUI.Gestures
{
    public enum SimpleSwipe
    {
        None,
        Left,
        Right,
        Up,
        Down
    }
}
