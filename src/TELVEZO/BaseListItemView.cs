using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// One row of a ListView; ItemIndex is the index of the entry it shows.
    /// </summary>
    public class BaseListItemView : MonoBehaviour
    {
        public int ItemIndex { get; set; }
    }
}
