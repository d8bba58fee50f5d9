using UnityEngine;

namespace TELVEZO
{
    public class ReactionBreakable : Reaction 
    {
        public GameObject fragments;
        public GameObject containedObject;

        public float removeTimeMin = 5;
        public float removeTimeMax = 30;

        protected GameObject spawnedFragments;

        protected override void StartReaction()
        {
            // A non-null spawnedFragments marks the object as broken; later start reactions return
            // without calling Break again.
            if (spawnedFragments)
            {
                return;
            }

            Break();
        }

        /// <summary>
        /// Spawns the fragments in this object's place, releases the contained object and hides the
        /// intact object; the fragments are removed after a random time between removeTimeMin and
        /// removeTimeMax.
        /// </summary>
        protected virtual void Break()
        {
            spawnedFragments = Instantiate(fragments, transform.position, transform.rotation);
            Destroy(spawnedFragments, Random.Range(removeTimeMin, removeTimeMax));

            if (containedObject)
            {
                containedObject.transform.SetParent(null, true);
                containedObject.SetActive(true);
            }

            gameObject.SetActive(false);
        }
    }
}
