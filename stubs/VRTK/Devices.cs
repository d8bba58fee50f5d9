// Stand-in for VRTK's controller and headset scripts: controller events a host or test raises, haptics, pointers, UI canvas, fade, collision, teleport, tooltip.
using UnityEngine;
using UnityEngine.UI;

namespace VRTK
{
    public struct ControllerInteractionEventArgs { public VRTK_ControllerReference controllerReference; public Vector2 touchpadAxis; }
    public delegate void ControllerInteractionEventHandler(object sender, ControllerInteractionEventArgs e);

    /// A controller's input: a host or test presses its buttons and touches its touchpad; it reports enable, disable and its model.
    public class VRTK_ControllerEvents : MonoBehaviour
    {
        public enum ButtonAlias { Undefined, TouchpadPress }

        public event ControllerInteractionEventHandler TriggerPressed, ButtonTwoPressed, TouchpadAxisChanged, TouchpadTouchEnd,
            ControllerEnabled, ControllerDisabled, ControllerModelAvailable;
        Vector2 touchpadAxis;
        float pulseStrength, pulseEnd;

        /// Strength of the haptic pulse playing now (0 when none).
        public float hapticStrength => Time.time < pulseEnd ? pulseStrength : 0f;

        public void PressTrigger() => Raise(TriggerPressed);
        public void PressButtonTwo() => Raise(ButtonTwoPressed);
        public void TouchTouchpad(Vector2 axis) { touchpadAxis = axis; Raise(TouchpadAxisChanged); }
        public void EndTouchpadTouch() { touchpadAxis = Vector2.zero; Raise(TouchpadTouchEnd); }

        void OnEnable() => Raise(ControllerEnabled);
        void OnDisable() => Raise(ControllerDisabled);
        void Start() { if (VRTK_SDKManager.GetLoadedSDKSetup()) ModelReady(); }

        internal void ModelReady() { if (VRTK_ControllerReference.GetControllerReference(gameObject).model) Raise(ControllerModelAvailable); }
        internal void Pulse(float strength, float duration) { pulseStrength = Mathf.Clamp01(strength); pulseEnd = Time.time + duration; }

        void Raise(ControllerInteractionEventHandler handler) =>
            handler?.Invoke(this, new ControllerInteractionEventArgs { controllerReference = VRTK_ControllerReference.GetControllerReference(gameObject), touchpadAxis = touchpadAxis });
    }

    public static class VRTK_ControllerHaptics
    {
        /// Vibrates the referenced controller at the given strength (0 to 1) for the duration (game time).
        public static void TriggerHapticPulse(VRTK_ControllerReference controllerReference, float strength, float duration, float pulseInterval)
        {
            var alias = controllerReference?.scriptAlias;
            var events = alias ? alias.GetComponent<VRTK_ControllerEvents>() : null;
            if (events) events.Pulse(strength, duration);
        }
    }

    public class VRTK_PolicyList : MonoBehaviour { }
    public class VRTK_UIPointer : MonoBehaviour { }

    /// A controller's pointer: which renderer draws it, when it activates, and whether it is on.
    public class VRTK_Pointer : MonoBehaviour
    {
        public VRTK_BasePointerRenderer pointerRenderer;
        public VRTK_PolicyList targetListPolicy;
        public VRTK_ControllerEvents.ButtonAlias activationButton = VRTK_ControllerEvents.ButtonAlias.TouchpadPress;
        public bool holdButtonToActivate = true, interactWithObjects;
        bool active;

        public bool IsPointerActive() => active;

        public virtual void Toggle(bool state)
        {
            active = state;
            if (pointerRenderer) pointerRenderer.Toggle(state, state);
        }
    }

    /// Draws a pointer's tracer and cursor while the pointer is on, unless their visibility is AlwaysOff.
    public abstract class VRTK_BasePointerRenderer : MonoBehaviour
    {
        public enum VisibilityStates { OnWhenActive, AlwaysOff }
        public VisibilityStates tracerVisibility, cursorVisibility;
        bool on;

