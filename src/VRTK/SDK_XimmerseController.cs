namespace VRTK
{
    /// <summary>
    /// The controller SDK manager for the Ximmerse SDK.
    /// </summary>
    /// <remarks>
    /// The Ximmerse SDK does not supply any controller information, therefore this maintains a fallback SDK setup.
    /// </remarks>
    [SDK_Description(typeof(SDK_XimmerseSystem))]
    [SDK_Description(typeof(SDK_XimmerseSystem), index: 1)]
    public class SDK_XimmerseController : SDK_FallbackController
    {
    }
}
