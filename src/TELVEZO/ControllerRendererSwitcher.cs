using System.Collections.Generic;
using UnityEngine;
using VRTK;

namespace TELVEZO
{
	/// <summary>
	/// The custom VRTK Controller script.
	/// </summary>
	/// <remarks>
	/// Basic overview of how VRTK is setup by the template:
	///
	///	1. Everything VRTK is instantiated with SDK_Setup, including [VRTK_SDKManager].
	///	2. The manager then instantiates the controller & pointer prefabs defined inside it.
	///		- Both controllers respect `LeftController` & `RightController` tags (no need to manually assign them on inspector).
	///	3. Pointers are instantiated with the 2 custom values from VRTK_PolicyList, which VRTK uses for validation.
	///	4. This script will enable the VRTK pointers in two modes.
	///		A) Straight Rendering mode:
	///			- I + T toggles.
	///		B) Bezier Rendering mode:
	///			- T toggles activation button / press to hold.
	///	5. Straight rendering is considered the default (main menu, building editor).
	///
	/// Extra features:
	///
	///	1. Forced building editor straight pointers through the `OnToggleBuildingPlacement` event.
	///	2. Forced Teleport & Rotate movement for building placement (this includes editing placed buildings).
	///	3. Allow bezier pointers (activate on press and hold only) to interact with valid VRTK interactable objects.
	///</remarks>
	public class ControllerRendererSwitcher : SingletonInstance<ControllerRendererSwitcher>
	{
		#region Fields
		/// <summary>
		/// The layer mask for raycast detection.
		/// Canvas layer is usually used for this.
		/// </summary>
		public LayerMask layerMask;

		/// <summary>
		/// Flag to allow straight pointer rendering behaiviour if pointer collides with <c>VRTK_InteractableObject</c> objects.
		/// This doesn't mean pointer will be able to interact with objects, just that it will use straight type rather than bezier!
		/// </summary>
		public bool enableStraightOnInteractableObject;

		/// <summary>
		/// Flag for left straight pointer rendering.
		/// </summary>
		private bool enableStraightLeft;

		/// <summary>
		/// Flag for right straight pointer rendering.
		/// </summary>
		private bool enableStraightRight;

		/// <summary>
		/// A flag that forces left straight pointer rendering.
		/// Should only be used when needing to allow raycasting despite not hitting any <c>VRTK_UICanvas</c> object.
		/// It's the same as `enableStraightOnInteractableObject` but allows for more specific targetting.
		/// </summary>
		private bool forceEnableStraightLeft;

		/// <summary>
		/// A flag that forces right straight pointer rendering.
		/// Should only be used when needing to allow raycasting despite not hitting any <c>VRTK_UICanvas</c> object.
		/// It's the same as `enableStraightOnInteractableObject` but allows for more specific targetting.
		/// </summary>
		private bool forceEnableStraightRight;

		/// <summary>
		/// A private flag to track bezier pointer rendering setting.
		/// Need this to disable both left and right bezier pointers at the same time.
		/// </summary>
		private bool disableBezierRenderer;

		/// <summary>
		/// Flag for placement / editing of teleport and rotate mode.
		/// </summary>
		private bool enableTeleportStraight;

		/// <summary>
		/// A private flags to track the placement movement type.
		/// </summary>
		private bool revertMovementType;

		/// <summary>
		/// Main <c>GameScreen</c> for determining logic of cubemap ground visibility.
		/// </summary>
		private GameScreen gameScreen;
		#endregion

	    #region Variables

		// Fix for OnApplicationQuit in OnControllerDisabled
		private bool isQuitting;

		/// <summary>
		/// Debug variable.
		/// </summary>
		public bool debug;


	    /// <summary>
	    /// Name of the child looked up under the main canvas in FixedUpdate; renaming that child
	    /// leaves draggablePanel null and the panel toggling silently stops.
	    /// </summary>
	    protected const string CANVAS_DRAGGABLE_PANEL = "VRTK_UICANVAS_DRAGGABLE_PANEL";

	    #endregion

		#region Default inspector variables
		/// <summary>
		/// Reference for VRTK pointer policies (controlled by VRTK)
		/// </summary>
		public VRTK_PolicyList defaultPolicyList;

		/// <summary>
		/// Reference for validating UI canvas policies (controlled by VRTK)
		/// </summary>
		public VRTK_PolicyList uiPolicyList;
		#endregion

		#region Cached Components
		/// <summary>
		/// Cached main canvas for prevention and blocking.
		/// *by default it's the first MasterCanvas*
		/// </summary>
		private VRTK_UICanvas mainCanvas;

