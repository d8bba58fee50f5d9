/*
 * Plank variant of wood that inherits the split-on-tool-hit behaviour unchanged.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem {
    public class ResourceWoodPlank : ResourceWood {}
}
