/*
 * UIScreen with no added behaviour, so showing and hiding use only the base hooks.
 */
namespace TELVEZO
{
    using UnityEngine;
    using UnityEngine.UI;

    public class PlayerProfileScreen : UIScreen
    {
    }
}
