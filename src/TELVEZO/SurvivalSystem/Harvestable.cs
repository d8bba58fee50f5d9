/*
 * Base for objects that give up resources when hit. Harvest tries a hit sound first, goes on only
 * if the tool type passes EnumFlagHelper's check against resourceType, then tries a hit effect and
 * applies at most one hit per harvestInterval. A hit lowers remainingResourceAmount and may show
 * floating text. It then either calls OnHarvest and may drop a resource prefab, or at zero runs
 * RanOut, which marks the object dead, drops the death resources, calls OnRanOut and schedules
 * destruction. OnEnable resets the amount and flags, so a re-enabled object starts full.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public abstract class Harvestable : MonoBehaviour
    {
        public AudioClip[] hitSFX;
        public GameObject[] hitVFX;

        public bool showDamageAmount = false;
        public bool showRemainingResourceAmount = false;

        public GameObject[] resourcePrefabs;
        protected HarvestableDropResource[] dropOnDeathResources;
        protected bool dead;
        private bool droppedDeathResources;

        public float resourceAmount = 100;
        /// <summary>
        /// Clamped at zero: for example, 30 left and a hit of 50 leaves 0.
        /// </summary>
        protected float remainingResourceAmount
        {
            get => _remainingResourceAmount;
            set
            {
                _remainingResourceAmount = value;
                if (_remainingResourceAmount < 0f)
                    _remainingResourceAmount = 0f;
            }
        }

        private float _remainingResourceAmount;

        public float harvestInterval = 1f;

        // checking destroy on death
        public bool destroyOnDeath = true;
        public float removeTime = 25;

        public float resourceDropChance = 0.2f;
        protected ResourceType resourceType = ResourceType.NONE;

        private bool canHarvest = true;
        private bool canPlayHitSFX = true;
        private bool canPlayHitVFX = true;

        protected virtual void Awake()
        {
            // Finds every HarvestableDropResource child, inactive ones included, and deactivates
            // them; they serve only as positions for Drop.
            dropOnDeathResources = GetComponentsInChildren<HarvestableDropResource>(true);
            for (int i = 0; i < dropOnDeathResources.Length; i++)
            {
                dropOnDeathResources[i].gameObject.SetActive(false);
            }
        }

        protected virtual void OnEnable()
        {
            _remainingResourceAmount = resourceAmount;
            dead = false;
            droppedDeathResources = false;
        }

        public void Harvest(float amt, ResourceType type, Vector3 position)
        {
            PlayHitSFX(position);
            if (!EnumFlagHelper.IsFlagSet(type, resourceType)) return;
            
            PlayHitVFX(position);
            // The gate closes before the dead check, so hits on a dead object still restart the
            // interval.
            if (!canHarvest) return;
            
            canHarvest = false;
            ScheduleManager.Schedule(harvestInterval, () => { canHarvest = true; });
            if (dead) return;

            // Example: a GENERAL hit of 5 removes 2.5.
            if (EnumFlagHelper.IsFlagSet(type, ResourceType.GENERAL))
                amt *= 0.5f;

            remainingResourceAmount -= amt;

            if (showRemainingResourceAmount)
                SingletonInstance<FloatingTextManager>.Instance.ShowFloatingText(0, position, $"{remainingResourceAmount}");
            else if (showDamageAmount)
                SingletonInstance<FloatingTextManager>.Instance.ShowFloatingText(0, position, $"{amt}");

            // Exactly zero counts as ran out.
            if (remainingResourceAmount > 0)
            {
                OnHarvest();
                DropResource(position);
            }
            else
            {
                RanOut(position);
            }
        }

        /// <summary>
        /// The gate reopens after the clip length plus 0.1 s; for example, a 0.5 s clip blocks
        /// further hit sounds for 0.6 s.
        /// </summary>
        void PlayHitSFX(Vector3 point) {
            if (hitSFX.Length > 0 && canPlayHitSFX) {
                canPlayHitSFX = false;
                float delay = 0.1f;

                AudioClip clip = hitSFX[Random.Range(0, hitSFX.Length)];
                SingletonInstance<SoundManager>.Instance.PlaySoundAtPoint(clip, point);

                delay += clip.length;
                ScheduleManager.Schedule(delay, () => { canPlayHitSFX = true; });
            }
        }

        void PlayHitVFX(Vector3 point) {
            if (hitVFX.Length > 0 && canPlayHitVFX) {
                canPlayHitVFX = false;
                Instantiate(hitVFX[Random.Range(0, hitVFX.Length)], point, Quaternion.identity);
                ScheduleManager.Schedule(0.2f, () => { canPlayHitVFX = true; });
            }
        }

        void DropResource(Vector3 position)
        {
            // Random.value lies in [0, 1], so a chance of 0.2 drops on about one hit in five; the
            // drop spawns 1.1 along x and 1.3 above the hit point.
            if (resourceDropChance > Random.value && resourcePrefabs.Length > 0)
            {
                Instantiate(resourcePrefabs[Random.Range(0, resourcePrefabs.Length)],
                    new Vector3(position.x + 1.1f, position.y + 1.3f, position.z), Quaternion.identity);
            }
        }

        /// <summary>
        /// Later hits return early on dead, so death resources drop once per enable.
        /// </summary>
        protected void RanOut(Vector3 position)
        {
            dead = true;
            DropDeathResources(position);
            OnRanOut();
            // With removeTime 25, the object is destroyed 25 seconds after running out.
            if (destroyOnDeath)
                Invoke(nameof(DoDestroy), removeTime);
        }

        private void DropDeathResources(Vector3 position)
        {
            for (int i = 0; i < dropOnDeathResources.Length; i++)
            {
                dropOnDeathResources[i].Drop();
            }
        }

        private void DoDestroy()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Hooks run after the amount has already been lowered.
        /// </summary>
        protected virtual void OnHarvest()
        {
        }

        protected virtual void OnRanOut()
        {
        }

        public void HarvestAll()
        {
            // Uses the FOOD type, so this drains the resource only when it accepts food; the
            // harvest interval of an earlier hit does not hold it back.
            canHarvest = true;
            Harvest(remainingResourceAmount, ResourceType.FOOD, transform.position);
        }
    }
}
