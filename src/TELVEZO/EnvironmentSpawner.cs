/*
 * Places prefabs on the terrain ahead of a player and removes them once they are far from the
 * player. Every updateInterval seconds, Update runs CheckSpawn. CheckSpawn casts a ray down onto a
 * point ahead of the player, reads the dominant terrain texture there with TextureAtPoint, and
 * passes every biome that lists that texture to SpawnItem. SpawnItem filters the biome's items by
 * chance, slope, crowding, overlap and height, then instantiates one item that passed, either
 * alone or as a group. Every spawned object goes into one list, which CheckDespawn, Despawn and
 * DespawnAll trim. Start must run before spawning, because later steps read the terrain it caches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    public class EnvironmentSpawner : MonoBehaviour
    {
        public Biome[] biomes;
        public Transform player;

        public LayerMask terrainLayer;
        /// <summary>
        /// Colliders on these layers block a spawn: any hit from the overlap sphere around a
        /// candidate point rejects it.
        /// </summary>
        public LayerMask nonSpawnableLayers;

        public float updateInterval = 3.0f;
        public float spawnRangeMin = 150.0f;
        public float spawnRangeMax = 200.0f;
        /// <summary>
        /// An object farther than this from the player is destroyed on the next update tick.
        /// </summary>
        public float despawnRange = 300.0f;
        /// <summary>
        /// The cap is checked only before CheckSpawn runs, so one group spawn can add several
        /// objects and take the count above it.
        /// </summary>
        public int maxItems = 10;

        public bool isSpawningEnabled = false;
        public bool parentSpawnedObjects = true;

        /// <summary>
        /// Holds every instance this spawner created. An entry turns null once its object is
        /// destroyed elsewhere, and CheckDespawn drops such entries.
        /// </summary>
        private List<GameObject> spawnedObjects = new List<GameObject>();
        /// <summary>
        /// A scratch list, refilled on each SpawnItem call with the items that passed every check.
        /// </summary>
        private List<SpawnParameter> possibleToSpawn = new List<SpawnParameter>();

        float timeElapsed;
        /// <summary>
        /// hitPos and boundsSize keep SpawnItem's last candidate point and its bounds so that
        /// OnDrawGizmos can draw them.
        /// </summary>
        float boundsSize = 1.0f;

        Terrain terrain;
        TerrainData terrainData;

        Vector3 hitPos;

        private void Start()
        {
            // Caches the active terrain once. TextureAtPoint and SpawnItem use this terrain for
            // alphamap and steepness lookups, even when the ray hits a different Terrain.
            terrain = Terrain.activeTerrain;
            terrainData = terrain.terrainData;
        }

        private void Update()
        {
            if (player == null || isSpawningEnabled == false)
                return;

            timeElapsed += Time.deltaTime;

            if (timeElapsed >= updateInterval)
            {
                // The timer resets to zero instead of subtracting the interval, so the fraction of
                // a frame left over is dropped.
                timeElapsed = 0;

                if (spawnedObjects.Count < maxItems)
                {
                    CheckSpawn();
                }
                // Despawning runs on every tick, including ticks where the cap stops new spawns.
                CheckDespawn();
            }
        }

        public void AllowSpawning(bool allow)
        {
            isSpawningEnabled = allow;

            if (allow == false)
                DespawnAll();
        }

        private void CheckSpawn()
        {
            RaycastHit hit;

            // The candidate point lies straight along the player's forward, at a random distance
            // between spawnRangeMin and spawnRangeMax.
            Vector3 positionInEnvironment = player.position + player.forward * Random.Range(spawnRangeMin, spawnRangeMax);
            Vector3 rayOrigin = new Vector3(positionInEnvironment.x, positionInEnvironment.y + 100.0f, positionInEnvironment.z);

            // The ray starts 100 units above the candidate and reaches 250 down, so it finds
            // ground up to 150 units below the candidate's height.
            if (Physics.Raycast(rayOrigin, Vector3.down, out hit, 250.0f, terrainLayer))
            {
                Terrain terrain = hit.collider.GetComponent<Terrain>();

                if (terrain != null)
                {
                    Texture2D currentTexture = TextureAtPoint(hit.point);
                    for (int i = 0; i < biomes.Length; i++)
                    {
                        for (int j = 0; j < biomes[i].textures.Length; j++)
                        {
                            // Textures are matched by name, not by reference. A null result spawns
                            // nothing.
                            if (currentTexture != null && biomes[i].textures[j].name == currentTexture.name)
                            {
                                SpawnItem(biomes[i], hit.point);
                                // The break leaves only the texture loop, so every later biome
                                // that also lists this texture gets its own SpawnItem call.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the texture of the splat layer with the highest weight at a world point, or null
        /// if every weight is zero.
        /// </summary>
        public Texture2D TextureAtPoint(Vector3 position)
        {
            TerrainData terrainData = terrain.terrainData;
            Texture2D mainTexture = null;

            // Converts world position to alphamap position. For example, a terrain at x 0 with
            // size.x 1000 and alphamapWidth 512 maps position.x 250 to (250/1000)*512 = 128; the
            // cast truncates toward zero.
            int mapPosX = (int)(((position.x - terrain.transform.position.x) / terrainData.size.x) * terrainData.alphamapWidth);
            int mapPosZ = (int)(((position.z - terrain.transform.position.z) / terrainData.size.z) * terrainData.alphamapHeight);

            // Reads a 1x1 block, so only the entries [0,0,i] are used.
            float[,,] splatMapData = terrainData.GetAlphamaps(mapPosX, mapPosZ, 1, 1);

            float maxValue = 0.0f;

            for (int i = 0; i < terrainData.splatPrototypes.Length; i++)
            {
                // The strict greater-than keeps the earlier layer when two weights tie.
                if (splatMapData[0, 0, i] > maxValue)
                {
                    mainTexture = terrainData.splatPrototypes[i].texture;
                    maxValue = splatMapData[0, 0, i];
                }
            }

            return mainTexture;
        }

        /// <summary>
        /// Filters the biome's items for the ground point pos, then picks one passing item at
        /// random and instantiates it. On entry, pos.y is the ground height.
        /// </summary>
        void SpawnItem(Biome biome, Vector3 pos)
        {
            possibleToSpawn.Clear();

            float totalProb = 0.0f;

            for (int i = 0; i < biome.spawnItems.Length; i++)
            {
                totalProb += biome.spawnItems[i].spawnChance;
            }
            // A total of zero would divide by zero. A lone item also gets a total of 1, so it uses
            // its raw chance: an item at 0.25 spawns on about 25% of calls.
            if (totalProb == 0 || biome.spawnItems.Length == 1)
            {
                totalProb = 1;
            }

            // Normalises pos to 0–1 terrain-local coordinates for GetSteepness, which returns the
            // slope in degrees.
            Vector3 tempCoord = terrain.transform.InverseTransformPoint(pos);
            Vector2 coord;
            coord.x = Mathf.InverseLerp(0.0f, terrain.terrainData.size.x, tempCoord.x);
            coord.y = Mathf.InverseLerp(0.0f, terrain.terrainData.size.z, tempCoord.z);
            float steepness = (terrainData.GetSteepness(coord.x, coord.y));
            float groundHeight = pos.y;

            for (int i = 0; i < biome.spawnItems.Length; i++)
            {
                // Example: chances 0.25 and 0.75 give probabilities 0.25 and 0.75. Each is tested
                // against its own Random.value, so both items, one or neither may pass.
                float prob = (biome.spawnItems[i].spawnChance / totalProb);

                if (prob > Random.value && biome.spawnItems[i].maxSteepnes >= steepness)
                {
                    bool canBeSpawned = true;

                    for (int j = 0; j < spawnedObjects.Count; j++)
                    {
                        if (spawnedObjects[j] != null)
                        {
                            // Instantiated names end in (Clone), so Contains matches copies of
                            // this prefab. Any copy closer than spawnRadius blocks the item.
                            if (Vector3.Distance(spawnedObjects[j].transform.position, pos) < biome.spawnItems[i].spawnRadius && spawnedObjects[j].name.Contains(biome.spawnItems[i].item.name))
                            {
                                canBeSpawned = false;
                            }
                        }
                    }

                    // Clearance defaults to 1.2 units and becomes the agent height for prefabs
                    // that have a NavMeshAgent.
                    float bounds = 1.2f;

                    UnityEngine.AI.NavMeshAgent agent = biome.spawnItems[i].item.GetComponent<UnityEngine.AI.NavMeshAgent>();
                    if (agent)
                    {
                        bounds = agent.height;
                    }

                    // Each item raises pos from the ground by its own bounds; the spawn uses the last
                    // raised height.
                    pos.y = groundHeight + bounds;

                    Collider[] hitColliders = Physics.OverlapSphere(pos, bounds * biome.spawnItems[i].boundsModifier, nonSpawnableLayers);

                    if (hitColliders.Length > 0)
                    {
                        canBeSpawned = false;
                    }

                    // The height test uses the raised y. For example, ground at 95 with bounds 1.2
                    // gives 96.2, which is checked against heighRangeMin and heightRangeMax.
                    if (pos.y < biome.spawnItems[i].heighRangeMin || pos.y > biome.spawnItems[i].heightRangeMax)
                    {
                        canBeSpawned = false;
                    }

                    if (canBeSpawned == true)
                    {
                        possibleToSpawn.Add(biome.spawnItems[i]);
                    }

                    // These are recorded for every item that passed the chance and slope tests,
                    // even one rejected afterwards.
                    hitPos = pos;
                    boundsSize = bounds;
                }
            }

            if (possibleToSpawn.Count > 0)
            {
                SpawnParameter nextToSpawn = possibleToSpawn[Random.Range(0, possibleToSpawn.Count)];
                if (nextToSpawn.groupSpawn)
                {
                    // Int Random.Range excludes its upper bound, so groupMin 1 and groupMax 3 give
                    // 1 or 2 objects.
                    int groupCount = Random.Range(nextToSpawn.groupMin, nextToSpawn.groupMax);

                    for (int i = 0; i < groupCount; i++)
                    {
                        Vector3 itemSpawnPos = GetNextGroupSpawnPos(nextToSpawn, pos);

                        GameObject spawnedObject = Instantiate(nextToSpawn.item, itemSpawnPos, Quaternion.identity);
                        DebugLogger.Log("Spawned " + spawnedObject.name, GetType().Name);

                        spawnedObjects.Add(spawnedObject.gameObject);
                        // Setting parent keeps the world position, so objects stay where they were
                        // spawned.
                        if (parentSpawnedObjects)
                            spawnedObject.transform.parent = transform;
                    }
                }
                else
                {
                    GameObject spawnedObject = Instantiate(nextToSpawn.item, pos, Quaternion.identity);
                    DebugLogger.Log("Spawned " + spawnedObject.name, GetType().Name);
                    spawnedObjects.Add(spawnedObject.gameObject);
                    if (parentSpawnedObjects)
                        spawnedObject.transform.parent = transform;
                }
            }
        }

        void CheckDespawn()
        {
            // Walks backwards so removing entries from the list does not skip the next one.
            for (int i = spawnedObjects.Count - 1; i >= 0; i--)
            {
                if (spawnedObjects[i] != null)
                {
                    if (Vector3.Distance(spawnedObjects[i].transform.position, player.position) > despawnRange)
                    {
                        Despawn(spawnedObjects[i]);
                    }
                }
                else
                {
                    spawnedObjects.RemoveAt(i);
                }

            }
        }

        private void Despawn(GameObject go)
        {
            DebugLogger.Log("Despawning " + go.name, GetType().Name);
            // Destroy takes effect only at the end of the frame, so the entry is removed here
            // instead of being left for the null check.
            spawnedObjects.Remove(go);
            Destroy(go);
        }

        public void DespawnAll()
        {
            for (int i = spawnedObjects.Count - 1; i >= 0; i--)
            {
                if (spawnedObjects[i] != null)
                {
                    Despawn(spawnedObjects[i]);
                }

            }

            // Clear also drops the null entries that the loop skipped.
            spawnedObjects.Clear();
        }

        /// <summary>
        /// Tries up to 5 random ground points around pos and returns the first one with no collider
        /// from nonSpawnableLayers within bounds*boundsModifier. After 5 misses it returns pos
        /// lifted by the item's bounds.
        /// </summary>
        Vector3 GetNextGroupSpawnPos(SpawnParameter spawnParam, Vector3 pos)
        {
            float bounds = 1.2f;

            UnityEngine.AI.NavMeshAgent agent = spawnParam.item.GetComponent<UnityEngine.AI.NavMeshAgent>();
            if (agent)
            {
                bounds = agent.height;
            }

            for (int i = 0; i < 5; i++)
            {
                // Example: bounds 1.2 and groupRadius 5 roll a distance between 2.4 and 5.
                Vector3 itemSpawnPos = GetPointOnTerrainAround(pos, 2.0f * bounds, spawnParam.groupRadius);

                Collider[] hitColliders = Physics.OverlapSphere(itemSpawnPos, bounds * spawnParam.boundsModifier, nonSpawnableLayers);

                if (hitColliders.Length == 0)
                    return itemSpawnPos;
            }

            pos.y += bounds;
            return pos;
        }

        Vector3 GetPointOnTerrainAround(Vector3 pos, float innerRadius, float outerRadius)
        {
            // insideUnitSphere has length up to 1, so the offset can be shorter than innerRadius.
            // Its vertical part is removed by the downward ray.
            Vector3 spawnPos = pos + (Random.insideUnitSphere * Random.Range(innerRadius, outerRadius));
            // The ray starts 50 units above the offset point and reaches 250 down. If it misses,
            // pos is returned unchanged.
            spawnPos.y += 50.0f;

            RaycastHit hit;

            if (Physics.Raycast(spawnPos, Vector3.down, out hit, 250.0f, terrainLayer))
            {
                return hit.point;
            }

            return pos;
        }

        Terrain GetActiveTerrain()
        {
            return null;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(hitPos, boundsSize);
        }
    }

    [System.Serializable]
    public class Biome
    {
        /// <summary>
        /// Compared by name with the dominant terrain texture at a spawn point.
        /// </summary>
        public Texture2D[] textures;
        public SpawnParameter[] spawnItems;
    }

    [System.Serializable]
    public class SpawnParameter
    {
        public GameObject item;
        /// <summary>
        /// A relative weight, divided by the total of the biome's items. An item that is alone in
        /// its biome uses it as a direct probability.
        /// </summary>
        public float spawnChance = 0.25f;

        /// <summary>
        /// Scales the overlap-sphere radius around the item's bounds.
        /// </summary>
        public float boundsModifier = 1;

        public int populationCap = 10;

        public bool groupSpawn = false;
        public int groupMin = 1;
        public int groupMax = 3;
        public float groupRadius = 5.0f;

        /// <summary>
        /// The minimum distance to an existing copy of the same prefab.
        /// </summary>
        public float spawnRadius = 35.0f;
        /// <summary>
        /// The steepest terrain slope, in degrees, on which the item may appear.
        /// </summary>
        public float maxSteepnes = 25.0f;
        /// <summary>
        /// Limits on the raised spawn height (ground plus bounds), in world units.
        /// </summary>
        public float heighRangeMin = 10.0f;
        public float heightRangeMax = 100.0f;

        public float yOffset = 0;
    }
}
