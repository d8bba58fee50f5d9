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

        protected virtual void Break()
        {

        }
    }
}
