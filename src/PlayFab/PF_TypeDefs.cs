/*
 * Declares a callback type that takes a PlayFabError.
 */
namespace PlayFab
{
    public delegate void ErrorCallback(PlayFabError error);
}