		/// <summary>
		/// Cached main canvas' collider for prevention and blocking.
		/// </summary>
		private Collider mainCanvasCollider;

		/// <summary>
		/// Cached other hit object's VRTK_UICanvas component.
		/// </summary>
		private VRTK_UICanvas hitCanvas;

		/// <summary>
		/// Cached <see cref="VRTK_ControllerEvents"/> component in the left hand controller.
		/// </summary>
		VRTK_ControllerEvents controllerLeft;

		/// <summary>
		/// Cached <see cref="VRTK_ControllerEvents"/> component in the left hand controller.
		/// </summary>
		VRTK_ControllerEvents controllerRight;

		/// <summary>
		/// Cached <see cref="VRTK_Pointer"/> component in the left hand controller.
		/// </summary>
		VRTK_Pointer pointerLeft;

		/// <summary>
		/// Cached <see cref="VRTK_Pointer"/> component in the right hand controller.
		/// </summary>
		VRTK_Pointer pointerRight;

		/// <summary>
		/// Cached <see cref="VRTK_UIPointer"/> component in the left hand controller.
		/// </summary>
		VRTK_UIPointer uiPointerLeft;

		/// <summary>
		/// Cached <see cref="VRTK_UIPointer"/> component in the right hand controller.
		/// </summary>
		VRTK_UIPointer uiPointerRight;

		/// <summary>
		/// Cached <see cref="VRTK_InteractGrab"/> component in the left hand controller.
		/// </summary>
		VRTK_InteractGrab grabLeft;

		/// <summary>
		/// Cached <see cref="VRTK_InteractGrab"/> component in the right hand controller.
		/// </summary>
		VRTK_InteractGrab grabRight;

		/// <summary>
		/// Cached left straight pointer <see cref="VRTK_BasePointerRenderer"/> component.
		/// </summary>
		private VRTK_BasePointerRenderer leftStraight;

		/// <summary>
		/// Cached right straight pointer <see cref="VRTK_BasePointerRenderer"/> component.
		/// </summary>
		private VRTK_BasePointerRenderer rightStraight;

		/// <summary>
		/// Cached left bezier pointer <see cref="VRTK_BasePointerRenderer"/> component.
		/// </summary>
		private VRTK_BasePointerRenderer leftBezier;

		/// <summary>
		/// Cached right bezier pointer <see cref="VRTK_BasePointerRenderer"/> component.
		/// </summary>
		private VRTK_BasePointerRenderer rightBezier;

		// For controller avatar and attach points
		/// <summary>
		/// Cached left controller ray cast attach point position.
		/// </summary>
	    public Transform controllerAttachPointLeft;

		/// <summary>
		/// Cached right controller ray cast attach point position.
		/// </summary>
		public Transform controllerAttachPointRight;

		// Fix for draggable panel collider
		/// <summary>
		/// Cached UI Canvas' draggable panel component.
		/// </summary>
		private Transform draggablePanel;

		// Fix for left and right model being available only one
		/// <summary>
		/// Check if the left controller model is available.
		/// </summary>
	    private bool leftModelAvailable;

		/// <summary>
		/// Check if the right controller model is available.
		/// </summary>
	    private bool rightModelAvailable;

		#region Controller Avatar Stuff
		/// <summary>
		/// The left hand avatar.
		/// </summary>
	    public GameObject leftHandAvatar;

		/// <summary>
		/// The right hand avatar.
		/// </summary>
		public GameObject rightHandAvatar;

		/// <summary>
		/// Cached <see cref="PresenceType"/> value for comparing before changing any settings.
		/// </summary>
	    private PresenceType currentPresenceType;

		/// <summary>
		/// Boolean value to determine whether to enable hands and disable controllers or otherwise.
		/// </summary>
	    protected bool enableHands;

		#endregion
		#endregion

		public float selectionDistance = 15f;
		/// <summary>
		/// Each ray keeps at most 3 hits per step. Any further colliders along the ray are ignored,
		/// so a canvas behind three closer hits will not switch that hand to straight.
		/// </summary>
		private RaycastHit[] hitsLeft = new RaycastHit[3];
		private RaycastHit[] hitsRight = new RaycastHit[3];

