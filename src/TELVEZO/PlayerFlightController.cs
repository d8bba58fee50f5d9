/*
 * Turns player input into commands for the FlightSystem on the same object. Each frame Update
 * checks that control is active and a level is running. It then reads the VR joystick when a VR
 * setup is present, or mouse and keyboard otherwise; a touch and accelerometer path drives the
 * same calls. Level start restores the health captured in Awake, resets the aircraft and
 * re-enables physics a second later, while LevelEnded freezes it. Firing comes from the joystick
 * use event as well as from Update.
 */
using AirStrikeKit;
using SolvoVik;
using UnityEngine;

namespace TELVEZO
{
    //controls the flight controller input based on platform
    [RequireComponent(typeof(FlightSystem))]
    public class PlayerFlightController : MonoBehaviour
    {
        private FlightSystem _flight;
        public FlightSystem flight
        {
            get
            {
                if (!_flight)
                {
                    _flight = GetComponent<FlightSystem>();
                }
                return _flight;
            }
        }

        public bool Active = true;
        public bool SimpleControl;
        public bool Acceleration;

        public float AccelerationSensitivity = 5;
        public float xSensitivity = 1;
        public float ySensitivity = 2;
        public float xSensitivityJoystick = 1;
        public float ySensitivityJoystick = 1;

        /// <summary>
        /// Captured from the FlightSystem in Awake and restored on every level start.
        /// </summary>
        private int originalHealth = 100;
        private TouchScreenVal controllerTouch;
        private TouchScreenVal fireTouch;
        private TouchScreenVal switchTouch;
        private TouchScreenVal sliceTouch;

        public bool disableOnStart;
        private Rigidbody rigidBody;

        public bool debug;
        VRJoystick joystick;

        private void Awake()
        {
            rigidBody = GetComponent<Rigidbody>();
            // Regions are fixed from the screen size at Awake. For 1920 by 1080, steering is 960
            // by 980 from the origin and fire covers the other half at full height. Switch is the
            // 100-pixel strip above steering, and slice is a 50-pixel strip inside the steering
            // area.
            controllerTouch = new TouchScreenVal(new Rect(0, 0, Screen.width / 2, Screen.height - 100));
            fireTouch = new TouchScreenVal(new Rect(Screen.width / 2, 0, Screen.width / 2, Screen.height));
            switchTouch = new TouchScreenVal(new Rect(0, Screen.height - 100, Screen.width / 2, 100));
            sliceTouch = new TouchScreenVal(new Rect(0, 0, Screen.width / 2, 50));

            originalHealth = flight.HP;
            flight.WeaponControl = flight.GetComponent<SolvoVik.WeaponController>();

            joystick = GetComponentInChildren<VRJoystick>();
        }

        private void Start()
        {
            if (disableOnStart)
                LevelEnded();
        }

        void OnEnable()
        {
            joystick.OnUseStarted += FireWeapon;
            
            EventManager.RegisterEvent(GameEventType.OnLevelDidStart.ToString(), LevelStarted);
        }

        void OnDisable()
        {
            joystick.OnUseStarted -= FireWeapon;

            EventManager.UnregisterEvent(GameEventType.OnLevelDidStart.ToString(), LevelStarted);
        }

        //on level started event, reset and start
        public void LevelStarted()
        {
            flight.HP = originalHealth;
            flight.Reset();
            // Until this delayed call runs, the body keeps its earlier kinematic state, which
            // after LevelEnded is frozen.
            ScheduleManager.Schedule(1, () =>
            {
                this.rigidBody.isKinematic = false;
                flight.enabled = true;
            });
        }

        //on level ended event, disable flight
        public void LevelEnded()
        {
            // Stops all motion and control, then makes the body kinematic so physics no longer
            // moves it.
            this.rigidBody.angularVelocity = Vector3.zero;
            this.rigidBody.velocity = Vector3.zero;
            flight.enabled = false;
            this.rigidBody.isKinematic = true;
        }

