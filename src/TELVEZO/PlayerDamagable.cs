/*
 * Applies damage and healing to the player by writing the shared health in PlayerStatusManager,
 * playing sound and effect feedback and raising OnDamaged and OnDeath. Every entry point returns
 * early when GameManager reports no level in progress. The positioned Damage overload spawns the
 * effect and then defers to the plain one, and Kill sends infinite damage down that same path.
 */
using UnityEngine;
using System;

namespace TELVEZO
{
    public class PlayerDamagable : MonoBehaviour, IDamagable
    {
        #region Public Events
        public event Action OnDamaged;
        public event Action OnDeath;
        #endregion

        #region Public Variables
        public AudioClip damageSFX;
        public GameObject damageVFX;
        #endregion

        #region Private Variables
        private bool canPlayDamageSFX = true;
        #endregion

        #region Public Interface
        public float maxHealth {
            get { return SingletonInstance<PlayerStatusManager>.Instance.GetStat("health").maxValue; }
        }

        public float currentHealth
        {
            get { return SingletonInstance<PlayerStatusManager>.Instance.health; }
        }
        #endregion

        #region Public Methods
        public virtual void Damage(float amt)
        {
            if (!SingletonInstance<GameManager>.Instance.levelInProgress)
                return;

            SingletonInstance<PlayerStatusManager>.Instance.health -= amt;

            // Negative amounts still change health but skip the sound and OnDamaged, while the
            // death check below still runs.
            if(amt > 0)
            {
                if (damageSFX)
                    SingletonInstance<SoundManager>.Instance.PlaySoundAtPoint(damageSFX, transform.position);
                if(OnDamaged != null)
                    OnDamaged();
            }

            // OnDeath fires on every call that leaves health at or below zero, not just the first
            // one.
            if (currentHealth <= 0)
            {
                if (OnDeath != null)
                    OnDeath();
            }
        }

        public virtual void Damage(float amt, Vector3 pos)
        {
            if (!SingletonInstance<GameManager>.Instance.levelInProgress)
                return;

            // The effect is spawned one unit above the given point.
            if (damageVFX)
                Instantiate(damageVFX, pos + new Vector3(0, 1, 0), Quaternion.LookRotation(Vector3.zero));
            Damage(amt);
        }

        public void SetHealth(float amt)
        {
            if (!SingletonInstance<GameManager>.Instance.levelInProgress)
                return;

            SingletonInstance<PlayerStatusManager>.Instance.health = amt;
            // Unlike Damage, setting health raises OnDamaged whichever way the value moved.
            if (OnDamaged != null)
                OnDamaged();

            if (currentHealth <= 0)
            {
                if (OnDeath != null)
                    OnDeath();
            }
        }

        public void PlayDamageSFX(float interval = 1)
        {
            if(damageSFX && canPlayDamageSFX)
            {
                canPlayDamageSFX = false;
                SingletonInstance<SoundManager>.Instance.PlaySoundAtPoint(damageSFX, transform.position);
                // The flag reopens after the clip length plus the interval, so with a 2 second
                // clip and the default 1, repeat calls are swallowed for 3 seconds.
                ScheduleManager.Schedule(damageSFX.length + interval, () => { canPlayDamageSFX = true; });
            }
        }

        public void Kill()
        {
            Damage(Mathf.Infinity);
        }
        #endregion
    }

}
