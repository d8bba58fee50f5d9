/*
 * Enables every InteractAction on a collider's object when that collider enters this trigger and
 * disables them when it leaves. The array is replaced on each event and holds the last touched
 * object's actions.
 */
using UnityEngine;

namespace TELVEZO
{
    public class InteractSelectorCollider : MonoBehaviour
    {
        private InteractAction[] interactables = new InteractAction[0];

        private void OnTriggerEnter(Collider other)
        {
            interactables = other.GetComponents<InteractAction>();
            for (int i = 0; i < interactables.Length; i++)
            {
                interactables[i].EnableInteraction();
            }
        }

        private void OnTriggerExit(Collider other)
        {
            interactables = other.GetComponents<InteractAction>();
            for (int i = 0; i < interactables.Length; i++)
            {
                interactables[i].DisableInteraction();
            }
        }
    }
}
