/*
 * A wood-type harvestable that can carry pickable items. RuntimeSpawn hides the renderers on this
 * object and its children. Then, for each pick point and with probability spawnChance, it spawns a
 * random pickable prefab there, holds it with a FixedJoint to the point's Rigidbody and tracks it
 * in spawnedPickables. Picking an item removes it from the list through HarvestFood, and
 * destroying the tree destroys every item still listed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class HarvestableCuttable : Harvestable, IFoodSource
    {
        public GameObject[] pickablePrefabs;
        public GameObject[] pickablePoints;

        public float spawnChance = 0.6f;
        private List<GameObject> spawnedPickables = new List<GameObject>();

        protected override void Awake()
        {
            base.Awake();

            resourceType = ResourceType.WOOD;

            DebugLogger.LogError($"A Tree Prefab Was Spawned. Make Sure {nameof(RuntimeSpawn)}() is called from level generator");
        }
        
        /// <summary>
        /// The null check skips items that have already been destroyed elsewhere.
        /// </summary>
        private void OnDestroy() {
            for (int i = 0; i < spawnedPickables.Count; i++) {
                if (spawnedPickables[i])
                    Destroy(spawnedPickables[i]);
            }
            spawnedPickables.Clear();
        }

        public virtual void HarvestFood(IConsumable consumable) {
            spawnedPickables.Remove(consumable.consumableGameObject);
        }

        public void RuntimeSpawn()
        {
            Renderer[] rends = GetComponentsInChildren<Renderer>();
            for (int j = 0; j < rends.Length; j++)
            {
                rends[j].enabled = false;
            }

            // Example: 5 points with spawnChance 0.6 give about 3 items on average.
            for (int i = 0; i < pickablePoints.Length; i++)
            {
                if (spawnChance > Random.value)
                {
                    //Spawn the prefab first
                    GameObject pick = Instantiate(pickablePrefabs[Random.Range(0, pickablePrefabs.Length)],
                        transform.position, transform.rotation);
                    if (pick)
                    {
                        //Set positions and rotations of spawned prefab to the pick points
                        pick.transform.position = pickablePoints[i].transform.position;
                        pick.transform.eulerAngles = pickablePoints[i].transform.eulerAngles;

                        // attach spawned pick to fixed joint so it can be then broken off by the tool
                        FixedJoint fixJoint = pick.GetComponent<FixedJoint>();
                        if (!fixJoint)
                        {
                            fixJoint = pick.gameObject.AddComponent<FixedJoint>();
                        }

                        // Passing either limit breaks the joint and frees the item.
                        fixJoint.breakForce = 1000;
                        fixJoint.breakTorque = 1000;
                        // If the point has no Rigidbody, connectedBody is null and the joint holds
                        // the item to the world instead.
                        fixJoint.connectedBody = pickablePoints[i].GetComponent<Rigidbody>();
                        spawnedPickables.Add(pick);
                        // The pickable learns its tree, so picking it takes it off the tree's list.
                        pick.GetComponent<IConsumable>()?.GenerateFood(this);
                    }
                }
            }
        }

        protected override void OnRanOut()
        {
            base.OnRanOut();
        }
    }
}
