namespace VRTK
{
    using UnityEngine;

    /// <summary>
    /// The System SDK manager for the WindowsMR SDK.
    /// </summary>
    ///
    /// <remarks>
    /// **Supported Headsets**
    /// * HMD
    ///   * All WindowsMR headsets that have built-in motion controllers.
    /// * Controllers
    ///   * None - Uses the built-in motion controllers on the supported HMD headsets.  User must be paired with the device.
    ///   * Xbox One - Requires the user to install the Xbox UWP controller app.
    ///
    /// **Common Prefabs locations:**
    /// * Boundaries = VRTK/Prefabs/BoundariesManager/WindowsMR_BoundariesManager
    /// * Controller = VRTK/Prefabs/Controllers/WindowsMR_ControllerManager
    /// * Headset = VRTK/Prefabs/CameraRig/WindowsMR_CameraRig
    ///
    /// **Script Usage:**
    ///  * Place this script on the VRTK_SDKManager object
    ///
    /// **Notes**
    /// * Manual alteration of the `ScriptingDefineSymbols` on the PlayerSettings should be made for specific SDKs
    /// </remarks>
    [SDK_Description("WindowsMR", "VRTK_DEFINE_SDK_WINDOWSMR", "WindowsMR", "WSA")]
    public class SDK_WindowsMR : SDK_FallbackSystem
    {
    }
}
