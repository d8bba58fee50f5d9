using UnityEngine;
using VRTK;
using TMPro;

namespace TELVEZO
{
    /// <summary>
    /// Handles selection of individual slots in the UI panel using VRTK touchpad input.
    /// </summary>
    public class VRTK_UI_ItemSelection : MonoBehaviour
    {
        /// <summary>
        /// X position at the last accepted swipe step; a new step needs the current X to move more
        /// than swipeDistanceTreshold away from it.
        /// </summary>
        private float touchpadAxisLastX;
        private float touchpadAxisCurrentX;

        private IVRTK_UIItemSelectable selectable;
        private VRTK_InteractableObject interactableObject;
        private VRTK_ControllerEvents controllerEvents;

        private bool isGrabbed;

        /// <summary>
        /// Touchpad X runs from -1 to 1, so 0.15 lets one slow swipe across the pad step the
        /// selection up to about thirteen times.
        /// </summary>
        public float swipeDistanceTreshold = 0.15f;

        /// <summary>
        /// -1 means nothing has been highlighted yet; the trigger does nothing until a swipe has
        /// moved the selection at least once.
        /// </summary>
        private int indexSelected = -1;

        void Awake()
        {
            // The true argument also finds the selectable on inactive children, so a panel whose
            // item list starts hidden still gets wired.
            selectable = GetComponentInChildren<IVRTK_UIItemSelectable>(true);
            interactableObject = GetComponent<VRTK_InteractableObject>();
        }

        void OnEnable()
        {
            //subscribe to grab/ungrab events for the panel
            if(interactableObject)
            {
                // Detaching in OnDisable works because delegates built from the same instance
                // method compare equal, so the matching handler is removed.
                interactableObject.InteractableObjectGrabbed += new InteractableObjectEventHandler(ObjectGrabbed);
                interactableObject.InteractableObjectUngrabbed += new InteractableObjectEventHandler(ObjectUnGrabbed);
            }
        }

        void OnDisable()
        {
            //unsubscribes to grab/ungrab events for the panel
            if (interactableObject)
            {
                interactableObject.InteractableObjectGrabbed -= new InteractableObjectEventHandler(ObjectGrabbed);
                interactableObject.InteractableObjectUngrabbed -= new InteractableObjectEventHandler(ObjectUnGrabbed);
            }
        }

        /// <summary>
        /// Handles Grabbing of the panel. Initiates slot selection if a controller grabs the panel
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">event arguments sent through when the grab event is triggered.</param>
        private void ObjectGrabbed(object sender, InteractableObjectEventArgs e)
        {
            // The grabbing controller is assumed to carry VRTK_ControllerEvents; without it
            // StartSelection gets null and throws on subscribing.
            StartSelection(e.interactingObject.GetComponent<VRTK_ControllerEvents>());
        }

        /// <summary>
        /// Handles UnGrabbing of the panel. Terminates slot selection if a controller ungrabs the panel.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">event arguments sent through when the ungrab event is triggered.</param>
        private void ObjectUnGrabbed(object sender, InteractableObjectEventArgs e)
        {
            StopSelection(e.interactingObject.GetComponent<VRTK_ControllerEvents>());
        }

        /// <summary>
        /// Subscribe to event calls from a <see cref="VRTK_ControllerEvents"/> script.
        /// </summary>
        /// <param name="ce">a reference to the <see cref="VRTK_ControllerEvents"/> script which will send events.</param>
        public void StartSelection(VRTK_ControllerEvents ce)
        {
            // Only one controller is tracked; a second StartSelection before StopSelection
            // overwrites this reference and leaves the first controller still subscribed.
            controllerEvents = ce;
            controllerEvents.TouchpadAxisChanged += new ControllerInteractionEventHandler(DoTouchpadAxisChanged);
            controllerEvents.TouchpadTouchEnd += new ControllerInteractionEventHandler(DoTouchpadTouchEnd);
            controllerEvents.TriggerPressed += new ControllerInteractionEventHandler(DoTriggerPress);
        }

