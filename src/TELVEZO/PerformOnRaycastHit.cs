/*
 * On a left mouse click, casts a ray from the main camera through the cursor. If it hits a
 * collider on the chosen layers within 1000 units, the hit point goes to action and the hit
 * GameObject to actionGO. The two serializable event types let both be set in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{
    [Serializable]
    public class RaycastHitEvent : UnityEvent<Vector3>
    {
    }

    [Serializable]
    public class RaycastHitEventGO : UnityEvent<GameObject>
    {
    }

    public class PerformOnRaycastHit : MonoBehaviour
    {
        public LayerMask layers;
        public RaycastHitEvent action;
        public RaycastHitEventGO actionGO;

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // Only the nearest hit within 1000 units on these layers is reported.
                if (Physics.Raycast(ray, out hit, 1000, layers))
                {
                    if (action != null)
                    {
                        action.Invoke(hit.point);
                    }

                    if (actionGO != null)
                    {
                        actionGO.Invoke(hit.collider.gameObject);
                    }
                }
            }
        }
    }
}
