namespace VRTK
{
    /// <summary>
    /// The System SDK manager for the Ximmerse SDK.
    /// </summary>
    ///
    /// <remarks>
    /// **Supported Headsets**
    /// * HMD
    ///   * Standalone
    ///     * Oculus (Tested)
    ///   * Android
    ///     * DayDream (Tested)
    /// * Controllers
    ///   * None - Ximmerse provides alternative controller wands to be used instead of the traditional controllers but these are not supported by this SDK plugin as they are not official.
    ///   * DayDream (Tested)
    ///   * Oculus (Untested)
    ///
    /// **Common Prefabs locations:**
    /// * Boundaries = VRTK/Prefabs/BoundariesManager/Ximmerse_BoundariesManager
    /// * Controller = VRTK/Prefabs/Controllers/Ximmerse_ControllerManager
    /// * Headset = VRTK/Prefabs/CameraRig/Ximmerse_CameraRig
    ///
    /// **Script Usage:**
    ///  * Place this script on the VRTK_SDKManager object
    ///
    /// **Notes**
    /// * Manual alteration of the `ScriptingDefineSymbols` on the PlayerSettings should be made for specific SDKs
    /// </remarks>
    [SDK_Description("Ximmerse (Standalone:Oculus)", "VRTK_DEFINE_SDK_XIMMERSE", "Oculus", "Standalone", index: 0)]
    [SDK_Description("Ximmerse (Android:Daydream)", "VRTK_DEFINE_SDK_XIMMERSE", "daydream", "Android", index: 1)]
    public class SDK_XimmerseSystem : SDK_FallbackSystem
    {
    }
}
