/*
 * Declares a transport plugin contract that adds an auth key and an entity token, and names two
 * plugin kinds.
 */
using PlayFab.ClientModels;

namespace PlayFab
{
    public interface IPlayFabTransportPlugin : ITransportPlugin, IPlayFabPlugin
    {
        string AuthKey { get; set; }
        string EntityToken { get; set; }
    }

    public enum PluginContract
    {
        PlayFab_Serializer,
        PlayFab_Transport
    }
}
