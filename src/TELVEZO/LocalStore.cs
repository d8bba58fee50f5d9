/*
 * Base for stores whose items come from local data, holding a catalog list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    public abstract class LocalStore : Store
    {
        public List<GameObject> catalog = new List<GameObject>();
    }
}
