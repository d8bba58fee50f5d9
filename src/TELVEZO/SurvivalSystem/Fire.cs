/*
 * Runs a fire that, once per second, tries to ignite each FireFuel touching its trigger and spawns
 * a new fire prefab on fuel that catches; it destroys itself when its life runs out. Trigger enter
 * and exit keep collidingFuel current and forward EnterFire and ExitFire to any IBurnable. A
 * lifeTime of zero or less makes the fire permanent and stronger, wearing fuel down by 20 to 25
 * per try instead of 5 to 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class Fire:MonoBehaviour {
        public GameObject firePrefab;
        public AudioClip burnSFX;
        public float lifeTime = 600;
        
        private List<FireFuel> collidingFuel = new List<FireFuel>();
        /// <summary>
        /// Cached so the loop does not allocate a new wait each second.
        /// </summary>
        private WaitForSeconds burnInterval = new WaitForSeconds(1);
        
        /// <summary>
        /// Absolute Time.time at which the fire dies, or zero or less meaning never.
        /// </summary>
        private float killTime = 600;
        private float strengthMin = 5;
        private float strengthMax = 10;

        private AudioSource audioSrc;
        private Transform particles;
        private Coroutine burnCoroutine;

        private void Start() {
            particles = transform.GetChild(0);

            audioSrc = gameObject.GetOrAddComponent<AudioSource>();
            audioSrc.clip = burnSFX;
            audioSrc.Play();

            // Example: fuel with catchFireTime 100 lights after roughly 6 tries (seconds) beside a
            // permanent fire and roughly 15 beside a timed one.
            if (lifeTime <= 0) {
                strengthMin = 20;
                strengthMax = 25;
            }
        }

        /// <summary>
        /// Recomputed on every enable, so a re-enabled timed fire gets a fresh lifeTime counted
        /// from that moment.
        /// </summary>
        private void OnEnable() {
            if (lifeTime <= 0) {
                killTime = lifeTime;
            } else {
                killTime = Time.time + lifeTime;
            }

            burnCoroutine = StartCoroutine(Burn());
        }

        private void OnDisable() {
            if (burnCoroutine != null) {
                StopCoroutine(burnCoroutine);
            }
        }

        /// <summary>
        /// Fuel that is already burning or already listed is skipped. The IBurnable lookup is
        /// separate, so one collider can be both fuel and burnable.
        /// </summary>
        void OnTriggerEnter(Collider other) {
            FireFuel f = other.GetComponentInParent<FireFuel>();
            if (f != null && !f.IsBurning() && !collidingFuel.Contains(f)) {
                collidingFuel.Add(f);
            }

            IBurnable burnable = other.GetComponentInParent<IBurnable>();
            if (burnable != null) {
                burnable.EnterFire();
            }
        }

        void OnTriggerExit(Collider other) {
            FireFuel f = other.GetComponentInParent<FireFuel>();
            if (f != null) {
                collidingFuel.Remove(f);
            }
            
            IBurnable burnable = other.GetComponentInParent<IBurnable>();
            if (burnable != null) {
                burnable.ExitFire();
            }
        }

        /// <summary>
        /// Waits one frame first, by which time Start has set the strength range. Fuel that catches
        /// gets its own fire through SetOnFire and leaves the list, and fuel that another source
        /// has lit leaves it too.
        /// </summary>
        IEnumerator Burn() {
            yield return null;
            while (killTime <= 0 || killTime > Time.time) {
                for (int i = 0; i < collidingFuel.Count; i++) {
                    if (collidingFuel[i] != null) {
                        if (collidingFuel[i].TryCatchFire(strengthMin, strengthMax)) {
                            Fire f = Instantiate(firePrefab, collidingFuel[i].transform.position, Quaternion.identity).GetComponent<Fire>();
                            collidingFuel[i].SetOnFire(f);
                            collidingFuel.Remove(collidingFuel[i]);
                        } else if (collidingFuel[i].IsBurning())
                            collidingFuel.Remove(collidingFuel[i]);
                    }
                }

                yield return burnInterval;
            }

            // Reached only when a timed fire's killTime has passed; fires it spawned are parented
            // to their fuel and keep running.
            Destroy(gameObject);
        }
    }
}
