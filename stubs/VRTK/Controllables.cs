// Stand-in for VRTK's controllables (artificial rotator and slider) and grab attach mechanics.
using UnityEngine;

namespace VRTK.Controllables
{
    public struct ControllableEventArgs { public float value, normalizedValue; }
    public delegate void ControllableEventHandler(object sender, ControllableEventArgs e);

    /// A control moved between two limits; it reports each value and each arrival at a limit.
    public abstract class VRTK_BaseControllable : MonoBehaviour
    {
        public event ControllableEventHandler ValueChanged, MaxLimitReached, MinLimitReached;
        protected bool atMinLimit, atMaxLimit;

        public abstract float GetValue();
        public abstract float GetNormalizedValue();

        protected void EmitEvents()
        {
            var e = new ControllableEventArgs { value = GetValue(), normalizedValue = GetNormalizedValue() };
            ValueChanged?.Invoke(this, e);
            bool min = e.normalizedValue <= 0f, max = e.normalizedValue >= 1f;
            if (min && !atMinLimit) MinLimitReached?.Invoke(this, e);
            if (max && !atMaxLimit) MaxLimitReached?.Invoke(this, e);
            atMinLimit = min;
            atMaxLimit = max;
        }
    }
}

namespace VRTK.Controllables.ArtificialBased
{
    /// A dial or door turned about rotationAxis between angleLimits (x min, y max, degrees); the hand's turn arrives through SetValue.
    public class VRTK_ArtificialRotator : VRTK_BaseControllable
    {
        public Vector3 rotationAxis = Vector3.up;
        public Vector2 angleLimits = new Vector2(0f, 180f);
        float previousValue, previousAngleTarget;
        bool rotationReset, stillResting;
        Quaternion origin;

        protected virtual void Awake() => origin = transform.localRotation;
        public override float GetValue() => previousValue;
        public override float GetNormalizedValue() => Mathf.InverseLerp(angleLimits.x, angleLimits.y, previousValue);

        public virtual void SetValue(float angle)
        {
            previousValue = Mathf.Clamp(angle, angleLimits.x, angleLimits.y);
            transform.localRotation = origin * Quaternion.AngleAxis(previousValue, rotationAxis);
            EmitEvents();
        }
    }

    /// A handle slid along its local axis from its start up to maximumLength; the hand's pull arrives through SetValue.
    public class VRTK_ArtificialSlider : VRTK_BaseControllable
    {
        public Vector3 axis = Vector3.right;
        public float maximumLength = 0.1f;
        float value;
        Vector3 origin;

        protected virtual void Awake() => origin = transform.localPosition;
        public override float GetValue() => value;
        public override float GetNormalizedValue() => Mathf.InverseLerp(0f, maximumLength, value);

        public virtual void SetValue(float newValue)
        {
            value = Mathf.Clamp(newValue, 0f, maximumLength);
            transform.localPosition = origin + axis * value;
            EmitEvents();
        }
    }
}

namespace VRTK.GrabAttachMechanics
{
    /// How a grabbed object attaches to the hand; the snap handles are where each hand holds it.
    public class VRTK_BaseGrabAttach : MonoBehaviour
    {
        public Transform leftSnapHandle, rightSnapHandle;

        protected GameObject GrabbingObject()
        {
            var io = GetComponentInParent<VRTK_InteractableObject>();
            return io ? io.GetGrabbingObject() : null;
        }
    }

    public struct ControlAnimationGrabAttachEventArgs { public GameObject interactingObject; public float currentFrame; }
    public delegate void ControlAnimationGrabAttachEventHandler(object sender, ControlAnimationGrabAttachEventArgs e);

    /// Scrubs an animation by the hand's pull; the hand's position along it arrives through SetFrame (0 start, 1 end).
    public class VRTK_ControlAnimationGrabAttach : VRTK_BaseGrabAttach
    {
        public event ControlAnimationGrabAttachEventHandler AnimationFrameAtStart, AnimationFrameAtEnd;
        float frame;

        public virtual void SetFrame(float normalizedFrame)
        {
            float previous = frame;
            frame = Mathf.Clamp01(normalizedFrame);
            var e = new ControlAnimationGrabAttachEventArgs { interactingObject = GrabbingObject(), currentFrame = frame };
            if (frame >= 1f && previous < 1f) AnimationFrameAtEnd?.Invoke(this, e);
            if (frame <= 0f && previous > 0f) AnimationFrameAtStart?.Invoke(this, e);
        }
    }

    public struct RotateTransformGrabAttachEventArgs { public GameObject interactingObject; public float currentAngle; }
    public delegate void RotateTransformGrabAttachEventHandler(object sender, RotateTransformGrabAttachEventArgs e);

    /// Turns the grabbed transform about rotationAxis; the hand's twist arrives through SetRotation (degrees, unbounded).
    public class VRTK_RotateTransformGrabAttach : VRTK_BaseGrabAttach
    {
        public Vector3 rotationAxis = Vector3.up;
        public event RotateTransformGrabAttachEventHandler AngleChanged;
        Vector3 currentRotation, currentRotationSpeed;
        Quaternion origin;

        protected virtual void Awake() => origin = transform.localRotation;

        public virtual void SetRotation(float angle)
        {
            currentRotation = rotationAxis * angle;
            transform.localRotation = origin * Quaternion.AngleAxis(angle, rotationAxis);
            AngleChanged?.Invoke(this, new RotateTransformGrabAttachEventArgs { interactingObject = GrabbingObject(), currentAngle = angle });
        }
    }
}
