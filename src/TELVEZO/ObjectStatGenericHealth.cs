/*
 * Keeps a single health value for an object; every stat name passed to Set or Change edits that
 * one value. Reaching zero can destroy the object.
 */
using UnityEngine;

namespace TELVEZO
{
    //stat script controller , handles damage on a object based on its hp
    public class ObjectStatGenericHealth : ObjectStat
    {
        [SerializeField]
        private float _maxHealth = 100f;
        public override float maxHealth
        {
            get
            {
                return this._maxHealth;
            }
        }

        private float _currentHealth = 100f;
        public override float currentHealth
        {
            get
            {
                return this._currentHealth;
            }
        }

        public bool destroyOnDeath = false;

        private void Awake()
        {
            // Current health starts from the serialized maximum, not the field default of 100.
            this._currentHealth = this._maxHealth;
        }

        public override void Set(string statName, float val)
        {
            this._currentHealth = val;
            if (this._currentHealth <= 0 && this.destroyOnDeath)
                Destroy(this.gameObject);
        }

        public override void Change(string statName, float val)
        {
            // No upper clamp: Change(50) at 100 gives 150. Change(-120) at 100 gives -20, and the
            // object is destroyed when destroyOnDeath is set.
            this._currentHealth += val;
            if (this._currentHealth <= 0 && this.destroyOnDeath)
                Destroy(this.gameObject);
        }
    }
}
