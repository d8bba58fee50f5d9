/*
 * Food that rots once grabbed and cooks while it sits in a fire, swapping between fresh, cooked
 * and rotten child models. Grabbing starts the rot timer and tells the food's source about the
 * harvest. Entering a fire stops the rotting and starts cooking. Leaving it cancels the cooking
 * and resumes rotting unless the food is already cooked. Consuming plays the use sound and
 * destroys the food.
 */
using UnityEngine;
using System.Collections;

namespace TELVEZO.SurvivalSystem {
    internal static class ConsumeHelper
    {
        /// <summary>
        /// Extension for any holdable object: plays its use sound at its position when one is set.
        /// </summary>
        public static void ConsumeObject(this HoldableObject resourceHoldableObject)
        {
            if (resourceHoldableObject.useSFX)
                AudioSource.PlayClipAtPoint(resourceHoldableObject.useSFX, resourceHoldableObject.transform.position);
        }
    }

    public class ResourceFood : Resource, IBurnable, IConsumable
    {
        public GameObject foodFreshPrefab;
        public GameObject foodCookedPrefab;
        public GameObject foodRottenPrefab;

        public float rottingTime = 15f;
        public float cookingTime = 30f;
        private bool alreadyCooked = false;

        private Coroutine rotCoroutine;
        private Coroutine cookCoroutine;

        private IFoodSource foodSource;

        public GameObject consumableGameObject
        {
            get
            {
                if (gameObject) return gameObject;
                return null;
            }
        }

        /// <summary>
        /// Rotten takes priority at 0.25. Otherwise the value is 1.5 when cooked, 0.75 when a
        /// cooked model exists but is not shown, and 1 for food with no cooked model.
        /// </summary>
        public float nutritionModifier
        {
            get
            {
                if (foodRottenPrefab && foodRottenPrefab.activeInHierarchy) return 0.25f;
                else if (foodCookedPrefab)
                {
                    if (foodCookedPrefab.activeInHierarchy) return 1.5f;
                    else return 0.75f;
                }
                else return 1f;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // The cooked and rotten models start hidden.
            if (foodRottenPrefab) foodRottenPrefab.SetActive(false);
            if (foodCookedPrefab) foodCookedPrefab.SetActive(false);
        }

        public virtual void GenerateFood(IFoodSource src)
        {
            foodSource = src;
        }

        protected override void OnGrabbed()
        {
            base.OnGrabbed();

            StartRotting();
            // The source is told on every grab, not only on the first.
            if (foodSource != null) foodSource.HarvestFood(this);
        }

        private void StartRotting()
        {
            if (!alreadyCooked && rotCoroutine == null)
                rotCoroutine = StartCoroutine(Rot(rottingTime * 60f));
        }

        private IEnumerator Rot(float rotTime)
        {
            // Food without a rotten model never rots.
            if (!foodRottenPrefab) yield break;
            yield return new WaitForSeconds(rotTime);
            foodRottenPrefab.SetActive(true);
            foodFreshPrefab.SetActive(false);
        }

        public void Consume()
        {
            this.ConsumeObject();

            Destroy(gameObject, 0.1f);
        }

        public virtual void EnterFire()
        {
            if (cookCoroutine == null)
                cookCoroutine = StartCoroutine(Cook());
        }

        public virtual void ExitFire()
        {
            if (cookCoroutine != null)
                StopCoroutine(cookCoroutine);
            cookCoroutine = null;
            StartRotting();
        }

        private IEnumerator Cook()
        {
            // Cooking stops the rotting. Leaving the fire early means the next entry starts the
            // full cookingTime again, because a new coroutine begins from zero.
            if (!foodCookedPrefab) yield break;
            if (rotCoroutine != null) StopCoroutine(rotCoroutine);
            rotCoroutine = null;
            yield return new WaitForSeconds(cookingTime);
            foodCookedPrefab.SetActive(true);
            foodFreshPrefab.SetActive(false);
            alreadyCooked = true;
        }
    }
}
