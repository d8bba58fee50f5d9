/*
 * Animates one pooled text label. Show places it at a world position plus offset, sets its text
 * and starting size, activates it and starts a coroutine. Each frame the coroutine moves,
 * recolours, resizes and turns the label toward the main camera. When the longer of the two
 * movement curves ends, the label hides and deactivates itself, which marks it free for reuse in
 * the manager's pool. A null setting falls back to defaultSetting.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO
{
    //Scores floating text , to display xp, health gain or other score boosts
    [Serializable]
    public class FloatingTextSetting
    {
        public Vector2 offset;
        /// <summary>
        /// End offset of the motion; the X and Y curves lerp from zero to these components.
        /// </summary>
        public Vector2 animationDirection = new Vector2(0, 1);
        public Gradient colorGradient;
        public AnimationCurve animCurveX = AnimationCurve.Linear(0, 0, 1, 1);
        public AnimationCurve animCurveY = AnimationCurve.Linear(0, 0, 1, 1);
        public float fontSize = 20;
        public float increaseAmount = 10f;
        public AnimationCurve fontSizeAnimCurve = AnimationCurve.Linear(0, 0, 1, 1);
    }

    public class FloatingText : MonoBehaviour
    {
        public bool limitRotation;
        public FloatingTextSetting defaultSetting = new FloatingTextSetting();
        FloatingTextSetting textSetting = new FloatingTextSetting();

        public TMPro.TMP_Text textMeshText;
        float targetFontSize;
        Vector3 startPosition;
        float animDuration;
        Transform cameraTransform;

        void OnEnable()
        {
            if (!textMeshText)
            {
                textMeshText = GetComponentInChildren<TMPro.TMP_Text>();
            }
        }

        public void Show(Vector3 pos, string sctText, FloatingTextSetting setting)
        {
            this.textSetting = setting;
            if (textSetting == null)
                textSetting = defaultSetting;

            // Example: fontSize 20 and increaseAmount 10 give a target of 30, reached when the
            // font-size curve returns 1.
            targetFontSize = textSetting.increaseAmount + textSetting.fontSize;
            textMeshText.fontSize = textSetting.fontSize;

            // Duration is the later of the last key times of the X and Y curves, e.g. X ending at
            // 1 and Y at 1.5 gives 1.5 seconds. The colour and font-size curves are sampled on the
            // same seconds clock.
            animDuration = textSetting.animCurveX.keys[textSetting.animCurveX.length - 1].time >= textSetting.animCurveY.keys[textSetting.animCurveY.length - 1].time ?
                          textSetting.animCurveX.keys[textSetting.animCurveX.length - 1].time : textSetting.animCurveY.keys[textSetting.animCurveY.length - 1].time;

            pos = pos + new Vector3(textSetting.offset.x, textSetting.offset.y, 0);

            this.transform.position = pos;
            // Captured after setting the world position, so the motion is applied relative to
            // where the label appeared.
            startPosition = this.transform.localPosition;
            textMeshText.text = sctText;

            this.gameObject.SetActive(true);

            // A coroutine can only start on an active object, so a label under an inactive parent
            // is placed but never animated.
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(AnimateTextComponent());
            }
        }

        //animate text based on the defined settings
        IEnumerator AnimateTextComponent()
        {
            float timer = 0;
            float curveTimerX = 0;
            float curveTimerY = 0;
            float fontSizeCurveAnim = 0;
            float animationTime = animDuration;

            while (timer < animationTime)
            {
                curveTimerX = textSetting.animCurveX.Evaluate(timer);
                curveTimerY = textSetting.animCurveY.Evaluate(timer);
                if (targetFontSize != 0)
                {
                    fontSizeCurveAnim = textSetting.fontSizeAnimCurve.Evaluate(timer);
                    textMeshText.fontSize = Mathf.Lerp(textSetting.fontSize, targetFontSize, fontSizeCurveAnim);
                }
                textMeshText.color = textSetting.colorGradient.Evaluate(timer);


                float x = Mathf.Lerp(0, textSetting.animationDirection.x, curveTimerX);
                float y = Mathf.Lerp(0, textSetting.animationDirection.y, curveTimerY);

                Vector3 right = transform.TransformDirection(Vector3.right);
                // Y moves along the parent's up axis in local space; x moves along the label's own
                // right direction, which follows its camera-facing rotation.
                Vector3 newPosition = startPosition + new Vector3(0, y, 0);
                newPosition += x * right;
                transform.localPosition = newPosition;

                if (!cameraTransform)
                {
                    if (Camera.main)
                        cameraTransform = Camera.main.transform;
                }
                else
                {
                    // Turns the label to look the same way the camera looks, using the camera's
                    // up. Until a camera tagged main exists, the lookup is retried each frame.
                    gameObject.transform.LookAt(gameObject.transform.position + cameraTransform.rotation * Vector3.forward, cameraTransform.rotation * Vector3.up);
                    if (limitRotation)
                    {
                        // Pitch angles between 100 and 330 degrees are pinned to 330, e.g. 200
                        // becomes 330.
                        if (transform.rotation.eulerAngles.x > 100 && transform.rotation.eulerAngles.x < 330)
                        {
                            transform.rotation = Quaternion.Euler(330f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
                        }
                    }
                }

                textMeshText.enabled = true;
                timer += Time.deltaTime;
                yield return null;
            }
            // Deactivating here is what returns the label to its pool.
            textMeshText.enabled = false;
            this.transform.position = Vector3.zero;
            this.gameObject.SetActive(false);
        }
    }
}
