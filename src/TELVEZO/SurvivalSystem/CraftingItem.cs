/*
 * Caches the HoldableObject and Rigidbody on Awake and exposes a crafting-in-use flag. The
 * collision handlers are empty virtual hooks that subclasses can override. Awake must run before
 * holdableObject returns anything other than null.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class CraftingItem : MonoBehaviour
    {
        public HoldableObject holdableObject
        {
            get
            {
                return _holdableObject;
            }
        }

        public bool isBeingUsedForCrafting
        {
            get
            {
                return _isBeingUsedForCrafting;
            }
            set
            {
                _isBeingUsedForCrafting = value;
            }
        }

        private HoldableObject _holdableObject;
        private Rigidbody gameObjectRigidbody;
        private Coroutine craftingCoroutine;
        private WaitForSeconds craftWaitInterval = new WaitForSeconds(1);
        private bool _isBeingUsedForCrafting;

        protected virtual void Awake()
        {
            _holdableObject = GetComponent<HoldableObject>();
            gameObjectRigidbody = GetComponent<Rigidbody>();
        }

        protected virtual void OnCollisionEnter(Collision other)
        {

        }

        protected virtual void OnCollisionExit(Collision other)
        {

        }

        System.Collections.IEnumerator Craft()
        {
            // Waits one frame and ends.
            yield return null;
        }
    }
}
