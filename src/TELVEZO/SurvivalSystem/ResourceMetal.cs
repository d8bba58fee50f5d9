/*
 * Metal resource that adds nothing to the shared Resource behaviour.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem {
    public class ResourceMetal : Resource { }
}
