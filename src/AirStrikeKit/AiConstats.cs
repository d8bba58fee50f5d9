using UnityEngine;
namespace AirStrikeKit
{
    /// <summary>
    /// The current state for the assigned AI unit.
    /// </summary>
    public enum AIState
    {
        /// <summary>
        /// Idle is the zero value and so the default state of an unset field.
        /// </summary>
        Idle,
        Patrol,
        Attacking,
        TurnPosition
    }

    /// <summary>
    /// Sets the movement behavior of the assigned AI unit.
    /// </summary>
    public enum TargetBehavior
    {
        /// <summary>
        /// Static is the zero value and so the default for an unset field.
        /// </summary>
        Static,
        Moving,
        Flying
    }
}