		/// <summary>
		/// The order of this list defines the int mapping used by SetPresenceType(int): 0 =
		/// Controller, 1 = Hands, 2 = Avatar, 3 = AvatarAndHands. Reordering it changes what a
		/// stored index selects.
		/// </summary>
		public List<PresenceType> availablePresenceTypes = new List<PresenceType>
		{
			PresenceType.Controller,
			PresenceType.Hands,
			PresenceType.Avatar,
			PresenceType.AvatarAndHands,
		};

		// ======= Cache values ======= //
		/// <summary>
		/// Initialize cached components and register events on Awake.
		/// </summary>
		private void Awake()
		{
			// Cache canvas
			mainCanvas = MasterCanvas.Instance.GetComponent<VRTK_UICanvas>();
			// gameScreen.isVisible decides every step whether the main canvas is raycastable, so
			// this screen must exist on the master canvas before FixedUpdate runs.
			gameScreen = MasterCanvas.Instance.GetScreen<GameScreen>();

			// Cache controllers
			controllerLeft = VRManager.Instance.controllerLeft.GetComponent<VRTK_ControllerEvents>();
			controllerRight = VRManager.Instance.controllerRight.GetComponent<VRTK_ControllerEvents>();

			// Cache pointers
			pointerLeft = VRManager.Instance.controllerLeft.GetComponent<VRTK_Pointer>();
			pointerRight = VRManager.Instance.controllerRight.GetComponent<VRTK_Pointer>();

			// Cache UI pointers
			uiPointerLeft = VRManager.Instance.controllerLeft.GetComponent<VRTK_UIPointer>();
			uiPointerRight = VRManager.Instance.controllerRight.GetComponent<VRTK_UIPointer>();

			// Cache grabs
			grabLeft = VRManager.Instance.controllerLeft.GetComponent<VRTK_InteractGrab>();
			grabRight = VRManager.Instance.controllerRight.GetComponent<VRTK_InteractGrab>();
			
			// Cache renderers
			// This is a bit scuffed, but I haven't yet found a better way to do this.
			leftStraight = transform.Find("LeftStraight").GetComponent<VRTK_BasePointerRenderer>();
			// transform.Find returns null if a child is renamed or missing, and GetComponent would
			// then throw here. All four renderer children must exist under this object with these
			// exact names.
			rightStraight = transform.Find("RightStraight").GetComponent<VRTK_BasePointerRenderer>();
			leftBezier = transform.Find("LeftBezier").GetComponent<VRTK_BasePointerRenderer>();
			rightBezier = transform.Find("RightBezier").GetComponent<VRTK_BasePointerRenderer>();

			// Set defaults
			leftStraight.gameObject.SetActive(true);
			rightStraight.gameObject.SetActive(true);
			// Straight is the default, so both hands start straight with the bezier objects
			// inactive until the first FixedUpdate decides otherwise.
			leftBezier.gameObject.SetActive(false);
			rightBezier.gameObject.SetActive(false);

			// Get initial Avatar setting preferences
			currentPresenceType = (PresenceType) SettingsManager.Instance.GetSetting("presenceSetting").intValue;

			if(leftHandAvatar) leftHandAvatar.SetActive(false);
			if(rightHandAvatar) rightHandAvatar.SetActive(false);

			// Event when SDK is setup correctly
			EventManager.RegisterEvent(GameEventType.OnVRSetupChanged.ToString(), SetupChanged);

			// Event when availability of left and right controller model and avatar setting change happens
			controllerLeft.ControllerEnabled += OnControllerEnabled;
			// Every enable, model-available and setup change reapplies the presence type. The
			// controller models can appear after Awake, so a single call here would be too early.
			controllerRight.ControllerEnabled += OnControllerEnabled;

		    controllerLeft.ControllerModelAvailable += OnControllerModelAvailable;
		    controllerRight.ControllerModelAvailable += OnControllerModelAvailable;

			// Event if one of our controllers has been disabled
			controllerRight.ControllerDisabled += OnControllerDisabled;
			controllerLeft.ControllerDisabled += OnControllerDisabled;

			// Toggle our ground based on building placement value
			EventManager.RegisterEvent<bool>(HelperEventTypes.OnToggleBuildingPlacement, ToggleBuildingPlacement);
		}

		private void OnDestroy()
		{
			EventManager.UnregisterEvent(GameEventType.OnVRSetupChanged.ToString(), SetupChanged);
			controllerLeft.ControllerEnabled -= OnControllerEnabled;
			controllerRight.ControllerEnabled -= OnControllerEnabled;
			controllerLeft.ControllerModelAvailable -= OnControllerModelAvailable;
			controllerRight.ControllerModelAvailable -= OnControllerModelAvailable;
			controllerRight.ControllerDisabled -= OnControllerDisabled;
			controllerLeft.ControllerDisabled -= OnControllerDisabled;
			EventManager.UnregisterEvent<bool>(HelperEventTypes.OnToggleBuildingPlacement, ToggleBuildingPlacement);
		}

