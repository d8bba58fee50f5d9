/*
 * Bow handle holding the arrow nocking point and the BowAim found above it, both read and filled
 * by ArrowNotch.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class BowHandle : MonoBehaviour
    {
        public Transform arrowNockingPoint;

        [HideInInspector]
        public BowAim aim;
        [HideInInspector]
        public Transform nockSide;

        void Awake()
        {
            aim = GetComponentInParent<BowAim>();
        }
    }
}
