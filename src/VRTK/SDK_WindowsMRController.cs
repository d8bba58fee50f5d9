namespace VRTK
{
    /// <summary>
    /// The controller SDK manager for the WindowsMR SDK.
    /// </summary>
    /// <remarks>
    /// The Windows MR SDK does not supply any controller information, therefore this maintains a fallback SDK setup.
    /// </remarks>
    [SDK_Description(typeof(SDK_WindowsMR))]
    public class SDK_WindowsMRController : SDK_FallbackController
    {
    }
}
