/*
 * Makes this object follow a target's position and, if chosen, its rotation, in the update loop
 * that mode selects. Update and LateUpdate set the transform directly, while FixedUpdate moves
 * this object's Rigidbody with MovePosition and MoveRotation. With no target, every loop does
 * nothing. Follow sets the target, rotation following and mode in one call at run time.
 */
using UnityEngine;

namespace TELVEZO
{
    public class TransformFollow : MonoBehaviour
    {
        public Transform target;
        public bool followPosition = true;
        public bool followRotation;
        public FollowMode mode;
        private Rigidbody rigidBody;

        private void Awake()
        {
            // Only FixedUpdate mode uses this Rigidbody, so the other modes work without one.
            rigidBody = GetComponent<Rigidbody>();
        }

        private void Update()
        {
            if (!target)
            {
                return;
            }
            if (mode != FollowMode.Update)
            {
                return;
            }
            if (followPosition)
            {
                transform.position = target.position;
            }
            if (followRotation)
            {
                transform.rotation = target.rotation;
            }
        }

        private void FixedUpdate()
        {
            if (!target)
            {
                return;
            }
            if (mode != FollowMode.FixedUpdate)
            {
                return;
            }
            if (followPosition)
            {
                // In this mode the move goes through the physics body, not the transform.
                rigidBody.MovePosition(target.position);
            }
            if (followRotation)
            {
                rigidBody.MoveRotation(target.rotation);
            }
        }

        /// <summary>
        /// LateUpdate runs after every Update, so this mode picks up targets moved during Update in
        /// the same frame.
        /// </summary>
        private void LateUpdate()
        {
            if (!target)
            {
                return;
            }
            if (mode != FollowMode.LateUpdate)
            {
                return;
            }
            if (followPosition)
            {
                transform.position = target.position;
            }
            if (followRotation)
            {
                transform.rotation = target.rotation;
            }
        }

        /// <summary>
        /// followPosition is left unchanged, and md defaults to Update.
        /// </summary>
        public void Follow(Transform tgt, bool followRotation, FollowMode md = FollowMode.Update)
        {
            target = tgt;
            this.followRotation = followRotation;
            mode = md;
        }
    }
}
