/*
 * Forwards every reaction to a fixed list of ReactionTargets, which can also include the one on
 * this object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVEZO
{
    public class ReactionDestinationTargetObjects : ReactionDestination
    {
        public List<ReactionTarget> targetGameobjects = new List<ReactionTarget>();

        public bool includeSelf = false;

        void Awake()
        {
            if (includeSelf)
            {
                // If this object has no ReactionTarget, the entry added is empty and React skips
                // it.
                ReactionTarget selfTarget = GetComponent<ReactionTarget>();
                if (!targetGameobjects.Contains(selfTarget))
                {
                    targetGameobjects.Add(selfTarget);
                }
            }
        }

        public override void React(ReactionType type, GameObject interactingObject)
        {
            for (int i = 0; i < targetGameobjects.Count; i++)
            {
                // Destroyed or unassigned targets are skipped.
                if (targetGameobjects[i])
                {
                    targetGameobjects[i].React(type);
                }
            }
        }
    }
}
