/*
 * Switches a set of game objects and a set of components together: StartReaction activates and
 * enables all of them, and StopReaction turns them off. Its own object can optionally join the
 * list, and everything can be switched off at Start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVEZO
{
    public class ReactionActivateObjects : Reaction
    {
        public List<GameObject> objectsToToggle      = new List<GameObject>();
        public List<MonoBehaviour> componentsToToggle = new List<MonoBehaviour>();
        public bool deactivateOnStart = false;

        public bool  includeSelf   = false;

        protected override void Awake()
        {
            base.Awake();

            // The Contains check stops this object from being listed twice when it was also
            // assigned by hand.
            if (includeSelf && !objectsToToggle.Contains(this.gameObject))
            {
                objectsToToggle.Add(this.gameObject);
            }
        }

        protected void Start()
        {
            // When includeSelf is set, this also deactivates this object itself.
            if (deactivateOnStart)
            {
                ToggleObjects(false);
            }
        }

        protected override void StartReaction()
        {
            ToggleObjects(true);
        }

        protected override void StopReaction()
        {
            ToggleObjects(false);
        }

        void ToggleObjects(bool active)
        {
            for (int i = 0; i < objectsToToggle.Count; i++)
            {
                // Destroyed or unassigned entries are skipped, here and in the component loop.
                if (objectsToToggle[i])
                {
                    objectsToToggle[i].SetActive(active);
                }
            }            
            
            for (int i = 0; i < componentsToToggle.Count; i++)
            {
                if (componentsToToggle[i])
                {
                    componentsToToggle[i].enabled = active;
                }
            }
        }
    }
}
