namespace VRTK
{
    using UnityEngine;

    /// <summary>
    /// The controller manager script for the Windows MR Controller SDK implementation.
    /// </summary>
    public class WindowsMR_ControllerManager : MonoBehaviour
    {
    }
}
