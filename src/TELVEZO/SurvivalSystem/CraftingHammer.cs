/*
 * A Tool with a crafting efficiency value.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO.SurvivalSystem
{
    public class CraftingHammer : Tool
    {
        public float craftingEfficiency = 0.1f;
    }
}