		// ======= Main logic loop ======= //
		/// <summary>
		/// Runs main logic every frame on a fixed update cycle.
		/// </summary>
		private void FixedUpdate()
		{
			// In a non-VR setup there are no pointers to drive, so the whole step is skipped.
			if (!VRManager.Instance || VRManager.Instance.currentSetupType == VRSetupType.NONE) return;

			// Get main canvas collider
			if (!mainCanvasCollider)
			{
				// Looked up lazily because the collider may not exist yet in Awake. Retried every
				// step until it is found.
				mainCanvasCollider = mainCanvas.GetComponent<Collider>();
			}

			// Get draggable panel
			if (!draggablePanel)
			{
				draggablePanel = mainCanvas.transform.Find(CANVAS_DRAGGABLE_PANEL);
			}

			// Toggle draggable panel
			if (gameScreen.isVisible)
			{
				// Toggle collider on main canvas off.
				if (mainCanvasCollider && mainCanvasCollider.enabled)
				{
					// Checked before writing so the collider and panel are only touched on an
					// actual change, not every step. The main canvas is made unhittable while the
					// game screen shows.
					mainCanvasCollider.enabled = false;
				}

				// Disable draggable panel too (holder of world space UI)
				if (draggablePanel && draggablePanel.gameObject.activeInHierarchy)
				{
					draggablePanel.gameObject.SetActive(false);
				}
			}
			else
			{
				// Toggle collider on main canvas back on.
				if (mainCanvasCollider && !mainCanvasCollider.enabled)
				{
					mainCanvasCollider.enabled = true;
				}

				// Enable draggable panel too that holds world space UI
				if (draggablePanel && !draggablePanel.gameObject.activeInHierarchy)
				{
					draggablePanel.gameObject.SetActive(true);
				}
			}

			// Cache variables
			enableStraightLeft = false;
			enableStraightRight = false;

            // Cache Left Hand ray
		    Ray rayLeft = new Ray(pointerLeft.transform.position, pointerLeft.transform.forward);

            // When the controller model supplies an attach point, its pose replaces the pointer
            // transform as the ray origin.
            if (controllerAttachPointLeft)
		    {
		        rayLeft = new Ray(controllerAttachPointLeft.transform.position, controllerAttachPointLeft.transform.forward);
		    }

			// Only this step's hits count: past the returned count the buffer keeps older hits.
			int countLeft = Physics.RaycastNonAlloc(rayLeft, hitsLeft, selectionDistance, layerMask);
			if (countLeft > 0)
			{
				for (var i = 0; i < countLeft; i++)
				{
					if (hitsLeft[i].collider == null) continue;
					
					hitCanvas = hitsLeft[i].collider.GetComponent<VRTK_UICanvas>();

					// Any hit canvas switches this hand to straight, except the main canvas while
					// the game screen is visible, whose collider is then off anyway.
					if (hitCanvas)
					{
						// Disable raycast if hits the main canvas during gamescreen being visible
						if (hitCanvas == mainCanvas && gameScreen.isVisible) continue;

						enableStraightLeft = true;
					}
					else
					{
						// A grabbed interactable never turns the pointer straight, so an object
						// held in the other hand does not flip this pointer.
						if (hitsLeft[i].collider.GetComponentInParent<VRTK_InteractableObject>() &&
						    enableStraightOnInteractableObject &&
						    !hitsLeft[i].collider.GetComponentInParent<VRTK_InteractableObject>().IsGrabbed())
						{
							// Collide with interactable objects and allow force mode setting
							enableStraightLeft = true;
						}
					}
				}
			}

            // Cache Right Hand ray
		    Ray rayRight = new Ray(pointerRight.transform.position, pointerRight.transform.forward);

            if (controllerAttachPointRight)
		    {
		        rayRight = new Ray(controllerAttachPointRight.transform.position, controllerAttachPointRight.transform.forward);
		    }

			// Look for elements in front of the right hand.
			int countRight = Physics.RaycastNonAlloc(rayRight, hitsRight, selectionDistance, layerMask);
			if (countRight > 0)
			{
				for (var i = 0; i < countRight; i++)
				{
					if (hitsRight[i].collider == null) continue;

					hitCanvas = hitsRight[i].collider.GetComponent<VRTK_UICanvas>();

					if (hitCanvas)
					{
						// Disable raycast if hits the main canvas during gamescreen being visible
						if (hitCanvas == mainCanvas && gameScreen.isVisible) continue;

						enableStraightRight = true;
					}
					else
					{
						if (hitsRight[i].collider.GetComponentInParent<VRTK_InteractableObject>() &&
						    enableStraightOnInteractableObject &&
						    !hitsRight[i].collider.GetComponentInParent<VRTK_InteractableObject>().IsGrabbed())
						{
							// Collide with interactable objects and allow force mode setting
							enableStraightRight = true;
						}
					}
				}
			}

			// Applied after the raycasts so building placement keeps both pointers straight even
			// when nothing is hit.
			if (forceEnableStraightLeft)
			{
				enableStraightLeft = true;
			}

			if (forceEnableStraightRight)
			{
				enableStraightRight = true;
			}
			
			Toggle();
		}

