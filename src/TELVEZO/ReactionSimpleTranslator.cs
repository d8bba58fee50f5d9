/*
 * Moves a rigidbody in a straight line between two points given in this object's local space,
 * following the transformer's curve position.
 */
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Extends simple transformer to add position calculations
    /// </summary>
    public class ReactionSimpleTranslator : ReactionSimpleTransformer 
    {
        public Rigidbody rigidbody;

        public Vector3 start = -Vector3.forward;
        public Vector3 end = Vector3.forward;

        /// <summary>
        /// Reset runs when the component is added or reset in the editor; it takes the first
        /// rigidbody in this object or its children if none is set.
        /// </summary>
        void Reset()
        {
            if (!rigidbody)
            {
                rigidbody = GetComponentInChildren<Rigidbody>();
            }
        }

        public override void PerformTransform(float position)
        {
            
            float animationPos = accelCurve.Evaluate(position);
            // start and end are local to this transform and converted to world space every step;
            // e.g. with the defaults and a curve value of 0.5, the target is this object's own
            // position.
            Vector3 newPosition = transform.TransformPoint(Vector3.Lerp(start, end, animationPos));

            // Outside play mode in the editor, the transform is set directly, since a physics move
            // would not show up there.
            if (Application.isEditor && !Application.isPlaying)
            {
                rigidbody.transform.position = newPosition;
            }

            rigidbody.MovePosition(newPosition);
        }
    }
}
