using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
	/// <summary>
	/// An animal resource whose health mirrors the amount of resource left, and whose death
	/// harvests everything.
	/// </summary>
	public class HarvestabeKillable:Harvestable {
		
		private IDamagable health;

        protected override void Awake() {
            base.Awake();

            resourceType = ResourceType.FOOD;
            health = GetComponent<IDamagable>();
        }

        protected override void OnEnable() {
            base.OnEnable();
            // Requires an IDamagable on the same object. Subscribed on each enable, so a pooled
            // animal harvests again when it dies again.
            health.OnDeath -= Die;
            health.OnDeath += Die;
        }

        protected override void OnHarvest() {
            base.OnHarvest();
            UpdateHealth();
        }

        protected override void OnRanOut() {
            base.OnRanOut();
            UpdateHealth();
        }

        private void UpdateHealth() {
            health.SetHealth(remainingResourceAmount);
        }

        private void Die() {
            // Unsubscribing first stops a second death event from harvesting again.
            health.OnDeath -= Die;
            HarvestAll();
        }
    }
}