		// Fix for OnApplicationQuit in OnControllerDisabled
		void OnApplicationQuit()
		{
			isQuitting = true;
		}

		// ======= Functions ======= //
		// Toggle building placement ground
		private void ToggleBuildingPlacement(bool enable)
		{
			// Building placement forces straight pointers on both hands and suppresses the
			// straight renderer's auto-show in TogglePointer.
			enableTeleportStraight = enable;

			// Force left or right to straight mode
			forceEnableStraightLeft = enable;
			forceEnableStraightRight = enable;

			// Toggle placement movement
			if (enable)
			{
				// Toggle placement movement type
				if (VRManager.Instance.currentMovementType != VRMovementType.TeleportAndRotate)
				{
					VRManager.Instance.SetMovementType(VRMovementType.TeleportAndRotate);
					// Remembered so that ending placement restores the previous movement type only
					// when this method changed it. A user already on TeleportAndRotate is left
					// alone.
					revertMovementType = true;
				}
			}
			else
			{
				// Revert placement movement type
				if (revertMovementType)
				{
					revertMovementType = false;
					VRManager.Instance.SetMovementType(VRManager.Instance.lastMovementType);
				}
			}
		}

		/// <summary>
		/// Toggle the straight pointer on collide with <see cref="VRTK_InteractableObject"/> and interact setting.
		/// </summary>
		/// <param name="enable">Should allow interaction or not.</param>
		public void TogglePointerObjectInteraction(bool enable)
		{
			// This flag controls only the rendering switch; interactWithObjects controls whether
			// the pointer can actually act on objects. Both are set together.
			enableStraightOnInteractableObject = enable;

			if (pointerLeft)
			{
				pointerLeft.interactWithObjects = enable;
			}

			if (pointerRight)
			{
				pointerRight.interactWithObjects = enable;
			}
		}

		/// <summary>
		/// Toggle the bezier pointer (curved) rendering.
		/// </summary>
		/// <param name="enable">Flag if bezier should be rendered or not.</param>
		public void ToggleBezierPointer(bool enable)
		{
			// Stored for TogglePointer so it can keep the bezier object inactive and turn its
			// renderer off after each step.
			disableBezierRenderer = !enable;

			// Update bezier renderer
			if (enable)
			{
				leftBezier.tracerVisibility = VRTK_BasePointerRenderer.VisibilityStates.OnWhenActive;
				leftBezier.cursorVisibility = VRTK_BasePointerRenderer.VisibilityStates.OnWhenActive;
				rightBezier.tracerVisibility = VRTK_BasePointerRenderer.VisibilityStates.OnWhenActive;
				rightBezier.cursorVisibility = VRTK_BasePointerRenderer.VisibilityStates.OnWhenActive;
			}
			else
			{
				leftBezier.tracerVisibility = VRTK_BasePointerRenderer.VisibilityStates.AlwaysOff;
				leftBezier.cursorVisibility = VRTK_BasePointerRenderer.VisibilityStates.AlwaysOff;
				rightBezier.tracerVisibility = VRTK_BasePointerRenderer.VisibilityStates.AlwaysOff;
				rightBezier.cursorVisibility = VRTK_BasePointerRenderer.VisibilityStates.AlwaysOff;
			}
		}

		/// <summary>
		/// Handle when to toggle the pointer based on hits.
		/// </summary>
		private void Toggle()
		{
			TogglePointer(enableStraightLeft, disableBezierRenderer, grabLeft, pointerLeft, uiPointerLeft, leftStraight, leftBezier);
			TogglePointer(enableStraightRight, disableBezierRenderer, grabRight, pointerRight, uiPointerRight, rightStraight, rightBezier);
		}

