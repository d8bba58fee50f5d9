/*
 * Keeps this object at a target's position and heading, falling back to the AvatarManager's
 * current avatar when target or rotationTarget is unassigned. Position snaps to the target once it
 * drifts past maxDistance, or every frame when maxDistance is 0. Rotation copies the target fully
 * or, with yOnly, eases toward its yaw once the headings differ by more than maxYAngle. Fallback
 * transforms are looked up in OnEnable, retried in Update while missing and replaced when
 * OnAvatarDidChange fires; that subscription lasts from Awake to OnDestroy.
 */
using UnityEngine;

namespace TELVEZO
{
    public class AlignWithPlayArea : MonoBehaviour
    {
        public bool yOnly;
        public Transform target;
        public Transform rotationTarget;
        /// <summary>
        /// These are the transforms actually followed each frame: the assigned ones, or else the
        /// avatar's.
        /// </summary>
        private Transform targetTransform;
        private Transform rotationTargetTransform;
        public bool startActive = true;
        public float maxDistance = 4;
        public float maxYAngle = 60;
        public float smoothingSpeed = 1;

        private void Awake()
        {
            EventManager.RegisterEvent(GameEventType.OnAvatarDidChange.ToString(), OnAvatarDidChange);
            // Turning off here keeps OnEnable and Update from running until something enables the
            // component, while the event subscription above stays in place.
            enabled = startActive;
        }

        private void OnDestroy()
        {
            EventManager.UnregisterEvent(GameEventType.OnAvatarDidChange.ToString(), OnAvatarDidChange);
        }

        private void OnEnable()
        {
            if (target)
            {
                targetTransform = target;
            }
            else if (SingletonInstance<AvatarManager>.Instance && SingletonInstance<AvatarManager>.Instance.currentAvatar)
            {
                targetTransform = SingletonInstance<AvatarManager>.Instance.currentAvatar.transform;
            }

            if (rotationTarget)
            {
                rotationTargetTransform = rotationTarget;
            }
            else if (SingletonInstance<AvatarManager>.Instance && SingletonInstance<AvatarManager>.Instance.currentAvatar)
            {
                rotationTargetTransform = SingletonInstance<AvatarManager>.Instance.currentAvatar.transform;
            }
        }

        // Update is called once per frame
        private void Update()
        {
            // position
            if (targetTransform)
            {
                // With maxDistance 4, an offset of 3 m is left alone and one of 5 m snaps back.
                if (maxDistance == 0 || Vector3.Distance(transform.position, targetTransform.position) > maxDistance)
                {
                    transform.position = targetTransform.position;
                }
            }
            else if (SingletonInstance<AvatarManager>.Instance && SingletonInstance<AvatarManager>.Instance.currentAvatar)
            {
                // When no target exists yet, this frame only looks for the avatar, and positioning
                // starts on the next frame.
                targetTransform = SingletonInstance<AvatarManager>.Instance.currentAvatar.transform;
            }

            // rotation
            if (rotationTargetTransform)
            {
                if (yOnly)
                {
                    // The shortest turn between the headings counts, so 350 and 10 are 20 apart.
                    if (Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, rotationTargetTransform.eulerAngles.y)) > maxYAngle)
                    {
                        // Each frame covers smoothingSpeed * deltaTime of the remaining turn and
                        // takes only the yaw from the target. The easing stops once the headings
                        // are within maxYAngle.
                        transform.rotation = Quaternion.Slerp(transform.rotation,
                            Quaternion.Euler(transform.eulerAngles.x, rotationTargetTransform.eulerAngles.y,
                                transform.eulerAngles.z), smoothingSpeed * Time.deltaTime);
                        // While turning, the position snaps to the target regardless of
                        // maxDistance.
                        if (targetTransform)
                        {
                            transform.position = targetTransform.position;
                        }
                    }
                }
                else
                {
                    // Without yOnly the whole rotation is copied every frame, with no threshold or
                    // smoothing.
                    transform.rotation = rotationTargetTransform.rotation;
                }
            }
            else if (SingletonInstance<AvatarManager>.Instance && SingletonInstance<AvatarManager>.Instance.currentAvatar)
            {
                rotationTargetTransform = SingletonInstance<AvatarManager>.Instance.currentAvatar.transform;
            }
        }

        private void OnAvatarDidChange()
        {
            // Assigned targets take precedence, so only the avatar fallbacks are replaced.
            if (!target)
            {
                targetTransform = SingletonInstance<AvatarManager>.Instance.currentAvatar.transform;
            }

            if (!rotationTarget)
            {
                rotationTargetTransform = SingletonInstance<AvatarManager>.Instance.currentAvatar.transform;
            }
        }
    }
}
