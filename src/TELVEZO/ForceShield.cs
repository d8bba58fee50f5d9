/*
 * Reports a shield's remaining strength as a fraction of its starting HP through OnShieldChanged,
 * reading HP from a DamageManager on the same object. Awake saves the starting HP. Start then
 * reports 0 and disables the collider, so the shield begins down until ActivateShield or
 * RestoreShield enables it. The damage calls and the tickleSHield flag only trigger a report: it
 * waits for the end of the frame and is skipped while the collider is disabled.
 */
using UnityEngine;
using System.Collections;
using SolvoVik;

namespace TELVEZO
{
    public class ForceShield : MonoBehaviour
    {
        public float power = 1f;

        public float alpha = 1f;

        public bool tickleSHield = false;

        int health;

        Collider shieldCollider;
        public float healthPercentage
        {
            // Example: a starting HP of 200 and a current HP of 50 give 0.25.
            get { return (float)damageManager.HP / health; }
        }


        protected DamageManager _damageManager;
        protected DamageManager damageManager
        {
            get
            {
                if (!_damageManager)
                {
                    _damageManager = GetComponent<DamageManager>();
                }

                return _damageManager;
            }
        }
        public event System.Action<float> OnShieldChanged;

        void Awake()
        {
            if (damageManager)
            {
                health = damageManager.HP;

            }

            shieldCollider = GetComponent<Collider>();
        }

        void Start()
        {
            OnDead();
        }

        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

        void Update()
        {
            if (tickleSHield)
            {
                // The flag is cleared first, so setting it in the inspector triggers exactly one
                // report.
                tickleSHield = false;

                CloakShield();
            }
        }

        public void RestoreShield()
        {
            damageManager.HP = health;

            ActivateShield();
        }

        public void ActivateShield()
        {
            shieldCollider.enabled = true;

            CloakShield();
        }

        public void CloakShield()
        {

            ShowShield();

        }

        public void ApplyDamage(int damage)
        {

            ShowShield();

        }

        public void ApplyDamage(DamagePack damage)
        {

            ShowShield();

        }

        void ShowShield()
        {
            if (!shieldCollider.enabled)
            {
                return;
            }

            StartCoroutine(UpdateHealth());
        }

        IEnumerator UpdateHealth()
        {
            // Reading HP after the frame ends picks up any change made to it earlier in the same
            // frame.
            yield return waitForEndOfFrame;

            if (OnShieldChanged != null)
            {
                OnShieldChanged(healthPercentage);
            }
        }

        void OnDead()
        {
            if (OnShieldChanged != null)
            {
                OnShieldChanged(0f);
            }
            shieldCollider.enabled = false;
        }

    }
}
