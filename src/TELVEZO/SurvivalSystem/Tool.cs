/*
 * A tool that, while held, harvests any Harvestable found on the hit object or its parents, using
 * its own damage and resource type.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class Tool : HoldableObject
    {
        [EnumFlag]
        public ResourceType type;
        public float damage;

        protected override void OnCollided(Collision other)
        {
            if (!isHeld) return;

            //we CAN hit a harvasteble with a tool
            Harvestable h = other.gameObject.GetComponentInParent<Harvestable>();
            if (h != null)
            {
                // The first contact point of the collision is passed as the hit position.
                h.Harvest(damage, type, other.contacts[0].point);
            }
        }
    }
}
