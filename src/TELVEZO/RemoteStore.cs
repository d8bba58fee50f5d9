/*
 * Base for stores whose items come from a remote backend.
 */
using UnityEngine;

namespace TELVEZO
{
    public abstract class RemoteStore : Store
    {

    }
}
