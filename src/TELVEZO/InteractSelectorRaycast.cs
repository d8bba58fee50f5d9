/*
 * Singleton that selects interactables by casting a ray from the main camera each frame, from the
 * screen centre or the mouse position, up to selectionDistance against the given layers. Only
 * changes of the hit object cause calls: the new object's actions are enabled and the previous
 * object's are disabled. When the ray hits nothing, the previous object's actions are disabled and
 * tracking is reset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    public class InteractSelectorRaycast : SingletonInstance<InteractSelectorRaycast>
    {
        public enum RayOrigin
        {
            MidScreen, MousePosition
        }

        public RayOrigin rayOrigin;
        public LayerMask layers;
        public float selectionDistance = 10f;
        public bool debug = false;

        private Ray ray;
        private RaycastHit hit;
        private Transform target, lastTarget;
        private List<InteractAction> actions = new List<InteractAction>();

        private void Update()
        {
            // Nothing happens without an enabled camera tagged MainCamera.
            if (Camera.main)
            {
                // Viewport point (0.5, 0.5) is the middle of the view.
                ray = rayOrigin == RayOrigin.MidScreen ? Camera.main.ViewportPointToRay(new Vector2(0.5f, 0.5f)) : Camera.main.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out hit, selectionDistance, layers))
                {
                    if (debug)
                    {
                        print("Hit " + hit.transform.name);
                    }

                    actions.Clear();

                    target = hit.transform;

                    // Enabling runs before disabling, so on a switch from A to B, B's actions are
                    // enabled before A's are disabled.
                    if (target && target != lastTarget)
                    {
                        actions.AddRange(target.GetComponents<InteractAction>());

                        for (int i = 0; i < actions.Count; i++)
                        {
                            actions[i].EnableInteraction();
                        }
                    }

                    if (lastTarget && lastTarget != target)
                    {
                        actions.Clear();
                        actions.AddRange(lastTarget.GetComponents<InteractAction>());

                        for (int i = 0; i < actions.Count; i++)
                        {
                            actions[i].DisableInteraction();
                        }
                    }

                    // Remembered so that hitting the same object on later frames triggers nothing
                    // further.
                    lastTarget = target;
                }
                else
                {
                    if (lastTarget)
                    {
                        actions.AddRange(target.GetComponents<InteractAction>());

                        for (int i = 0; i < actions.Count; i++)
                        {
                            actions[i].DisableInteraction();
                        }

                        actions.Clear();
                        target = null;
                        lastTarget = null;
                    }
                }
            }
        }
    }
}
