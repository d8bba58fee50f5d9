/*
 * Cloth resource with no behaviour beyond the shared Resource base.
 */
using TELVEZO.SurvivalSystem;
using UnityEngine;

namespace TELVEZO.SurvivalSystem {
    public class ResourceCloth : Resource {}
}
