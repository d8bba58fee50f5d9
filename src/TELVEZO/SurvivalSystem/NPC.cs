/*
 * Holds tuning values for non-player characters, with no behaviour of its own: health, speeds,
 * altitude limits, territory radius, sensing and attack ranges and timing, optional vertical
 * movement and a food type.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    /// <summary>
    /// NPCAnimal and NPCHumanoid build on these shared fields.
    /// </summary>
    public class NPC : MonoBehaviour
    {
        public float health = 100;

        public float forwardSpeed = 1f;
        public float runSpeed = 3f;
        public float minAltitude;
        public float maxAltitude = 1000f;
        public float territoryRangeMin = 10f;
        public float territoryRangeMax = 20f;
        public AudioClip wanderSFX;

        public float aggression;
        public float sensingRange = 10f;
        public float attackRange = 2.5f;

        public float attackStrength;
        public float attackIntervalMin = 3f;
        public float attackIntervalMax = 6f;
        public float fireSensingRange = 10f;
        public AudioClip attackSFX;

        public bool useVerticalMovement;
        public float verticalSpeed = 1f;
        public float minHeight = 0;
        public float maxHeight;
        public FoodType foodType;

        public bool isPlayerControlled = false;
    }
}
