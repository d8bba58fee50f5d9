/*
 * Bobber for the fishing rod. Entering water, matched by tag or by layer, spawns a splash effect
 * at most once every three seconds and raises OnBobberHitWater. Any physical collision raises
 * OnBobberCollide. A hooked bobber follows the fish's target every frame. Catching parents the
 * fish to the bobber and stops the following, while unhooking clears both the fish and the target.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class FishingBobber : MonoBehaviour {
        const string WATER = "Water";

        public GameObject waterHitVFX;

        public float effectiveness = 0.5f;
        public float catchTime = 10f;

        bool canSplash = true;
        int waterLayer;

        GameObject _currentFish;
        Transform fishTarget;

        public event System.Action OnBobberHitWater;
        public event System.Action OnBobberCollide;

        public ToolFishingRod fishingRod { get; set; }

        public GameObject currentFish { get { return _currentFish; } }

        private void Awake()
        {
            // NameToLayer returns -1 for an unknown layer name, and no object's layer matches it,
            // which leaves only the tag check.
            waterLayer = LayerMask.NameToLayer(WATER);
        }

        private void OnTriggerEnter(Collider other) {
            if (other.CompareTag(WATER) || other.gameObject.layer == waterLayer)
            {
                Splash();
                if (OnBobberHitWater!=null) {
                    OnBobberHitWater();
                }
            }
        }

        private void OnCollisionEnter(Collision other)
        {
            if (OnBobberCollide!=null) {
                OnBobberCollide();
            }
        }

        private void Update()
        {
            if (fishTarget) transform.position = fishTarget.position;
        }

        void Splash () {
            if(canSplash) {
                canSplash = false;
                if (waterHitVFX) Instantiate(waterHitVFX, transform.position, Quaternion.identity);
                // canSplash stays false until the scheduled reset, so further water contacts
                // within three seconds still raise the event but spawn no extra effect.
                ScheduleManager.Schedule(3f, ResetSplashTimer);
            }
        }

        void ResetSplashTimer() {
            canSplash = true;
        }

        public void FloatBobber(bool f = true) {
        }

        public void HookFish (GameObject fish, Transform target) {
            _currentFish = fish;
            fishTarget = target;
            // fishingRod must be assigned before a fish is hooked.
            fishingRod.HookFish();
        }

        public void UnhookFish () {
            _currentFish = null;
            fishTarget = null;
        }

        public void CatchFish () {
            currentFish.transform.parent = transform;
            fishTarget = null;
        }
    }
}