        public virtual void Toggle(bool pointerState, bool actualState) => on = pointerState && actualState;
        public bool IsTracerVisible() => on && tracerVisibility != VisibilityStates.AlwaysOff;
        public bool IsCursorVisible() => on && cursorVisibility != VisibilityStates.AlwaysOff;
    }

    public class VRTK_StraightPointerRenderer : VRTK_BasePointerRenderer { }
    public class VRTK_BezierPointerRenderer : VRTK_BasePointerRenderer { }

    /// Makes a world-space canvas reachable by pointers: it gets a collider when enabled.
    public class VRTK_UICanvas : MonoBehaviour
    {
        void OnEnable() { if (!GetComponent<Collider>()) gameObject.AddComponent<BoxCollider>(); }
    }

    public class VRTK_TouchpadControl : MonoBehaviour
    {
        public VRTK_ControllerEvents controller;
    }

    public struct HeadsetFadeEventArgs { public float timeTillComplete; }
    public delegate void HeadsetFadeEventHandler(object sender, HeadsetFadeEventArgs e);

    /// Fades the headset view to a colour and back; completion is reported after the duration (game time).
    public class VRTK_HeadsetFade : MonoBehaviour
    {
        public event HeadsetFadeEventHandler HeadsetFadeComplete, HeadsetUnfadeComplete;
        public Color fadeColor { get; private set; }
        bool faded, transitioning;

        public bool IsFaded() => faded;
        public bool IsTransitioning() => transitioning;

        public virtual void Fade(Color color, float duration) { fadeColor = color; Begin("FadeComplete", duration); }
        public virtual void Unfade(float duration) => Begin("UnfadeComplete", duration);

        void Begin(string complete, float duration)
        {
            CancelInvoke();
            transitioning = true;
            Invoke(complete, duration);
        }

        void FadeComplete() { faded = true; transitioning = false; HeadsetFadeComplete?.Invoke(this, new HeadsetFadeEventArgs()); }
        void UnfadeComplete() { faded = false; transitioning = false; HeadsetUnfadeComplete?.Invoke(this, new HeadsetFadeEventArgs()); }
    }

    public struct HeadsetCollisionEventArgs { public Collider collider; public Transform currentTransform; }
    public delegate void HeadsetCollisionEventHandler(object sender, HeadsetCollisionEventArgs e);

    /// Sits on the headset's trigger collider and reports what the head runs into.
    public class VRTK_HeadsetCollision : MonoBehaviour
    {
        public event HeadsetCollisionEventHandler HeadsetCollisionDetect;

        void OnTriggerEnter(Collider other) => HeadsetCollisionDetect?.Invoke(this, new HeadsetCollisionEventArgs { collider = other, currentTransform = transform });
    }

    /// Moves the play area so the headset stands over the destination, turned to the given rotation.
    public class VRTK_BasicTeleport : MonoBehaviour
    {
        public virtual void Teleport(Transform target, Vector3 destinationPosition, Quaternion? destinationRotation = null)
        {
            var playArea = VRTK_DeviceFinder.PlayAreaTransform();
            var headset = VRTK_DeviceFinder.HeadsetTransform();
            if (!playArea) return;
            if (destinationRotation.HasValue) playArea.rotation = destinationRotation.Value;
            if (headset) destinationPosition -= new Vector3(headset.position.x - playArea.position.x, 0f, headset.position.z - playArea.position.z);
            playArea.position = destinationPosition;
        }
    }

    /// A floating label: UpdateText shows the text on its child Text components.
    public class VRTK_ObjectTooltip : MonoBehaviour
    {
        public string displayText;
        public int fontSize = 14;
        public Vector2 containerSize = new Vector2(100f, 50f);
        public Transform drawLineFrom;
        public Color fontColor = Color.black;
        public bool alwaysFaceHeadset;

        protected virtual void Awake() => UpdateText(displayText);

        public virtual void UpdateText(string newText)
        {
            displayText = newText;
            foreach (var text in GetComponentsInChildren<Text>(true)) text.text = newText;
        }
    }
}

namespace VRTK.Highlighters
{
    public class VRTK_BaseHighlighter : MonoBehaviour { }
}
