/*
 * Base for pickups, run as a state machine: Collectable, then Collected when Collect succeeds,
 * Expiring after 80% of duration, and Expired at the end or when the level is about to end.
 * Collecting runs the subclass hook and UnityEvent, fires a named event, hides the children, plays
 * effects and reparents the object. Zero-duration powerups are destroyed at once; timed ones keep
 * only this component, which counts time in Update. Subclasses add behaviour through the four
 * virtual hooks.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{
    //base class for powerups
    public class PowerUp : MonoBehaviour
    {
        public StringDefinition powerupNameStringDefinition;
        public string powerupName = string.Empty;
        public string powerupDescription = string.Empty;
        public Sprite powerupIcon;
        public float duration;
        public AudioClip pickupSfx;
        public GameObject pickupEffect;
        public bool enableOnAwake = true;
        public UnityEvent onCollectedAction;
        public UnityEvent onExpiredAction;

        protected float expiringStartTime;
        protected float collectedTime;
        protected PowerupState _state;

        public PowerupState state
        {
            get { return _state; }
            set { _state = value; }
        }

        private void Awake()
        {
            // Warning point, e.g. duration 10 gives 8 seconds.
            expiringStartTime = duration * 0.8f;

            // With enableOnAwake off, Collect refuses until something sets state to Collectable.
            if (enableOnAwake)
                _state = PowerupState.Collectable;

            EventManager.RegisterEvent(GameEventType.OnLevelWillEnd.ToString(), Expire);
        }

        //unsub to end level event
        private void OnDestroy()
        {
            EventManager.UnregisterEvent(GameEventType.OnLevelWillEnd.ToString(), Expire);
        }

        private void Update()
        {
            // Time only advances after collection; collectedTime counts from the first Update
            // after Collect.
            if (state != PowerupState.Collected && state != PowerupState.Expiring)
                return;

            // Expiry is checked before the warning. With duration 10, the warning comes once past
            // 8 s and expiry once past 10 s.
            if (collectedTime > duration)
            {
                Expire();
                return;
            }

            if (collectedTime > expiringStartTime && state == PowerupState.Collected)
            {
                WillExpire();
            }

            OnCollectedUpdate();
            collectedTime += Time.deltaTime;
        }

        //collect item
        public void Collect()
        {
            // Also refuses when a GameManager exists with no level running, and in any state but
            // Collectable, so a second Collect does nothing.
            if ((SingletonInstance<GameManager>.Instance && !SingletonInstance<GameManager>.Instance.levelInProgress) || state != PowerupState.Collectable)
                return;

            // State is set before the callbacks run, so a Collect triggered by them returns early.
            state = PowerupState.Collected;

            OnCollected();
            if (onCollectedAction != null)
                onCollectedAction.Invoke();

            EventManager.ExecuteEvent(EventNameHelper.GetPowerupCollectedEventName(powerupName.ToLower()), this);

            //dont show the pickup object
            foreach (Transform child in transform)
                child.gameObject.SetActive(false);

            //create pickup animation
            if (pickupSfx)
                AudioSource.PlayClipAtPoint(pickupSfx, transform.position);

            if (pickupEffect)
                Instantiate(pickupEffect, transform.position, Quaternion.identity);

            transform.parent = SingletonInstance<PlayerStatusManager>.Instance.transform;

            if (duration > 0)
            {
                // Destroys every component except the Transform and this one (a subclass instance
                // is this one), leaving only the timer running. Listeners such as AddScore have
                // already run.
                Component[] components = GetComponents(typeof(Component));
                for (int i = 0; i < components.Length; i++)
                {
                    if (components[i] != this && !(components[i] is Transform))
                        Destroy(components[i]);
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }

        //called when the powerup will expire
        private void WillExpire()
        {
            // Instant powerups never warn, and only a Collected one moves to Expiring.
            if (duration <= 0 || state != PowerupState.Collected)
                return;

            state = PowerupState.Expiring;

            OnWillExpire();
            EventManager.ExecuteEvent(EventNameHelper.GetPowerupWillExpireEventName(powerupName.ToLower()), this);

        }

        //called when the powerup has expired
        private void Expire()
        {
            // Only collected, timed powerups expire, so the level-end event leaves uncollected
            // ones alone.
            if (duration <= 0 || (state != PowerupState.Collected && state != PowerupState.Expiring))
                return;

            state = PowerupState.Expired;

            OnExpired();
            if (onExpiredAction != null)
                onExpiredAction.Invoke();

            EventManager.ExecuteEvent(EventNameHelper.GetPowerupExpiredEventName(powerupName.ToLower()), this);

            Destroy(gameObject);
        }

        protected virtual void OnCollected()
        {
            //override this to add custom code on the powerup derived class
        }

        protected virtual void OnCollectedUpdate()
        {
            //override this to add custom code on the powerup derived class
        }

        protected virtual void OnWillExpire()
        {
            //override this to add custom code on the powerup derived class
        }

        protected virtual void OnExpired()
        {
            //override this to add custom code on the powerup derived class
        }

        protected virtual void OnValidate()
        {
            if(powerupNameStringDefinition)
                powerupName = powerupNameStringDefinition.stringValue;

            if (!string.IsNullOrEmpty(powerupName))
            {
                name = string.Format("Powerup_{0}", powerupName);
            }
        }
    }
}
