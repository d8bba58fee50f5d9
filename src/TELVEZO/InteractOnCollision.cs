/*
 * When a collider tagged with any entry of targetTags touches or leaves this object, the base
 * InteractStart or InteractStop is called with that collider's GameObject; starting can be blocked
 * by this object's own low speed.
 */
using UnityEngine;

namespace TELVEZO
{
    public class InteractOnCollision : InteractAction
    {
        private Rigidbody rigidBody;

        public string[] targetTags = new[] { "Player" };
        public float minimumCollisionVelocity = 1f;


        protected void Start()
        {
            // Stays null when there is no Rigidbody, which turns off the speed check below.
            rigidBody = GetComponent<Rigidbody>();
        }

        private void OnCollisionEnter(Collision other)
        {
            if (rigidBody)
            {
                // Uses this object's speed, not the other body's: with a minimum of 1, a speed of
                // 0.5 returns early.
                if (rigidBody.velocity.magnitude < minimumCollisionVelocity)
                {
                    return;
                }
            }

            for (var i = 0; i < targetTags.Length; ++i)
            {
                if (other.gameObject.CompareTag(targetTags[i]))
                {
                    InteractStart(other.gameObject);
                    // Stops at the first matching tag, so repeated entries still start only once.
                    break;
                }
            }
        }

        private void OnCollisionExit(Collision other)
        {
            // Exit applies no speed check.
            for (var i = 0; i < targetTags.Length; ++i)
            {
                if (other.gameObject.CompareTag(targetTags[i]))
                {
                    InteractStop(other.gameObject);
                    break;
                }
            }
        }
    }
}
