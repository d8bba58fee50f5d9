/*
 * Switches a canvas onto VRTK world-space UI whenever the current VR setup is anything but NONE,
 * and turns the VRTK canvas component off for NONE. Awake disables the VRTK component first, and
 * the setup-change event drives later updates while this object is enabled. isInitialized turns
 * the call from the first OnEnable, which runs before Start, into a no-op, so Start makes the
 * first decision.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO {
    public class VRCanvas : MonoBehaviour {

        VRTK_UICanvas vrtkCanvas;
        Canvas canvas;

		private bool isInitialized;

        private void Awake()
        {
            vrtkCanvas = GetComponent<VRTK_UICanvas>();
            canvas = GetComponent<Canvas>();

            if (vrtkCanvas)
            {
                vrtkCanvas.enabled = false;
            }
        }

		private void Start()
		{
			isInitialized = true;
			SetupChanged();
		}

        private void OnEnable()
        {
            // The event is keyed by the enum value's string name.
            EventManager.RegisterEvent(GameEventType.OnVRSetupChanged.ToString(), SetupChanged);

            SetupChanged();
        }

        private void OnDisable()
        {
            EventManager.UnregisterEvent(GameEventType.OnVRSetupChanged.ToString(), SetupChanged);
        }

        private void SetupChanged()
        {
			if (!isInitialized)
			{
				return;
			}
				
            if (vrtkCanvas)
            {
                if (SingletonInstance<VRManager>.Instance.currentSetupType == VRSetupType.NONE)
                {
                    vrtkCanvas.enabled = false;
                }
                else
                {
                    // Going back to NONE only disables the VRTK component, and the render mode
                    // stays WorldSpace.
                    if (canvas.renderMode != RenderMode.WorldSpace)
                    {
                        canvas.renderMode = RenderMode.WorldSpace;
                    }

                    vrtkCanvas.enabled = true;
                }
            }
        }
    }
}
