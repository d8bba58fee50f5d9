/*
 * Spawns objects at random points on a sphere shell, a flat disc or an upper half shell around
 * this transform, with no limit of its own.
 */
using UnityEngine;

namespace TELVEZO
{
    public class SphereShellSpawner : BaseSpawner
    {
        [Header("Sphere Shell Spawner Settings")]
        public float sphereRange = 100;
        public bool circle;
        public bool halfSphere;
        public bool useFixedHeight;
        public float fixedHeight;

        public override bool CanSpawn()
        {
            // Always true, so a caller that checks this each frame spawns on every frame.
            return true;
        }

        public override GameObject Spawn(GameObject go)
        {
            GameObject spawnedItem = base.Spawn(go);

            // The position is set after the base spawn, overriding wherever the base placed the
            // object.
            spawnedItem.transform.position = GetPositionOnSphere();
            ApplyOffset(spawnedItem.gameObject);

            return spawnedItem;
        }

        Vector3 GetPositionOnSphere()
        {
            if (circle)
            {
                // insideUnitCircle fills the disc, so points can lie anywhere within sphereRange
                // on the horizontal plane, not only on its rim.
                Vector2 pos = Random.insideUnitCircle;

                return transform.position + new Vector3(pos.x, 0, pos.y) * sphereRange;
            }
            else if (halfSphere)
            {
                Vector3 pos = transform.position + Random.onUnitSphere * sphereRange;
                // A point below the floor keeps its x and z and gets a new height. Example: range
                // 100 with the floor at 0 and a rolled y of -30 gives a y from 0 to 50, which
                // moves the point off the shell.
                if (useFixedHeight && pos.y < fixedHeight)
                {
                    pos.y = Random.Range(fixedHeight, fixedHeight + (sphereRange / 2.0f));
                }
                else if (pos.y < transform.position.y)
                {
                    pos.y = Random.Range(transform.position.y, transform.position.y + (sphereRange / 2.0f));
                }

                return pos;
            }
            else
            {
                return transform.position + Random.onUnitSphere * sphereRange;
            }
        }
    }
}
