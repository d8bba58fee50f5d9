/*
 * Receives reaction types and runs every action registered for a type, in registration order.
 * Register and Unregister edit the per-type lists, and a type that was never registered does
 * nothing when reacted to.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVEZO
{
    public class ReactionTarget : MonoBehaviour
    {
        Dictionary<ReactionType, List<System.Action>> reactions = new Dictionary<ReactionType, List<System.Action>>();

        public void React(ReactionType type)
        {
            List<System.Action> actions = null;
            if (reactions.TryGetValue(type, out actions))
            {
                foreach (var act in actions)
                {
                    act();
                }
            }
        }

        public void Register(ReactionType type, System.Action action)
        {
            // None is never stored, so reacting to None runs nothing.
            if (type == ReactionType.None) { return;}

            List<System.Action> actions = null;

            if(!reactions.TryGetValue(type, out actions))
            {
                reactions[type] = new List<System.Action>();
                actions = reactions[type];
            }

            // The same action can be added more than once, and then it runs once per registration.
            actions.Add(action);
        }

        public void Unregister(ReactionType type, System.Action action)
        {
            List<System.Action> actions = null;
            if (reactions.TryGetValue(type, out actions))
            {
                // Remove drops only the first matching registration; unknown types or actions are
                // ignored.
                actions.Remove(action);
            }
        }
    }
}
