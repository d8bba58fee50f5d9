/*
 * Shows a string in a child TextMeshPro text and animates this object's scale by multiplying its
 * starting scale by a curve sampled each frame. When isGlobal is set, Awake subscribes Show to the
 * OnShowAnimatedText event and OnDestroy unsubscribes it, so any sender of that event can drive
 * the text. Each Show restarts the animation. When the curve's last key time is reached, the text
 * is optionally cleared and hidden, and the scale is restored.
 */
namespace TELVEZO
{
    using System.Collections;
    using TELVEZO;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    public class AnimatedTextView : MonoBehaviour
    {
        public TMP_Text textMeshText;
        /// <summary>
        /// Read only in Awake and OnDestroy, so changing it at runtime does not change the event
        /// subscription.
        /// </summary>
        public  bool isGlobal = false;
        public AnimationCurve animCurveScale = AnimationCurve.Linear(0, 0, 1, 1);
        public bool disableAfterShow = true;
        private Vector3 startScale;
        public bool debug;

        float animDuration;

        void Awake()
        {
            // Any text assigned in the inspector is replaced by the first TMP_Text found on this
            // object or its children.
            textMeshText = GetComponentInChildren<TMP_Text>();
            textMeshText.text = string.Empty;
            // Captured once, so every animation is relative to the scale at Awake; for example, a
            // start scale of 2 with a curve value of 0.5 gives 1.
            startScale = transform.localScale;
            if(isGlobal)
            {
                EventManager.RegisterEvent<string>(HelperEventTypes.OnShowAnimatedText,Show);
            }
        }
        void OnDestroy()
        {
              if(isGlobal)
            {
                 EventManager.UnregisterEvent<string>(HelperEventTypes.OnShowAnimatedText,Show);
            }
        }
        void OnDisable()
        {
            textMeshText.text = string.Empty;
        }


        public void Show(string sctText)
        {
            if (gameObject.activeInHierarchy)
            {
                textMeshText.text = sctText;
                // A call during an animation stops the earlier one, so the new text runs its full
                // animation alone.
                StopAllCoroutines();
                StartCoroutine(AnimateTextComponent());
            }
        }

           private IEnumerator AnimateTextComponent()
        {
            //Get the last keyframe time
            animDuration = animCurveScale.keys[animCurveScale.length - 1].time;
            float timer = 0.0f;

          
            // The loop runs until the time of the curve's last key; with the default linear curve
            // that is 1 second, with the scale growing from 0 to the start scale.
            while (timer < animDuration)
            {
                //Get the animated value
                float scale = animCurveScale.Evaluate(timer);
                transform.localScale = startScale * scale;
                textMeshText.enabled = true;
                //Increment our timer
                timer += Time.deltaTime;

                //Wait for the next frame
                yield return null;
            }

              if(disableAfterShow)
            {
                textMeshText.text = string.Empty;
                textMeshText.enabled = false;
            }

            // Restores the exact start scale, since the last sampled frame usually falls short of
            // the curve's end value.
            transform.localScale = startScale;
        }
    }
}
