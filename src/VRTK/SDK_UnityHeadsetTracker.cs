/*
 * Declares an empty component type that adds no fields or behavior.
 */
using UnityEngine;
using VRTK;

namespace VRTK
{
    public class SDK_UnityHeadsetTracker : MonoBehaviour
    {
    }
}