		private void TogglePointer(bool showStraight, bool disableBezier, VRTK_InteractGrab grab, VRTK_Pointer pointer, VRTK_UIPointer uiPointer, VRTK_BasePointerRenderer straightRenderer, VRTK_BasePointerRenderer bezierRenderer)
		{
			// Safety check before returning a Component...
			if(!pointer.gameObject.activeInHierarchy) return;

			// True when the pointer currently uses the straight renderer. Switching to bezier
			// first deactivates the pointer so the old straight activation state does not linger.
			bool toggleActivationButton = pointer.pointerRenderer && pointer.pointerRenderer.gameObject == straightRenderer.gameObject;

			if (!showStraight && toggleActivationButton)
			{
				pointer.Toggle(false);
				// <- This line below would eliminate the need for toggling activation button first
				// but the problem was that it's more processing heavy.
				pointer.pointerRenderer.Toggle(false, false);
			}

			// Update renderer based on hit status
			straightRenderer.gameObject.SetActive(showStraight);
			// The bezier object is active only when straight is off and bezier rendering is
			// allowed; when neither applies, both objects end up inactive.
			bezierRenderer.gameObject.SetActive(!showStraight && !disableBezier);

			if (showStraight)
			{
				// Update policies
				pointer.targetListPolicy = uiPolicyList;

				// Apply straight renderer
				pointer.pointerRenderer = straightRenderer;

				// We need this so that straight pointer can turn on simple by itself
				// It wasn't required before because bezier disables itself after releasing activation button
				pointer.activationButton = VRTK_ControllerEvents.ButtonAlias.Undefined;
				// With no activation button and no hold requirement, the straight pointer stays on
				// without input. The bezier branch below needs press and hold of the touchpad
				// instead.
				pointer.holdButtonToActivate = false;
			}
			else
			{
				// Update policies
				pointer.targetListPolicy = defaultPolicyList;

				// Apply bezier renderer
				pointer.pointerRenderer = bezierRenderer;

				// Don't mind this one as it will be updated bellow after toggle
				pointer.activationButton = VRTK_ControllerEvents.ButtonAlias.TouchpadPress;
				
				// Option to reactivate on press and hold only without clicking!!! Magic...
				pointer.holdButtonToActivate = true;

				if (toggleActivationButton)
				{
					// If same renderer, deactivate pointer first
					pointer.Toggle(false);
					// <- This line below would eliminate the need for toggling activation button first
					// but the problem was that it's more processing heavy.
					pointer.pointerRenderer.Toggle(false, false);
				}
			}
			
			// No straight pointer is shown while this hand holds something, so a grab is not
			// interrupted by UI pointing.
			if (showStraight && !grab.GetGrabbedObject())
			{
				// Need to toggle just so, otherwise it wouldn't update its self in stupid VRTK pointer comparions...
				pointer.Toggle(true);

				// Teleporting happens only in Teleport Movement script, hence why this can't interfere.
				if (!enableTeleportStraight)
				{
					// Skipped during building placement so teleport handling stays in the movement
					// script and is not triggered from here.
					straightRenderer.Toggle(true, true);
				}
			}

			// We do this last because the bezier renderer will deactivate itself after actiation button complete
			// So we can do this without having to do handle Update loop checks
			if (!showStraight && disableBezier)
			{
				// Done last so the settings from the bezier branch above are overridden. Clearing
				// the button means the disabled bezier can never be activated.
				pointer.activationButton = VRTK_ControllerEvents.ButtonAlias.Undefined;
				pointer.Toggle(false);
				pointer.pointerRenderer.Toggle(false, false);
			}
		}

		// Fix for left and right model being available only one
		private void OnControllerModelAvailable(object o, ControllerInteractionEventArgs e)
		{
		    // The hand is identified by the controller object's name, so a name containing neither
		    // "left" nor "right" leaves both attach points unchanged.
		    if ((o as VRTK_ControllerEvents).name.ToLower().Contains("left"))
		    {
		        // Check left is available
		        leftModelAvailable = true;
		        controllerAttachPointLeft = e.controllerReference.model.transform.Find(
		            VRTK_SDK_Bridge.GetControllerElementPath(SDK_BaseController.ControllerElements.AttachPoint,
		                SDK_BaseController.ControllerHand.Left));
		    }

		    if ((o as VRTK_ControllerEvents).name.ToLower().Contains("right"))
		    {
		        // Check right is available
		        rightModelAvailable = true;
		        controllerAttachPointRight = e.controllerReference.model.transform.Find(
		            VRTK_SDK_Bridge.GetControllerElementPath(SDK_BaseController.ControllerElements.AttachPoint,
		                SDK_BaseController.ControllerHand.Right));
		    }

			// The presence type is reapplied after 0.1 s so the SDK has finished building the
			// model hierarchy that ToggleVisibility searches.
			ScheduleManager.Schedule(0.1f, () =>
			{
				SetPresenceType(currentPresenceType);
			});
		}

