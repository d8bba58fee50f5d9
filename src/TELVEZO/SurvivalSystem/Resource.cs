/*
 * Base class for gatherable resources; its OnUsed override only defers to HoldableObject.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class Resource : HoldableObject
    {
        protected override void OnUsed ()
        {
            base.OnUsed ();
        }
    }
}
