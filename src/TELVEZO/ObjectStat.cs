/*
 * Base damage target with a fixed maximum and current health of 100 and no-op stat setters.
 * Subclasses override Set, Change and the health properties to hold real values.
 */
using UnityEngine;

namespace TELVEZO
{
    //stat script controller , handles damage on the object
    public class ObjectStat : MonoBehaviour, IDamagable
    {
        public event System.Action OnDamaged;
        public event System.Action OnDeath;

        public virtual float maxHealth
        {
            get { return 100; }
        }
        public virtual float currentHealth
        {
            get { return 100; }
        }

        public virtual void Set(string statName, float val)
        {

        }

        public virtual void Change(string statName, float val)
        {

        }

        public virtual void Damage(float amt)
        {
            // After changing health this raises OnDamaged, then OnDeath when health is at or below
            // zero; with the base properties that check never passes.
            this.Change("health", -amt);
            if (OnDamaged != null)
                OnDamaged();
            if (currentHealth <= 0)
            {
                if (OnDeath != null)
                    OnDeath();
            }
        }

        public virtual void Damage(float amt, Vector3 pos)
        {
            this.Damage(amt);
        }

        public virtual void SetHealth(float amt)
        {
            this.Set("health", amt);
            // Fired for any set, including one that raises health.
            if (OnDamaged != null)
                OnDamaged();
            if (currentHealth <= 0)
            {
                if (OnDeath != null)
                    OnDeath();
            }
        }

        public virtual void Kill()
        {
            // Infinite damage drives any finite health to negative infinity.
            this.Damage(Mathf.Infinity);
        }
    }
}
