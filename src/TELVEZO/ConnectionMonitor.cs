using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Tells whether the device has no network connection.
    /// </summary>
    public static class ConnectionMonitor
    {
        public static bool NotConnected() => Application.internetReachability == NetworkReachability.NotReachable;
    }
}
