/*
 * Store subclass for a remote backend, with no behaviour of its own.
 */
using UnityEngine;

namespace TELVEZO
{
    public class SteamStore : RemoteStore
    {

    }
}
