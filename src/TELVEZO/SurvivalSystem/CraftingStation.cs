/*
 * Finds an indicator image or sprite and hides it, then collects every CraftingSlot among its
 * children. While enabled, the station listens to each slot's add and remove events and
 * re-evaluates the blueprint on either. A collision with anything carrying a CraftingHammer plays
 * the craft sound at the contact point and calls Craft.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO.SurvivalSystem
{
    public class CraftingStation:MonoBehaviour {
        public GameObject currentlyCraftingImage = null;
        public Transform spawnPoint;
        public AudioClip craftSFX;
        public AudioClip successSFX;
        
        private Image craftingImage = null;
        private SpriteRenderer craftingSpriteRenderer = null;
        private HoldableObject holdableObject = null;

        private List<CraftingSlot> craftingSlots = new List<CraftingSlot>();
        private List<GameObject> droppedInventoryProItems = new List<GameObject>();

        private void Awake() {
            holdableObject = GetComponent<HoldableObject>();

            // Prefers the assigned indicator object and otherwise searches this object and its
            // children. In both cases a UI Image wins over a SpriteRenderer, and only the chosen
            // one is stored.
            if (currentlyCraftingImage) {
                if (currentlyCraftingImage.GetComponent<Image>()) {
                    craftingImage = currentlyCraftingImage.GetComponent<Image>();
                    
                } else if (currentlyCraftingImage.GetComponent<SpriteRenderer>()) {
                    craftingSpriteRenderer = currentlyCraftingImage.GetComponent<SpriteRenderer>();
                }
            } else {
                if (GetComponentInChildren<Image>()) {
                    craftingImage = GetComponentInChildren<Image>();
                    
                } else if (GetComponentInChildren<SpriteRenderer>()) {
                    craftingSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
                }    
            }
            
            if (craftingImage) {
                craftingImage.enabled = false;
            } else if (craftingSpriteRenderer) {
                craftingSpriteRenderer.enabled = false;
            }

            // Slots are gathered once here, before OnEnable first runs; a slot added to the
            // hierarchy later is not subscribed.
            craftingSlots = GetComponentsInChildren<CraftingSlot>().ToList();
        }
        
        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps a disabled station from reacting
        /// and avoids stacking handlers on re-enable.
        /// </summary>
        private void OnEnable() {
            foreach (var slot in craftingSlots) {
                slot.OnObjectAdded += ObjectAdded;
                slot.OnObjectRemoved += ObjectRemoved;
            }
        }

        private void OnDisable() {
            foreach (var slot in craftingSlots) {
                slot.OnObjectAdded -= ObjectAdded;
                slot.OnObjectRemoved -= ObjectRemoved;
            }
        }

        private void ObjectAdded() {
            GetCraftingBlueprint();
        }

        private void ObjectRemoved() {
            GetCraftingBlueprint();
        }
        
        /// <summary>
        /// Any collider whose GameObject has a CraftingHammer counts, at any impact speed; the
        /// sound is optional but Craft is called either way.
        /// </summary>
        private void OnCollisionEnter(Collision collision) {
            if (collision.gameObject.GetComponent<CraftingHammer>()) {
                if(craftSFX)
                    SingletonInstance<SoundManager>.Instance.PlaySoundAtPoint(craftSFX, collision.contacts[0].point);
                Craft();
            }
        }
        
        private void GetCraftingBlueprint() {
        }
        
        public void Craft() {
        }
    }
}
