/*
 * Starts interaction when a collider whose tag is in targetTags (default "Player") enters this
 * trigger and stops it when that collider leaves, passing the collider's object along.
 */
using UnityEngine;

namespace TELVEZO
{
    public class InteractOnTrigger : InteractAction
    {
        public string[] targetTags = { "Player" };

        private void OnTriggerEnter(Collider other)
        {
            for (int i = 0; i < targetTags.Length; i++)
            {
                // The break keeps one entry from firing twice when a tag is repeated in the array.
                if (other.gameObject.CompareTag(targetTags[i]))
                {
                    InteractStart(other.gameObject);
                    break;
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            for (int i = 0; i < targetTags.Length; i++)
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
