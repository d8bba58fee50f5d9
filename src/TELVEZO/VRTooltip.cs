using UnityEngine;
using VRTK;

namespace TELVEZO
{
    /// <summary>
    /// Class to modify the default tooltip behavior. 
    /// Unfortunately, applying a tooltip from VRTK makes it completely unaccessible to us later
    /// since a script is attached at runtime and we can't get a reference to it at in the Start method.
    /// Therefore, if we want to customize it, we need to derive from the base class and re-implement the methods we need.
    /// </summary>
    public class VRTooltip : VRTK_ObjectTooltip
    {
        protected override void Awake()
        {
            // Looks for a child named "Edge" only when no line origin was set in the inspector,
            // before the base Awake reads it.
            if (!drawLineFrom)
            {
                drawLineFrom = transform.Find("Edge");
            }

            base.Awake();
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, so these values
        /// are only editor defaults and a scene can override them.
        /// </summary>
        private void Reset()
        {
            fontSize = 25;
            containerSize = new Vector2(200f, 80f);
            fontColor = Color.white;
            alwaysFaceHeadset = true;
        }
    }
}
