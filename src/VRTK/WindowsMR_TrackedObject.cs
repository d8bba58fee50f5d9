/*
 * Declares an empty component type that adds no fields or behavior.
 */
namespace VRTK
{
    using UnityEngine;

    public class WindowsMR_TrackedObject : MonoBehaviour
    {
    }
}