		private void OnControllerEnabled(object o, ControllerInteractionEventArgs e)
		{
			ScheduleManager.Schedule(0.1f, () =>
			{
				SetPresenceType(currentPresenceType);
			});
		}

		private void OnControllerDisabled(object o, ControllerInteractionEventArgs e)
		{
			// Fix for OnApplicationQuit
			if (isQuitting)
				return;

			// Disable them so they're not present on the scene anymore!
			if (e.controllerReference.hand == SDK_BaseController.ControllerHand.Left)
			{
				leftStraight.gameObject.SetActive(false);
				leftBezier.gameObject.SetActive(false);
			}
			else
			{
				rightStraight.gameObject.SetActive(false);
				rightBezier.gameObject.SetActive(false);
			}
		}

		private void SetupChanged()
		{
			ScheduleManager.Schedule(0.1f, () =>
			{
				SetPresenceType(currentPresenceType);
			});
		}

		// ======= Setting Functions ======= //

		/// <summary>
		/// Set presence type based a given int value of the <see cref="PresenceType"/>.
		/// </summary>
		/// <param name="type">Index int value of <see cref="PresenceType"/></param>
		public void SetPresenceType(int type)
		{
			// The index must be within 0..Count-1 of availablePresenceTypes, or the list indexer
			// throws.
			SetPresenceType(availablePresenceTypes[type]);
		}

		/// <summary>
		/// Set the current presence type.
		/// </summary>
		/// <remarks>Used by the <c>SettingsManager</c> script.</remarks>
		/// <param name="type">Presence Type</param>
		public void SetPresenceType(PresenceType type)
		{
			// Apply to memory
			currentPresenceType = type;

			// Determine if hands are enabled
			if (type == PresenceType.Hands || type == PresenceType.AvatarAndHands)
			{
				// Enable hands and disable controllers
				enableHands = true;
			}
			else
			{
				// Enable controllers and disable hands
				enableHands = false;
			}

			// Determine if avatars are used
			if (type == PresenceType.Avatar || type == PresenceType.AvatarAndHands)
			{
				// Enable the user's avatar
				EventManager.ExecuteEvent(HelperEventTypes.ShowAvatar, true);

				// Cache joints
				AvatarJointTransform[] avatarJoints = AvatarManager.Instance.currentAvatar.GetComponentsInChildren<AvatarJointTransform>();
				// The current avatar must contain both HEAD and HAND_RIGHT joints, or the scaling
				// below dereferences null.
				Transform head = null;
				Transform handRight = null;

				// Filter required joints
				for (int i = 0; i < avatarJoints.Length; i++)
				{
					switch (avatarJoints[i].joint)
					{
						case AvatarJointTransform.AvatarJoint.HEAD:
							head = avatarJoints[i].transform;
							continue;

						case AvatarJointTransform.AvatarJoint.HAND_RIGHT:
							handRight = avatarJoints[i].transform;
							continue;
					}
				}

				// Hide head if Avatar + Hands are together
				if (type == PresenceType.AvatarAndHands)
				{
					// A zero scale hides the avatar head and right hand while keeping the objects
					// active, so the avatar's own joints still exist.
					head.localScale = Vector3.zero;
					handRight.localScale = Vector3.zero;
				}
				else
				{
					// Show head AvatarOnly
					head.localScale = Vector3.one;
					handRight.localScale = Vector3.one;
				}
			}
			else
			{
				// Disable the user's avatar
				EventManager.ExecuteEvent(HelperEventTypes.ShowAvatar, false);
			}

			// Call Update Control method
			if (leftHandAvatar && rightHandAvatar && leftModelAvailable && rightModelAvailable)
			{
				ToggleVisibility();
			}
		}

        /// <summary>
        /// Toggle hands visibility everywhere related (SDK, custom hand avatar and script aliases).
        /// </summary>
        protected virtual void ToggleVisibility()
        {
            ToggleAvatarVisibility();
            ToggleSDKVisibility();
            ToggleScriptAlias();
        }

