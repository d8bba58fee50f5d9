using UnityEngine;

namespace AirStrikeKit
{
    /// <summary>
    /// Sets the behavior of the players navigation system.
    /// </summary>
    public enum NavMode
    {
        /// <summary>
        /// Third is the zero value, so it is the default mode for an unset field.
        /// </summary>
        Third,
        Cockpit,
        None
    }
}
