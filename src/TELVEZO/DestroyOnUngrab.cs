/*
 * Removes a grabbable object shortly after it is released: Awake finds the VRTK_InteractableObject
 * among its children and strips any Savable component, then while enabled the ungrab event
 * schedules destruction of this whole GameObject.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO
{
    /// <summary>
    /// Destroy item on ungrab.
    /// </summary>
    public class DestroyOnUngrab : MonoBehaviour
    {
        private VRTK_InteractableObject interactableObject;

        private void Awake()
        {
            interactableObject = GetComponentInChildren<VRTK_InteractableObject>();

            // Disable savability
            if (GetComponent<Savable>())
            {
                Destroy(GetComponent<Savable>());
            }
        }

        private void OnEnable()
        {
            interactableObject.InteractableObjectUngrabbed += OnObjectUngrabbed;
        }

        private void OnDisable()
        {
            interactableObject.InteractableObjectUngrabbed -= OnObjectUngrabbed;
        }

        private void OnObjectUngrabbed(object sender, InteractableObjectEventArgs e)
        {
            // Destroys this root GameObject, not only the child holding the interactable, 0.1
            // seconds after release.
            Destroy(gameObject, 0.1f);
        }
    }
}
