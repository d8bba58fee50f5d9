namespace VRTK
{
    /// <summary>
    /// The headset SDK manager for the WindowsMR SDK.
    /// </summary>
    /// <remarks>
    /// The Windows MR SDK does not supply any headset information, therefore this maintains a fallback SDK setup.
    /// </remarks>
    [SDK_Description(typeof(SDK_WindowsMR))]
    public class SDK_WindowsMRHeadset : SDK_FallbackHeadset
    {
    }
}
