/*
 * Holdable marker component; touching an empty flare gun reloads it.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class FlareRound : HoldableObject
    {
    }
}
