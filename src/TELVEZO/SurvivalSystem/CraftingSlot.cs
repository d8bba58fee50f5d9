/*
 * Tracks the object held in a crafting slot and raises OnObjectAdded and OnObjectRemoved. When a
 * VRTK_SnapDropZone is present, its snap and unsnap events call AddItem and RemoveItem without
 * scaling. Direct callers can ask AddItem to set the object's scale to one and RemoveItem to
 * restore the scale that was saved. Handlers are attached on enable and detached on disable, so
 * each enabled period subscribes once.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO.SurvivalSystem
{
    public class CraftingSlot : MonoBehaviour
    {
        public System.Action OnObjectAdded;
        public System.Action OnObjectRemoved;
        public GameObject currentGameobject
        {
            get
            {
                return _currentGameobject;
            }
        }

        GameObject _currentGameobject;
        /// <summary>
        /// Only one saved scale is kept, so RemoveItem restores the scale saved by the latest
        /// scaling AddItem.
        /// </summary>
        Vector3 originalObjectScale;

        private void OnEnable()
        {
            // Without a snap drop zone, the slot changes only through direct AddItem and
            // RemoveItem calls.
            if (GetComponent<VRTK_SnapDropZone>())
            {
                GetComponent<VRTK_SnapDropZone>().ObjectSnappedToDropZone += OnObjectSnapped;
                GetComponent<VRTK_SnapDropZone>().ObjectUnsnappedFromDropZone += OnObjectUnSnapped;
            }
        }

        private void OnDisable()
        {
            if (GetComponent<VRTK_SnapDropZone>())
            {
                GetComponent<VRTK_SnapDropZone>().ObjectSnappedToDropZone -= OnObjectSnapped;
                GetComponent<VRTK_SnapDropZone>().ObjectUnsnappedFromDropZone -= OnObjectUnSnapped;
            }
        }

        private void OnObjectSnapped(object sender, SnapDropZoneEventArgs e)
        {
            AddItem(e.snappedObject,false);
        }

        private void OnObjectUnSnapped(object sender, SnapDropZoneEventArgs e)
        {
            RemoveItem(e.snappedObject, false);
        }

        public void AddItem(GameObject go, bool scaleObject)
        {
            // A second AddItem replaces the current object without any removal callback.
            _currentGameobject = go;

            if (scaleObject)
            {
                originalObjectScale = _currentGameobject.transform.localScale;
                _currentGameobject.transform.localScale = Vector3.one;
            }

            if (OnObjectAdded != null)
            {
                OnObjectAdded();
            }
        }

        public void RemoveItem(GameObject go, bool scaleObject)
        {
            // Clears the current object regardless of which go is passed.
            _currentGameobject = null;

            // The null test on go allows a destroyed or null object to be passed without touching
            // its scale.
            if (scaleObject && go)
            {
                go.transform.localScale = originalObjectScale;
            }

            if (OnObjectRemoved != null)
            {
                OnObjectRemoved();
            }
        }
    }
}