        /// <summary>
        /// Toggle the custom Hand Avatar visibility.
        /// </summary>
        protected virtual void ToggleAvatarVisibility()
        {
            // Hide or unhide our own custom left hand avatars
            if (leftHandAvatar != null) leftHandAvatar.SetActive(enableHands);
            if (rightHandAvatar != null) rightHandAvatar.SetActive(enableHands);
        }

        /// <summary>
        /// Toggle SDK specific controller visibility.
        /// </summary>
        protected virtual void ToggleSDKVisibility()
        {
            var sdkSetup = VRTK_SDKManager.GetLoadedSDKSetup();

            if (sdkSetup == null) return;

            var controllerLeft = VRTK_ControllerReference.GetControllerReference(VRTK_DeviceFinder.GetControllerLeftHand(true));
            var controllerRight = VRTK_ControllerReference.GetControllerReference(VRTK_DeviceFinder.GetControllerRightHand(true));

            // Matched on the exact SDK setup name. Any other setup leaves the controller renderers
            // untouched.
            switch (sdkSetup.name)
            {
                case "SteamVR":
                    ToggleControllerRenderer(controllerLeft.actual, "Model");
                    ToggleControllerRenderer(controllerRight.actual, "Model");

                    break;

                case "Oculus":
                    ToggleControllerRenderer(controllerLeft.model);
                    ToggleControllerRenderer(controllerRight.model);

                    break;

                case "WindowsMR":
                    ToggleControllerRenderer(controllerLeft.model, "glTFController");
                    ToggleControllerRenderer(controllerRight.model, "glTFController");

                    break;
            }
        }

        /// <summary>
        /// Toggle the controller renderer, since in some SDKs this component is a child of other object.
        /// </summary>
        /// <param name="controller">Main GameObject controller that holds the renderers.</param>
        /// <param name="findPath">Specific sub-path path for controllers that have renderers as a child gameObject</param>
        protected virtual void ToggleControllerRenderer(GameObject controller, string findPath = "")
        {
            if (controller != null)
            {
                // An empty path toggles the whole controller object; otherwise only the named
                // child is toggled, and a missing child is skipped.
                if (findPath == string.Empty)
                {
                    controller.SetActive(!enableHands);
                }
                else
                {
                    Transform model = controller.transform.Find(findPath);
                    if (model != null) model.gameObject.SetActive(!enableHands);
                }
            }
        }

        /// <summary>
        /// Toggle the script alias visibility.
        /// </summary>
        protected virtual void ToggleScriptAlias()
        {
            // Get left and right controllers
            GameObject leftController = VRTK_DeviceFinder.GetControllerLeftHand();
            GameObject rightController = VRTK_DeviceFinder.GetControllerRightHand();

            // Check if SDK controllers are present.
            CycleScriptAlias(leftController, leftHandAvatar);
            CycleScriptAlias(rightController, rightHandAvatar);
        }

        /// <summary>
        /// Reinitialize script aliases.
        /// </summary>
        /// <remarks>
        /// Ability to dynamically change VRTK_InteractTouch custom collider and attach points.
        /// </remarks>
        /// <param name="controller">Main VRTK SDK's controller GameObject.</param>
        /// <param name="avatar">Avatar's hand that can be something else than SDK controller.</param>
        protected virtual void CycleScriptAlias(GameObject controller, GameObject avatar)
        {
            if (controller != null)
            {
                // Get script aliases that prevents us from interacting by default with world.
                var interactTouch = controller.GetComponentInChildren<VRTK_InteractTouch>();
                var interactGrab = controller.GetComponentInChildren<VRTK_InteractGrab>();

                // Temporarily disable the components in the controller
                interactTouch.enabled = false;
                interactGrab.enabled = false;

                // Reset script alias values.
                interactTouch.customColliderContainer = null;
                interactGrab.ForceControllerAttachPoint(null);
                

                // Change if avatar
                if (avatar != null && enableHands)
                {
                    // The hand avatar must have "HandColliders" and a "GrabAttachPoint" child with
                    // a Rigidbody, or these lookups throw.
                    interactTouch.customColliderContainer = avatar.transform.Find("HandColliders").gameObject;
                    interactGrab.ForceControllerAttachPoint(avatar.transform.Find("GrabAttachPoint").GetComponent<Rigidbody>());
                }
                
                // Enable the components back
                interactTouch.enabled = true;
                interactGrab.enabled = true;
            }
        }
	}
}
