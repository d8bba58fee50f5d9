using UnityEngine;
using VRTK;
using VRTK.Controllables.PhysicsBased;

namespace TELVEZO.SurvivalSystem
{
    /// <summary>
    /// Tool carrying a crafting efficiency value.
    /// </summary>
    public class CraftingHammer : Tool
    {
        public float craftingEfficiency = 0.1f;
    }
}
