namespace VRTK
{
    /// <summary>
    /// The Boundaries SDK manager for the Windows MR SDK.
    /// </summary>
    /// <remarks>
    /// The Windows MR SDK does not supply any boundaries information, therefore this maintains a fallback SDK setup.
    /// </remarks>
    [SDK_Description(typeof(SDK_WindowsMR))]
    public class SDK_WindowsMRBoundaries : SDK_FallbackBoundaries
    {
    }
}
