/*
 * Tags an object with a FoodType and has no behaviour of its own.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class NPCFood : MonoBehaviour {
        public FoodType foodType;
    }
}