        /// <summary>
        /// With debug set, a running VR setup still uses the desktop mouse and keyboard path.
        /// </summary>
        private void Update()
        {
            //if disabled, dont do anything
            if (!flight || !Active)
                return;

            //if level has not started, ignore the controller input
            if (SingletonInstance<GameManager>.Instance && !SingletonInstance<GameManager>.Instance.levelInProgress)
                return;

            //VR, use VR controller input, desktop use keyboard and mouse input
            if (SingletonInstance<VRManager>.Instance && SingletonInstance<VRManager>.Instance.currentSetupType != VRSetupType.NONE && !debug)
                VRController();
            else
                DesktopController();
        }

        private void VRController()
        {
            flight.SimpleControl = SimpleControl;
         
            // Joystick Z drives the first axis with its sign flipped and X the second, each scaled
            // by the joystick sensitivities. In simple mode Z also turns.
            flight.AxisControl(new Vector2(-joystick.ZPercentage * xSensitivityJoystick, joystick.XPercentage * ySensitivityJoystick));

            if(SimpleControl)
                flight.TurnControl(-joystick.ZPercentage * xSensitivityJoystick);
        }

        void FireWeapon()
        {
            // The joystick event can arrive outside Update's gating, so the level check is
            // repeated here.
            if (SingletonInstance<GameManager>.Instance && !SingletonInstance<GameManager>.Instance.levelInProgress)
                return;

            flight.WeaponControl.LaunchWeapon();
        }

        private void DesktopController()
        {
            flight.SimpleControl = SimpleControl;

            // Without a GameManager the mouse is locked every frame.
            if (!SingletonInstance<GameManager>.Instance)
                MouseLock.MouseLocked = true;

            flight.AxisControl(new Vector2(Input.GetAxis("Mouse X") * xSensitivity, Input.GetAxis("Mouse Y") * ySensitivity));

            // In simple mode turning is called twice per frame, first from mouse X and then from
            // the Horizontal axis.
            if (SimpleControl)
                flight.TurnControl(Input.GetAxis("Mouse X") * xSensitivity);

            flight.TurnControl(Input.GetAxis("Horizontal"));
            flight.SpeedUp(Input.GetAxis("Vertical"));

            // GetButton is true while held, so holding Fire1 calls LaunchWeapon every frame.
            if (Input.GetButton("Fire1"))
                FireWeapon();
        }

        private void MobileController()
        {
            flight.SimpleControl = SimpleControl;

            if (Acceleration)
            {
                Vector3 accelerometer = UnityEngine.Input.acceleration;
                // Example: acceleration (0.2, -0.3) with sensitivity 5 gives (0.2, 0 * 0.5) * 5 =
                // (1, 0), so a -0.3 tilt maps to zero on the second axis.
                Vector2 accelerationFinalVal = new Vector2(accelerometer.x, (accelerometer.y + 0.3f) * 0.5f) * AccelerationSensitivity;

                flight.FixedX = false;
                flight.FixedY = false;
                flight.FixedZ = true;

                flight.AxisControl(accelerationFinalVal);

                flight.TurnControl(accelerationFinalVal.x);

            }
            else
            {
                flight.FixedX = true;
                flight.FixedY = false;
                flight.FixedZ = true;

                Vector2 dragDir = controllerTouch.OnDragDirection(true);
                // Drag length is capped at 1 and its y is inverted. The same drag feeds axis
                // control at 70% and turning at 30% of the sensitivity.
                dragDir = Vector2.ClampMagnitude(dragDir, 1);
                flight.AxisControl(new Vector2(dragDir.x, -dragDir.y) * AccelerationSensitivity*0.7f);
                flight.TurnControl(dragDir.x * AccelerationSensitivity * 0.3f);

            }
            sliceTouch.OnDragDirection(true);
            flight.SpeedUp(sliceTouch.slideVal.x);

            if (fireTouch.OnTouchPress())
                flight.WeaponControl.LaunchWeapon();

            if (switchTouch.OnTouchPress())
            {

            }
        }

        /// <summary>
        /// Sensitivities are read every frame, so new values apply on the next Update.
        /// </summary>
        public void SetXSensitivity(float val)
        {
            this.xSensitivity = val;
        }

        public void SetYSensitivity(float val)
        {
            this.ySensitivity = val;
        }

        public void SetXSensitivityJoystick(float val)
        {
            this.xSensitivityJoystick = val;
        }

        public void SetYSensitivityJoystick(float val)
        {
            this.ySensitivityJoystick = val;
        }
    }
}
