/*
 * Wood that splits into splitPrefab after repeated hits from a tool whose type carries the WOOD
 * flag.
 */
using TELVEZO.SurvivalSystem;
using UnityEngine;

namespace TELVEZO.SurvivalSystem {
    public class ResourceWood : Resource {
        public GameObject splitPrefab;
        int hits = 0;
        int hitsNeeded = 3;


        protected override void OnCollisionEnter (Collision collision)
        {
            base.OnCollisionEnter(collision);
            Tool nativeTool = collision.gameObject.GetComponentInChildren<Tool>();

            if (nativeTool && nativeTool.type.IsFlagSet(ResourceType.WOOD)) {
                // The check runs before the count goes up, so the fourth qualifying hit splits the
                // wood, when hits reads 3.
                if (hits >= hitsNeeded && splitPrefab) {
                    Instantiate(splitPrefab, transform.position, transform.rotation);
                    Destroy(gameObject);
                }
                hits++;
            }
        }
    }
}
