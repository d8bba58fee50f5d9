namespace VRTK
{
    using UnityEngine;

    /// <summary>
    /// The System SDK manager for the Unity SDK.
    /// </summary>
    /// <remarks>
    /// **Supported Headsets**
    ///
    /// * Standalone
    ///   * Oculus (Tested)
    ///   * OpenVR (Untested)
    /// * Android
    ///   * Cardboard
    ///     * Additional Information: (Tested - 5.6.1p3, 2017.1.0)
    ///   * DayDream (Tested - 5.6.1p3, 2017.1.0)
    ///   * Oculus (Untested)
    ///   * OpenVR (Untested)
    ///
    /// **Script Usage:**
    ///  * Place this script on the VRTK_SDKManager object
    /// </remarks>
    [SDK_Description("Unity (Standalone:Oculus)", null, "Oculus", "Standalone")]
    [SDK_Description("Unity (Standalone:OpenVR)", null, "OpenVR", "Standalone", index: 1)]
    [SDK_Description("Unity (Android:Cardboard)", null, "cardboard", "Android", index: 2)]
    [SDK_Description("Unity (Android:Daydream)", null, "daydream", "Android", index: 3)]
    [SDK_Description("Unity (Android:Oculus)", null, "Oculus", "Android", index: 4)]
    [SDK_Description("Unity (Android:OpenVR)", null, "OpenVR", "Android", index: 5)]
    public class SDK_UnitySystem : SDK_BaseSystem
    {

        /// <summary>
        /// Always false: this system never reports its display as shown on the desktop.
        /// </summary>
        public override bool IsDisplayOnDesktop()
        {
            return false;
        }

        /// <summary>
        /// Always false, so this SDK never asks the app to render with fewer resources.
        /// </summary>
        public override bool ShouldAppRenderWithLowResources()
        {
            return false;
        }

        /// <summary>
        /// Empty body: the force flag is ignored, so this SDK never switches interleaved
        /// reprojection.
        /// </summary>
        public override void ForceInterleavedReprojectionOn(bool force)
        {
        }
    }
}
