/*
 * Handles the player aircraft's death and respawn. On death it breaks the force shield, freezes
 * flight, hides the fighter and cockpit and spawns an explosion. On main menu or level start it
 * shows them again and clears the dead flag. Damage messages copy the flight health into the
 * player status after the frame ends.
 */
using System.Collections;
using SolvoVik;
using UnityEngine;

namespace TELVEZO
{
    //handles the player death, disabling all object when dead and respawning once the game is restarted
    public class PlayerFlightDeath : MonoBehaviour
    {
        public GameObject fighter;
        public GameObject cockpit;
        public GameObject explosion;
        
        PlayerFlightController flightController;
        bool isDead;

        ForceShield forceShield;
        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

        private void Awake()
        {
            flightController = GetComponent<PlayerFlightController>();
            forceShield = GetComponentInChildren<ForceShield>(true);
        }

        void OnEnable()
        {
            EventManager.RegisterEvent(GameEventType.OnMainMenu.ToString(), Respawn);
            EventManager.RegisterEvent(GameEventType.OnLevelDidStart.ToString(), Respawn);
        }

        void OnDisable()
        {
            EventManager.UnregisterEvent(GameEventType.OnMainMenu.ToString(), Respawn);
            EventManager.UnregisterEvent(GameEventType.OnLevelDidStart.ToString(), Respawn);
        }

        private void Respawn()
        {
            isDead = false;
            if(fighter)
                fighter.SetActive(true);
            if (cockpit)
                cockpit.SetActive(true);
        }
        
        /// <summary>
        /// Both overloads ignore the amount and only sync health.
        /// </summary>
        public void ApplyDamage(int damage)
        {
            StartCoroutine(UpdateHealth());
        }

        public void ApplyDamage(DamagePack damage)
        {
            StartCoroutine(UpdateHealth());
        }

        private IEnumerator UpdateHealth()
        {
            // Waiting to the end of the frame lets other handlers of the same damage change HP
            // before it is read. Updates outside a running level are dropped.
            yield return waitForEndOfFrame;
            if (!SingletonInstance<GameManager>.Instance.levelInProgress)
                yield break;
            SingletonInstance<PlayerStatusManager>.Instance.health = flightController.flight.HP;
        }

        void OnDead()
        {
            // The flag makes repeat calls do nothing until Respawn clears it.
            if (isDead)
                return;
            isDead = true;

            if (forceShield)
            {
                forceShield.GetComponent<DamageManager>().ApplyDamage(int.MaxValue);
            }

            flightController.LevelEnded();

            if (fighter)
                fighter.SetActive(false);
            if (cockpit)
                cockpit.SetActive(false);
            SingletonInstance<PoolManager>.Instance.Spawn(explosion, this.transform.position, Quaternion.identity, null);
        }
    }
}
