namespace VRTK
{
    /// <summary>
    /// The Boundaries SDK manager for the Ximmerse SDK.
    /// </summary>
    /// <remarks>
    /// The Ximmerse SDK does not supply any boundaries information, therefore this maintains a fallback SDK setup.
    /// </remarks>
    [SDK_Description(typeof(SDK_XimmerseSystem))]
    [SDK_Description(typeof(SDK_XimmerseSystem), index: 1)]
    public class SDK_XimmerseBoundaries : SDK_FallbackBoundaries
    {
    }
}
