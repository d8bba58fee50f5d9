/*
 * Copies the main camera's rotation onto this object in the one update loop that mode selects.
 * Every loop first calls CheckTarget, which keeps the cached camera while it is active and enabled
 * and otherwise looks up Camera.main again. With no camera found, the loop does nothing.
 */
using UnityEngine;

namespace TELVEZO
{
    public class FollowMainCameraRotation : MonoBehaviour
    {
        public FollowMode mode;
        private Camera currentCamera;
        private Transform target;

        /// <summary>
        /// This returns false when no camera is available and leaves target unchanged.
        /// </summary>
        private bool CheckTarget()
        {
            if (!currentCamera || !currentCamera.isActiveAndEnabled)
            {
                currentCamera = Camera.main;
            }

            if (!currentCamera)
            {
                return false;
            }

            target = currentCamera.transform;
            return true;
        }

        private void Update()
        {
            if (!CheckTarget())
            {
                return;
            }

            // The camera lookup runs in all three loops, even those that mode does not select, so
            // a lost camera is replaced at the next loop of any kind.
            if (mode != FollowMode.Update)
            {
                return;
            }

            transform.rotation = target.rotation;
        }

        private void FixedUpdate()
        {
            if (!CheckTarget())
            {
                return;
            }

            if (mode != FollowMode.FixedUpdate)
            {
                return;
            }

            transform.rotation = target.rotation;
        }

        private void LateUpdate()
        {
            if (!CheckTarget())
            {
                return;
            }

            if (mode != FollowMode.LateUpdate)
            {
                return;
            }

            transform.rotation = target.rotation;
        }
    }
}
