using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// An id set on the object in the editor that stays the same from one session to the next, so saved data
    /// finds its object again. Copies of the object share it.
    /// </summary>
    public class UniqueId : MonoBehaviour
    {
        public string uniqueId;
    }
}
