/*
 * Single-shot flare gun that is held and used like other holdable objects. Each use fires one
 * physics-driven flare from the barrel if loaded, or plays an empty click. The gun then stays
 * empty until a FlareRound collides with it, which reloads it and destroys the round.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class FlareGun : HoldableObject
    {
        public Rigidbody flareBullet;
        public Transform barrelEnd;
        public GameObject muzzleParticles;
        public AudioClip flareShotSound;
        public AudioClip noAmmoSound;
        public AudioClip reloadSound;
        public int bulletSpeed = 2000;

        /// <summary>
        /// Single-round state: each shot clears it, and only Reload sets it again.
        /// </summary>
        bool loaded = true;
        private void Start()
        {
            loaded = true;                
        }
        protected override void OnCollisionEnter(Collision other)
        {
            base.OnCollisionEnter(other);
            // Rounds are consumed only while empty, so a round touching a loaded gun survives.
            if (!loaded && other.gameObject.GetComponent<FlareRound>())
            {
                Reload();
                Destroy(other.gameObject);
            }
        }
        protected override void OnUsed()
        {
            base.OnUsed();
            if (loaded)
            {
                GetComponent<AudioSource>().PlayOneShot(flareShotSound);
                Rigidbody fbullet = Instantiate(flareBullet, barrelEnd.position, barrelEnd.rotation);
                // bulletSpeed is applied as a force, so the flare's actual speed also depends on
                // its Rigidbody mass.
                fbullet.AddForce(barrelEnd.forward * bulletSpeed);
                GameObject particle = Instantiate(muzzleParticles, barrelEnd.position, barrelEnd.rotation);
                Destroy(particle, 1.5f);
                loaded = false;
            }
            else
            {
                GetComponent<AudioSource>().PlayOneShot(noAmmoSound);
            }            
        }

        /// <summary>
        /// Public so other code can reload without a round; it plays the sound even when already
        /// loaded.
        /// </summary>
        public void Reload()
        {
            GetComponent<AudioSource>().PlayOneShot(reloadSound);
            loaded = true;
        }
    }
}
