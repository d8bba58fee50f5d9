/*
 * Base for reactions that move an object along a 0..1 path over duration seconds. StartReaction
 * runs the path forward and StopReaction runs it backward by enabling the component. Its
 * FixedUpdate advances time, maps it to a curve position by loop type, and hands that to
 * PerformTransform. In Once mode, reaching 0 or 1 raises MinLimitReached or MaxLimitReached and
 * then stops, reverses or keeps going depending on whether the reaction is still interacting.
 * PingPong and Repeat move only while performTransformations is set.
 */
using UnityEngine;
using System;

namespace TELVEZO
{
    /// <summary>
    /// Allows transformations with few options
    /// </summary>
    public abstract class ReactionSimpleTransformer : Reaction, ControllableObject
    {
        public AnimationCurve accelCurve = new AnimationCurve();
        [Tooltip("If the object can return after being changed")]
        public bool openOnlyOnce = false;
        [Tooltip("If the object should revert when interaction stopped while it was still transforming")]
        public bool immediateReaction = false;

        public float duration       = 1;

        public LoopType loopType;

        [Tooltip("Used to start at the same position when transformation ends. Used so 2 Transformers on the same object can listen for different interactions")]
        bool toggleable = false;

        [Range(0,1)] public float previewPosition = 0;
        public bool startInInteractingState = false;

        protected float time = 0;
        protected float curvePosition = 0;
        protected float direction = 1;
        protected bool performTransformations;

        public event Action MaxLimitReached;
        public event Action MinLimitReached;

        bool isPositionStart
        {
            get { return curvePosition <= 0; }
        }

        bool isPositionEnd
        {
            get { return curvePosition >= 1; }
        }

        bool isTransitioning
        {
            get { return curvePosition > 0 && curvePosition < 1; }
        }

        protected virtual void Start()
        {
            // Without startInInteractingState the component is disabled, so FixedUpdate does not
            // run until a reaction starts.
            if (startInInteractingState)
            {
                performTransformations = true;
            }
            else
            {
                enabled = false;
            }
        }

        protected override void StartReaction()
        {
            performTransformations = true;
            // A start that arrives mid-motion only sets the flag, unless immediateReaction is set;
            // the current direction is kept and the end handlers decide what happens next.
            if (isTransitioning && !immediateReaction) { return; }

            direction = 1;
            enabled = true;
        }

        protected override void StopReaction()
        {
            // With openOnlyOnce every stop is ignored, so once opened the object never returns.
            if (openOnlyOnce) { return;}

            performTransformations = false;
            if (isTransitioning && !immediateReaction) { return;}

            direction = -1;
            enabled = true;
        }

        protected void FixedUpdate()
        {
            // Example: with duration 2 and a 0.02 s fixed step, time moves 0.01 per step and
            // reaches 1 after 100 steps.
            time += (direction * Time.deltaTime / duration);

            switch(loopType)
            {
                case LoopType.Once:
                    LoopOnce();
                    break;

                case LoopType.PingPong:
                    LoopPingPong();
                    break;

                case LoopType.Repeat:
                    LoopRepeat();
                    break;
            }

            // PerformTransform runs on every step after the end handlers, even when they have just
            // disabled the component.
            PerformTransform(curvePosition);
        }

        public virtual void PerformTransform(float position)
        {
            
        }

        void LoopPingPong()
        {
            if (!performTransformations) {return;}
                // The last position is kept while the flag is off, but time still advances during
                // that period.
                curvePosition = Mathf.PingPong(time, 1);
        }

        void LoopRepeat()
        {
            if (!performTransformations) {return;}
            curvePosition = Mathf.Repeat(time, 1);
        }

        void LoopOnce()
        {
            // Time is clamped to 0..1, so an overshoot such as 1.01 counts as fully open.
            curvePosition = Mathf.Clamp01(time);

            if (isPositionStart)
            {
                FullyClosed();
            }

            if (isPositionEnd)
            {
                FullyOpened();
            }
        }

        void FullyClosed()
        {
            if (MinLimitReached != null)
            {
                MinLimitReached();
            }

            // Closing while not interacting ends the motion; while still interacting, the motion
            // turns forward again.
            if (!isInteracting)
            {
                enabled = false;
            }
            else
            {
                direction = 1;
            }
            // Snapping time to the exact end drops any overshoot, e.g. -0.01 becomes 0.
            time = 0;
        }

        void FullyOpened()
        {
            if (MaxLimitReached != null)
            {
                MaxLimitReached();
            }

            // openOnlyOnce stops at the open end and leaves time unsnapped.
            if (openOnlyOnce)
            {
                enabled = false;
                return;
            }

            // Opening while no longer interacting reverses toward closed; while still interacting,
            // the object holds open.
            if (!isInteracting)
            {
                direction = -1;
            }
            else
            {
                enabled = false;
            }

            time = 1;
        }
    }

}