        /// <summary>
        /// Unsubscribe from event calls form the held <see cref="VRTK_ControllerEvents"/> script.
        /// </summary>
        /// <param name="ce">a reference to the <see cref="VRTK_ControllerEvents"/> script which should be unsubscribed.</param>
        public void StopSelection(VRTK_ControllerEvents ce)
        {
            // The ce argument is ignored; the stored controller is the one detached, so this needs
            // a prior StartSelection or it throws.
            controllerEvents.TouchpadAxisChanged -= new ControllerInteractionEventHandler(DoTouchpadAxisChanged);
            controllerEvents.TouchpadTouchEnd -= new ControllerInteractionEventHandler(DoTouchpadTouchEnd);
            controllerEvents.TriggerPressed -= new ControllerInteractionEventHandler(DoTriggerPress);

            // Resetting both X values keeps a stale swipe from firing a step the next time the
            // panel is grabbed.
            touchpadAxisLastX = 0f;
            touchpadAxisCurrentX = 0f;

            controllerEvents = null;

        }

        /// <summary>
        /// internal handler for changes in touchpad axis.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">event arguments sent through when the touchpad axis changes event is triggered.</param>
        private void DoTouchpadAxisChanged(object sender, ControllerInteractionEventArgs e)
        {
            touchpadAxisCurrentX = e.touchpadAxis.x;
        }

        /// <summary>
        /// internal handler for touchpad touch end event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">event arguments sent through when the touchpad touch end event is triggered.</param>
        private void DoTouchpadTouchEnd(object sender, ControllerInteractionEventArgs e)
        {
            // Lifting the finger recentres the reference point, so each new touch is measured from
            // the pad centre rather than from where the last one ended.
            touchpadAxisLastX = 0f;
            touchpadAxisCurrentX = 0f;
        }

        /// <summary>
        /// internal handler for button press event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">event arguments sent through when the trigger press event is triggered.</param>
        private void DoTriggerPress(object sender, ControllerInteractionEventArgs e)
        {
            if (indexSelected >= 0)
            {
                SelectSlotAtIndex(indexSelected);
            }
        }

        /// <summary>
        /// Selects the slot at the given index by calling a method in the <see cref="selectable"/> script.
        /// </summary>
        /// <param name="index">the index of the slot to select.</param>
        private void SelectSlotAtIndex(int index)
        {
            if (selectable != null)
            {
                // Uses the field rather than the index argument; they match only because
                // DoTriggerPress always passes indexSelected.
                selectable.Select(indexSelected);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (selectable != null)
            { 
                // isRotatingRight and isRotatingLeft update touchpadAxisLastX when they return
                // true, so at most one step happens per frame and their order matters.
                if (isRotatingRight)
                {
                    //rotate right
                    indexSelected++;
                    // Wraps past the last item to the first, e.g. with 4 items 3 goes to 0.
                    if (indexSelected == selectable.selectableItems.Count)
                    {
                        indexSelected = 0;
                    }
                    // Guards the empty list: with 0 items the index would be 1 or -1 here and
                    // indexing would throw.
                    if (indexSelected >= 0 && indexSelected < selectable.selectableItems.Count)
                    {
                        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(selectable.selectableItems[indexSelected].gameObject, null);
                    }
                }
                else if (isRotatingLeft)
                {
                    //rotate left
                    indexSelected--;
                    if (indexSelected < 0)
                    {
                        // Wraps below the first item to the last; from the initial -1 a left swipe
                        // first goes to -2 and then lands here.
                        indexSelected = selectable.selectableItems.Count - 1;
                    }
                    if (indexSelected >= 0 && indexSelected < selectable.selectableItems.Count)
                    {
                        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(selectable.selectableItems[indexSelected].gameObject, null);
                    }
                }
            }

        }

        private bool isRotatingRight
        {
            get
            {
                // Example with a threshold of 0.15: last at 0 and current at 0.2 gives a right
                // step, and last becomes 0.2.
                if(touchpadAxisCurrentX > touchpadAxisLastX + swipeDistanceTreshold)
                {
                    touchpadAxisLastX = touchpadAxisCurrentX;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private bool isRotatingLeft
        {
            get
            {
                if (touchpadAxisCurrentX < touchpadAxisLastX - swipeDistanceTreshold)
                {
                    touchpadAxisLastX = touchpadAxisCurrentX;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
