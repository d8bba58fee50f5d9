/*
 * Tests the VR rig and the scripts around it by building each scene piece in code. The pieces are
 * a VRTK SDK manager with one setup and two controller aliases, a VRManager pointing at those
 * aliases, and an AvatarManager holding avatars and setup components. Objects are assembled
 * inactive and switched on once wired, so their start-up code sees the finished wiring. VR reuses
 * any SDK manager already present, so the controllers a test reads from VRManager are the ones the
 * rig created. Each test then moves transforms, raises EventManager events or sets GameSetting
 * values, runs the hosted loop, and checks positions, active flags and component fields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRTK;
using TELVEZO.Host;
using VRTK.Examples;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// The VR rig, the avatar and its controllers, and the small behaviours placed around a scene.
    /// </summary>
    public class VRTests : GameTest
    {
        /// <summary>
        /// Builds a mono clip at 1,000 samples per second, so a sample count of seconds × 1000
        /// gives the requested length: 1 second becomes 1,000 samples.
        /// </summary>
        static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

        /// <summary>
        /// Passing false for worldPositionStays keeps the child's local transform as created, so it
        /// sits at the parent's origin.
        /// </summary>
        static GameObject Child(GameObject parent, string name)
        {
            var g = new GameObject(name);
            g.transform.SetParent(parent.transform, false);
            return g;
        }

        /// <summary>
        /// The VRTK rig a scene holds: an SDK manager loading its "SteamVR" setup (play area, headset, tracked
        /// controllers with their models) and the controllers' script aliases with pointer, UI pointer, touch and grab.
        /// </summary>
        static VRTK_SDKManager Rig(GameObject parent = null)
        {
            // The root is built inactive so the manager's start-up runs only after the setups and
            // controller aliases are assigned, when the last step activates it.
            var root = new GameObject("[VRTK_SDKManager]");
            root.SetActive(false);
            // Unity's bool conversion skips parenting when the parent is null or destroyed.
            if (parent) root.transform.SetParent(parent.transform, false);
            var manager = root.AddComponent<VRTK_SDKManager>();
            var setup = Child(root, "SteamVR").AddComponent<VRTK_SDKSetup>();
            // The setup object itself stays inactive; only the root is switched on at the end.
            setup.gameObject.SetActive(false);
            setup.actualBoundaries = Child(setup.gameObject, "[CameraRig]");
            setup.actualHeadset = Child(setup.actualBoundaries, "Camera (eye)");
            setup.actualLeftController = Child(setup.actualBoundaries, "Controller (left)");
            setup.actualRightController = Child(setup.actualBoundaries, "Controller (right)");
            setup.modelAliasLeftController = Child(setup.actualLeftController, "Model");
            setup.modelAliasRightController = Child(setup.actualRightController, "Model");
            Child(setup.modelAliasLeftController, "AttachPoint");
            Child(setup.modelAliasRightController, "AttachPoint");
            manager.setups = new[] { setup };
            manager.scriptAliasLeftController = Controller(root, "LeftController");
            manager.scriptAliasRightController = Controller(root, "RightController");
            root.SetActive(true);
            return manager;
        }

        /// <summary>
        /// The VRManager as the scene holds it: the rig's controllers and the headset collision; wire adds its VR setups.
        /// </summary>
        static VRManager VR(VRSetupType type, System.Action<GameObject> wire = null)
        {
            // Reusing an existing SDK manager keeps one rig per scene, so controllerLeft and
            // controllerRight are the aliases that rig created.
            var rig = VRTK_SDKManager.instance ? VRTK_SDKManager.instance : Rig();
            var go = new GameObject("VRManager");
            // Kept inactive until wire has added its children, so VRManager starts with its
            // VRSetup children and the headset collision already in place.
            go.SetActive(false);
            var vr = go.AddComponent<VRManager>();
            vr.currentSetupType = type;
            vr.controllerLeft = rig.scriptAliasLeftController;
            vr.controllerRight = rig.scriptAliasRightController;
            var headset = Child(go, "HeadsetCollision");
            // A trigger sphere carries VRTK_HeadsetCollision; the seated-avatar test touches this
            // collider with a wall.
            headset.AddComponent<SphereCollider>().isTrigger = true;
            headset.AddComponent<VRTK_HeadsetCollision>();
            wire?.Invoke(go);
            go.SetActive(true);
            return vr;
        }

        /// <summary>
        /// With rightHand false no HandR joint is made, and the avatar test then expects the right
        /// controller's grab attach point as the right-hand target.
        /// </summary>
        static GameObject Avatar(string name, bool rightHand = true)
        {
            var avatar = new GameObject(name);
            avatar.AddComponent<PlayerAvatarVRTK>();
            Child(avatar, "Head").AddComponent<AvatarJointTransform>().joint = AvatarJointTransform.AvatarJoint.HEAD;
            Child(avatar, "HandL").AddComponent<AvatarJointTransform>().joint = AvatarJointTransform.AvatarJoint.HAND_LEFT;
            if (rightHand) Child(avatar, "HandR").AddComponent<AvatarJointTransform>().joint = AvatarJointTransform.AvatarJoint.HAND_RIGHT;
            return avatar;
        }

        /// <summary>
        /// The AvatarManager with its avatar setups (the first starts), the scene avatars and the game's start location at (3, 0, 4).
        /// </summary>
        static AvatarManager Avatars(GameObject[] avatars, params System.Type[] setups)
        {
            var go = new GameObject("AvatarManager");
            go.SetActive(false);
            var manager = go.AddComponent<AvatarManager>();
            foreach (var setup in setups) Child(go, setup.Name).AddComponent(setup);
            manager.gameInitLocation = Child(go, "GameInitLocation").transform;
            // The other tests compare avatar, floor and play area positions against this start
            // position, (3, 0, 4).
            manager.gameInitLocation.position = new Vector3(3, 0, 4);
            manager.sceneAvatars.AddRange(avatars);
            go.SetActive(true);
            return manager;
        }

        /// <summary>
        /// The tests later fetch these components from vr.controllerLeft and vr.controllerRight.
        /// </summary>
        static GameObject Controller(GameObject root, string name)
        {
            var c = Child(root, name);
            c.AddComponent<VRTK_ControllerEvents>();
            c.AddComponent<VRTK_InteractTouch>();
            c.AddComponent<VRTK_InteractGrab>();
            c.AddComponent<VRTK_Pointer>();
            c.AddComponent<VRTK_UIPointer>();
            return c;
        }

        /// <summary>
        /// Checks FaceCamera, FollowMainCameraRotation and TransformFollow against a main camera
        /// and a moving target, including picking up a new main camera once the first is destroyed.
        /// </summary>
        [Fact]
        public void FollowersTrackTargetAndCamera()
        {
            var cam = Make<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(10, 0, 0);
            // The camera sits at x 10 facing yaw 90, so both its heading and the direction from
            // the origin to it point along +x.
            cam.transform.rotation = Quaternion.Euler(0, 90, 0);
            var face = Make<FaceCamera>();
            var turn = Make<FollowMainCameraRotation>();
            turn.mode = FollowMode.LateUpdate;
            var target = new GameObject("Target").transform;
            var follower = new GameObject("Follower");
            follower.AddComponent<Rigidbody>().isKinematic = true;
            var follow = follower.AddComponent<TransformFollow>();
            // The target moves after Follow is set up, so the assertions show the follower tracks
            // the new position and yaw after one 0.1-second step.
            follow.Follow(target, true, FollowMode.FixedUpdate);
            target.position = new Vector3(5, 0, 0);
            target.rotation = Quaternion.Euler(0, 45, 0);
            UnityHost.Step(0.1f);

            // Exact comparison with Vector3.right works because Unity's == on vectors compares
            // within a small tolerance.
            Assert.True(face.transform.forward == Vector3.right);
            Assert.Equal(90f, turn.transform.eulerAngles.y, 1);
            Assert.Equal(new Vector3(5, 0, 0), follow.transform.position);
            Assert.Equal(45f, follow.transform.eulerAngles.y, 1);

            // DestroyImmediate removes the first camera at once, so the next step must find the
            // second MainCamera-tagged camera, whose yaw of 30 the follower takes on.
            Object.DestroyImmediate(cam.gameObject);
            var second = Make<Camera>("Second Camera");
            second.tag = "MainCamera";
            second.transform.rotation = Quaternion.Euler(0, 30, 0);
            UnityHost.Step();
            Assert.Equal(30f, turn.transform.eulerAngles.y, 1);
        }

        /// <summary>
        /// Leaving the wrap volume moves a Warpable to the opposite side on each axis it crossed;
        /// objects without Warpable are left where they are.
        /// </summary>
        [Fact]
        public void WarpableLeavingVolumeWrapsToOppositeSide()
        {
            var volume = Make<PositionWrap>("Space");
            // A scale of 200 on the box gives bounds from -100 to 100 on each axis.
            volume.transform.localScale = Vector3.one * 200f;
            volume.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            // Awake is sent again once the collider and scale are in place.
            volume.SendMessage("Awake");
            var ship = Make<Warpable>("Ship").gameObject.AddComponent<SphereCollider>();
            int warps = 0;
            ship.GetComponent<Warpable>().OnWarp += () => warps++;
            var rock = new GameObject("Rock").AddComponent<SphereCollider>();

            // The ship leaves past +x at 101 and past -z at -120, while y 50 is inside.
            // Subtracting 200 from x gives -99 and adding 200 to z gives 80, and this single exit
            // is expected to raise two warp events.
            ship.transform.position = new Vector3(101, 50, -120);
            rock.transform.position = new Vector3(101, 0, 0);
            UnityHost.Contact(volume.GetComponent<BoxCollider>(), ship, "Exit");
            UnityHost.Contact(volume.GetComponent<BoxCollider>(), rock, "Exit");
            Assert.Equal(new Vector3(-99, 50, 80), ship.transform.position);
            Assert.Equal(2, warps);
            // The rock has no Warpable, so its exit leaves it at (101, 0, 0).
            Assert.Equal(new Vector3(101, 0, 0), rock.transform.position);
        }

        /// <summary>
        /// DestroyAfter destroys a plain object once its lifetime passes and returns a pooled one
        /// by deactivating it; with lifetime 0 the object is kept.
        /// </summary>
        [Fact]
        public void DestroyAfterDestroysOrDespawnsAfterLifetime()
        {
            var spark = Make<DestroyAfter>("Spark");
            spark.lifetime = 1f;
            // At 0.9 seconds the spark still exists and by 1.1 it is gone, so destruction falls
            // between the two checks of its 1-second lifetime.
            UnityHost.Run(0.9f, 0.1f);
            Assert.True(spark);
            UnityHost.Run(0.2f, 0.1f);
            Assert.False(spark);

            var pool = Make<PoolManager>();
            var prefab = new GameObject("Bullet");
            prefab.SetActive(false);
            // No lifetime is set on the pooled prefab; the timings below expect each spawn to
            // expire between 2.9 and 3.1 seconds after it.
            prefab.AddComponent<DestroyAfter>().isPooled = true;
            var bullet = pool.Spawn(prefab, Vector3.zero, Quaternion.identity);
            UnityHost.Run(3.1f, 0.1f);
            Assert.False(bullet.activeSelf);
            // Spawning again returns the same deactivated instance, and its timer restarts from
            // that spawn.
            Assert.Same(bullet, pool.Spawn(prefab, Vector3.zero, Quaternion.identity));
            UnityHost.Run(2.9f, 0.1f);
            Assert.True(bullet.activeSelf);
            UnityHost.Run(0.2f, 0.1f);
            Assert.False(bullet.activeSelf);

            var forever = Make<DestroyAfter>();
            // A lifetime of 0 means no expiry, so the object survives 5 seconds.
            forever.lifetime = 0f;
            UnityHost.Run(5f, 0.5f);
            Assert.True(forever);
        }

        /// <summary>
        /// RandomSFX plays sequences of randomSequenceCount one-shots separated by a random pause,
        /// and stops when the clip is null. AudioOnEnable plays its clip on every enable.
        /// </summary>
        [Fact]
        public void SoundsPlayInSequencesAndOnEnable()
        {
            var go = new GameObject("Birds");
            go.SetActive(false);
            var source = go.AddComponent<AudioSource>();
            var sfx = go.AddComponent<RandomSFX>();
            sfx.clips = new List<AudioClip> { Clip("Chirp", 1f) };
            sfx.autoStart = true;
            sfx.randomSequenceCount = 2;
            sfx.randomPause = 4f;
            go.SetActive(true);
            // autoStart plays the first chirp within the first 0.05-second frame after activation.
            UnityHost.Step(0.05f);
            Assert.Single(source.oneShots);
            // By 1.25 seconds the second chirp of the sequence has followed the first 1-second
            // clip.
            UnityHost.Run(1.2f, 0.05f);
            Assert.Equal(2, source.oneShots.Count);
            // Through 3.1 seconds there is no third shot, because the pause after the two-shot
            // sequence is still running.
            UnityHost.Run(1.85f, 0.05f);
            Assert.Equal(2, source.oneShots.Count);
            // By 6.3 seconds the next sequence has begun; the range of 3 to 4 shots allows for the
            // random pause.
            UnityHost.Run(3.2f, 0.05f);
            Assert.InRange(source.oneShots.Count, 3, 4);

            // A list holding only null must stop playback: after 10 seconds to settle, the next 20
            // add no shots.
            sfx.clips = new List<AudioClip> { null };
            UnityHost.Run(10f, 0.5f);
            int before = source.oneShots.Count;
            UnityHost.Run(20f, 0.5f);
            Assert.Equal(before, source.oneShots.Count);

            var door = new GameObject("Door");
            door.SetActive(false);
            var doorSource = door.AddComponent<AudioSource>();
            var creak = Clip("Creak", 1f);
            door.AddComponent<AudioOnEnable>().audioClip = creak;
            // Enabling, disabling and enabling again gives two plays of the same clip, one per
            // enable.
            door.SetActive(true);
            door.SetActive(false);
            door.SetActive(true);
            Assert.Equal(new[] { creak, creak }, doorSource.oneShots);
        }

        /// <summary>
        /// Entering and leaving the proxy's trigger invokes OnObjectEnter and then OnObjectExit
        /// with the other collider's GameObject.
        /// </summary>
        [Fact]
        public void TriggerProxyForwardsEnterAndExit()
        {
            var proxy = Make<TriggerProxy>();
            var zone = proxy.gameObject.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            var log = new List<string>();
            proxy.OnObjectEnter = g => log.Add("in " + g.name);
            proxy.OnObjectExit = g => log.Add("out " + g.name);
            var log1 = new GameObject("Log").AddComponent<BoxCollider>();
            UnityHost.Contact(zone, log1);
            UnityHost.Contact(zone, log1, "Exit");
            Assert.Equal(new[] { "in Log", "out Log" }, log);
        }

        /// <summary>
        /// A minimal IVRTK_UIItemSelectable that records each index passed to Select, so the
        /// touchpad test can check which items were chosen.
        /// </summary>
        class Slots : MonoBehaviour, IVRTK_UIItemSelectable
        {
            public readonly List<int> selected = new List<int>();
            public List<Button> selectableItems { get; } = new List<Button>();
            public void Select(int index) => selected.Add(index);
        }

        /// <summary>
        /// A grabbed panel with VRTK_UI_ItemSelection moves the event system's selection with the
        /// touchpad and confirms it with the trigger, and building placement hides the touchpad
        /// locomotion. After the panel is released, neither the touchpad nor the placement event
        /// changes anything.
        /// </summary>
        [Fact]
        public void HeldPanelSelectsItemsWithTouchpadAndHidesTouchpadLocomotionWhilePlacing()
        {
            var rig = Rig();
            var hand = rig.scriptAliasLeftController;
            var events = hand.GetComponent<VRTK_ControllerEvents>();
            var locomotion = Child(hand, "TouchpadControl");
            // Assembled inactive so VRTK_TouchpadControl and TouchpadControlToggle start with
            // their controller already set.
            locomotion.SetActive(false);
            locomotion.AddComponent<VRTK_TouchpadControl>().controller = events;
            locomotion.AddComponent<TouchpadControlToggle>();
            locomotion.SetActive(true);
            var eventSystem = Make<EventSystem>();
            var panel = new GameObject("BuildPanel");
            panel.SetActive(false);
            panel.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
            var slots = Child(panel, "Slots").AddComponent<Slots>();
            for (int i = 0; i < 3; i++) slots.selectableItems.Add(Child(slots.gameObject, "Slot" + i).AddComponent<Button>());
            panel.AddComponent<VRTK_UI_ItemSelection>();
            panel.SetActive(true);

            panel.GetComponent<VRTK_InteractableObject>().Grab(hand);
            events.PressTrigger();
            // A touch at x 0.1 selects nothing, and the trigger press before it adds nothing to
            // selected.
            events.TouchTouchpad(new Vector2(0.1f, 0));
            UnityHost.Step();
            Assert.Null(eventSystem.currentSelectedGameObject);
            // A touch at x 0.3 selects the first slot.
            events.TouchTouchpad(new Vector2(0.3f, 0));
            UnityHost.Step();
            Assert.Equal("Slot0", eventSystem.currentSelectedGameObject.name);
            events.PressTrigger();
            events.EndTouchpadTouch();
            // After the touch ends, a new touch at x -0.2 steps back from Slot0 and wraps to
            // Slot2, the last of three.
            events.TouchTouchpad(new Vector2(-0.2f, 0));
            UnityHost.Step();
            Assert.Equal("Slot2", eventSystem.currentSelectedGameObject.name);
            events.PressTrigger();
            // Only the two trigger presses made while something was selected reach Select, giving
            // indices 0 and 2.
            Assert.Equal(new[] { 0, 2 }, slots.selected);

            // Placement on hides the touchpad locomotion, and placement off shows it again.
            EventManager.ExecuteEvent("OnToggleBuildingPlacement", true);
            Assert.False(locomotion.activeSelf);
            EventManager.ExecuteEvent("OnToggleBuildingPlacement", false);
            Assert.True(locomotion.activeSelf);

            // After release, the touchpad and trigger leave the selection at Slot2 and record
            // nothing more, and placement no longer hides the locomotion.
            panel.GetComponent<VRTK_InteractableObject>().Ungrab();
            events.TouchTouchpad(new Vector2(0.5f, 0));
            UnityHost.Step();
            events.PressTrigger();
            Assert.Equal("Slot2", eventSystem.currentSelectedGameObject.name);
            Assert.Equal(2, slots.selected.Count);
            EventManager.ExecuteEvent("OnToggleBuildingPlacement", true);
            Assert.True(locomotion.activeSelf);
        }

        /// <summary>
        /// StartAtLocation teleports so that the headset, not the play area, lands on the
        /// destination, and it does this again after the SDK setup is loaded a second time.
        /// </summary>
        [Fact]
        public void RigStartsAtLocationAndAgainAfterSetupChange()
        {
            var rig = Rig();
            var setup = rig.setups[0];
            setup.actualHeadset.transform.localPosition = new Vector3(1, 1.7f, 0);
            var start = new GameObject("Start").transform;
            start.position = new Vector3(10, 0, 5);
            var mover = new GameObject("StartAtLocation");
            mover.SetActive(false);
            var sal = mover.AddComponent<StartAtLocation>();
            sal.teleport = mover.AddComponent<VRTK_BasicTeleport>();
            sal.destination = start;
            mover.SetActive(true);
            UnityHost.Step();
            // The headset is 1 to the side of the play area's origin. Teleporting to (10, 0, 5)
            // puts the headset at (10, 1.7, 5) and keeps its height.
            Assert.True(setup.actualHeadset.transform.position == new Vector3(10, 1.7f, 5));

            setup.actualBoundaries.transform.position = Vector3.zero;
            // After the setup is reloaded the move is delayed: the play area is still at zero
            // after 0.2 seconds, and the headset is back on the destination by 0.4.
            rig.LoadSDKSetup(setup);
            UnityHost.Run(0.2f, 0.05f);
            Assert.True(setup.actualBoundaries.transform.position == Vector3.zero);
            UnityHost.Run(0.2f, 0.05f);
            Assert.True(setup.actualHeadset.transform.position == new Vector3(10, 1.7f, 5));
        }

        /// <summary>
        /// VRTooltip takes its line origin from its child, and the SDK manager lists SDK infos with
        /// the counts and names asserted here.
        /// </summary>
        [Fact]
        public void TooltipDrawsLineFromEdgeAndSdkClassesAnswerAsFallbacks()
        {
            var tip = new GameObject("Tooltip");
            tip.SetActive(false);
            var edge = Child(tip, "Edge");
            tip.AddComponent<VRTooltip>();
            tip.SetActive(true);
            // The only child, Edge, is expected as drawLineFrom without being assigned.
            Assert.Same(edge.transform, tip.GetComponent<VRTooltip>().drawLineFrom);

            var systems = VRTK_SDKManager.AvailableSystemSDKInfos;
            // Exactly six of the listed system SDK infos name SDK_UnitySystem.
            Assert.Equal(6, systems.Count(i => i.type == typeof(SDK_UnitySystem)));
            Assert.Contains(systems, i => i.type == typeof(SDK_WindowsMR) && i.description.vrDeviceName == "WindowsMR");
            Assert.Contains(VRTK_SDKManager.AvailableControllerSDKInfos, i => i.type == typeof(SDK_XimmerseController) && i.description.prettyName == "Ximmerse (Android:Daydream)");
            // A bare SDK_UnitySystem reports neither desktop display nor low-resource rendering.
            var unity = ScriptableObject.CreateInstance<SDK_UnitySystem>();
            Assert.False(unity.IsDisplayOnDesktop() || unity.ShouldAppRenderWithLowResources());
        }

        [Fact]
        public void ChosenAvatarStandsOnRigAtStartFollowsSettingAndShowEventAndSeat()
        {
            // An avatarSetting of 1 chooses the second scene avatar, the knight, when the
            // AvatarManager starts.
            PlayerPrefs.SetInt("avatarSetting", 1);
            var vr = VR(VRSetupType.STEAM);
            var playArea = VRTK_DeviceFinder.PlayAreaTransform();
            var robot = Avatar("Robot");
            var knight = Avatar("Knight", false);
            // The knight is expected under the play area, standing at the game start location (3,
            // 0, 4).
            var avatars = Avatars(new[] { robot, knight }, typeof(AvatarSetupVRTK));

            Assert.Same(knight, avatars.currentAvatar);
            Assert.Same(playArea, knight.transform.parent);
            Assert.True(knight.transform.position == new Vector3(3, 0, 4));
            var hands = knight.GetComponent<PlayerAvatarVRTK>();
            Assert.Same(knight.transform.Find("HandL"), hands.GetTargetTransformForHand(vr.controllerLeft));
            // The knight has no HandR, so its right hand resolves to the right controller's grab
            // attach point while its left resolves to HandL.
            Assert.Same(vr.controllerRight.GetComponent<VRTK_InteractGrab>().controllerAttachPoint.transform, hands.GetTargetTransformForHand(vr.controllerRight));

            int changes = 0;
            EventManager.RegisterEvent(GameEventType.OnAvatarDidChange.ToString(), () => changes++);
            var setting = Make<GameSetting>();
            setting.settingName = "avatarSetting";
            // A value of 5 names no avatar among two; the test expects the robot, a stored setting
            // of 0, one change event and the knight hidden.
            setting.SetValue(5);
            Assert.Same(robot, avatars.currentAvatar);
            Assert.Equal(1, changes);
            Assert.False(knight.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("avatarSetting"));
            Assert.Same(robot.transform.Find("HandR"), robot.GetComponent<PlayerAvatar>().rightHandTarget);
            // ShowAvatar false and true hide and show the current avatar.
            EventManager.ExecuteEvent(HelperEventTypes.ShowAvatar, false);
            Assert.False(robot.activeSelf);
            EventManager.ExecuteEvent(HelperEventTypes.ShowAvatar, true);
            Assert.True(robot.activeSelf);

            var setup = avatars.GetComponentInChildren<AvatarSetupVRTK>();
            // In static, stay-in-place mode, parenting to a seat moves the rig so the headset's x
            // and z match the seat. Its height of 1.7 adds to the seat's 2, giving (10, 3.7, 10).
            setup.staticRig = setup.stayInPlace = true;
            VRTK_DeviceFinder.HeadsetTransform().localPosition = new Vector3(0.5f, 1.7f, 0.3f);
            var seat = new GameObject("Seat").transform;
            seat.position = new Vector3(10, 2, 10);
            avatars.SetAvatarParent(seat);
            Assert.Same(seat, VRTK_SDKManager.instance.transform.parent);
            Assert.True(VRTK_DeviceFinder.HeadsetTransform().position == new Vector3(10, 3.7f, 10));
            playArea.position = Vector3.zero;
            // With the play area reset and the headset collision touching a wall, the headset must
            // still be at the seat.
            UnityHost.Contact(vr.GetComponentInChildren<SphereCollider>(), new GameObject("Wall").AddComponent<BoxCollider>());
            Assert.True(VRTK_DeviceFinder.HeadsetTransform().position == new Vector3(10, 3.7f, 10));
            // A null parent detaches the SDK manager again.
            avatars.SetAvatarParent(null);
            Assert.Null(VRTK_SDKManager.instance.transform.parent);
        }

        /// <summary>
        /// ApplySetup switches each VRSetup's objects and behaviours, the avatar setup, and the
        /// objects VRSetupStateSync lists for that type. It also sets VRSetupTransformSync's parent
        /// and VRCanvas's canvas mode.
        /// </summary>
        [Fact]
        public void AppliedSetupSwitchesItsObjectsTheAvatarSetupAndTheSyncedObjects()
        {
            GameObject steamOnly = new GameObject("SteamOnly"), desktopOnly = new GameObject("DesktopOnly");
            var steamBehaviour = Make<FaceCamera>();
            // The Desktop VRSetup keeps its default type, and the first assertions expect its
            // object active while NONE is in use.
            var vr = VR(VRSetupType.NONE, go =>
            {
                var steam = Child(go, "Steam").AddComponent<VRSetup>();
                steam.type = VRSetupType.STEAM;
                steam.avatarSetupType = AvatarSetupType.VRTK;
                steam.gameobjectsOnActive = new[] { steamOnly };
                steam.behaviorsOnActive = new MonoBehaviour[] { steamBehaviour };
                var desktop = Child(go, "Desktop").AddComponent<VRSetup>();
                desktop.gameobjectsOnActive = new[] { desktopOnly };
            });
            var avatars = Avatars(new[] { Avatar("Robot") }, typeof(AvatarSetup), typeof(AvatarSetupVRTK));
            var hud = new GameObject("VRHud");
            var stateSync = Make<VRSetupStateSync>();
            stateSync.type = VRSetupType.STEAM;
            stateSync.gameObjectsToSync.Add(hud);
            var transformSync = Make<VRSetupTransformSync>();
            transformSync.locations.Add(new SDKTransform { type = VRSetupType.STEAM, location = VRTK_DeviceFinder.HeadsetTransform() });
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<VRTK_UICanvas>();
            canvas.AddComponent<VRCanvas>();
            // After one step under NONE, only the desktop object is on; the STEAM objects, the
            // behaviour, the HUD and the UI canvas are off, and the avatar setup type is NONE.
            UnityHost.Step();
            Assert.True(desktopOnly.activeSelf);
            Assert.False(steamOnly.activeSelf || steamBehaviour.enabled || hud.activeSelf || canvas.GetComponent<VRTK_UICanvas>().enabled);
            Assert.Equal(AvatarSetupType.NONE, avatars.currentAvatarSetup.setupType);

            // Applying STEAM turns these on and the desktop object off, and makes the canvas world
            // space. It also moves the transform sync under the headset and selects the VRTK
            // avatar setup, after which the play area stands at (3, 0.5, 4).
            vr.ApplySetup(VRSetupType.STEAM);
            Assert.True(steamOnly.activeSelf && steamBehaviour.enabled && hud.activeSelf && canvas.GetComponent<VRTK_UICanvas>().enabled);
            Assert.False(desktopOnly.activeSelf);
            Assert.Equal(RenderMode.WorldSpace, canvas.GetComponent<Canvas>().renderMode);
            Assert.Same(VRTK_DeviceFinder.HeadsetTransform(), transformSync.transform.parent);
            Assert.Equal(AvatarSetupType.VRTK, avatars.currentAvatarSetup.setupType);
            Assert.True(VRTK_DeviceFinder.PlayAreaTransform().position == new Vector3(3, 0.5f, 4));
        }

        /// <summary>
        /// A hand avatar with a HandColliders container and a rigidbody on GrabAttachPoint;
        /// presence 1 gives these to the controllers' touch and grab.
        /// </summary>
        static GameObject HandAvatar(string name)
        {
            var hand = new GameObject(name);
            Child(hand, "HandColliders");
            Child(hand, "GrabAttachPoint").AddComponent<Rigidbody>();
            return hand;
        }

        /// <summary>
        /// ControllerRendererSwitcher picks a straight or bezier renderer for each hand from what
        /// the pointer sees and from building placement. The presence setting chooses between hand
        /// avatars, controller models and the full avatar.
        /// </summary>
        [Fact]
        public void PointersTurnStraightOverUiAndPresenceSwitchesHandsAndAvatar()
        {
            var vr = VR(VRSetupType.STEAM);
            var setup = VRTK_SDKManager.instance.setups[0];
            setup.actualRightController.transform.position = new Vector3(5, 0, 0);
            var robot = Avatar("Robot");
            Avatars(new[] { robot }, typeof(AvatarSetup));
            var presence = Child(Make<SettingsManager>().gameObject, "Presence").AddComponent<GameSetting>();
            presence.settingName = "presenceSetting";
            var master = new GameObject("MasterCanvas");
            master.SetActive(false);
            master.transform.position = new Vector3(0, 100, 0);
            master.AddComponent<MasterCanvas>();
            master.AddComponent<VRTK_UICanvas>();
            Child(master, "GameScreen").AddComponent<GameScreen>();
            master.SetActive(true);
            var pointers = new GameObject("Pointers");
            pointers.SetActive(false);
            foreach (var side in new[] { "Left", "Right" })
            {
                Child(pointers, side + "Straight").AddComponent<VRTK_StraightPointerRenderer>();
                Child(pointers, side + "Bezier").AddComponent<VRTK_BezierPointerRenderer>();
            }
            var crs = pointers.AddComponent<ControllerRendererSwitcher>();
            // ~0 has every bit set, so the mask covers all layers.
            crs.layerMask = ~0;
            crs.uiPolicyList = Make<VRTK_PolicyList>();
            crs.leftHandAvatar = HandAvatar("LeftHand");
            crs.rightHandAvatar = HandAvatar("RightHand");
            pointers.SetActive(true);
            var listener = new GameObject("PresenceListener");
            listener.SetActive(false);
            listener.AddComponent<GameSettingEventListener>().gameSetting = presence;
            // The listener passes the presence setting's integer value to SetPresenceType, so
            // presence.SetValue drives the switcher.
            listener.GetComponent<GameSettingEventListener>().onSettingEventInt.AddListener(crs.SetPresenceType);
            listener.SetActive(true);
            var panel = new GameObject("Panel");
            panel.transform.position = new Vector3(0, 0, 3);
            panel.AddComponent<VRTK_UICanvas>();
            // Tells whether a named renderer child under Pointers is active.
            System.Func<string, bool> on = name => pointers.transform.Find(name).gameObject.activeSelf;
            VRTK_Pointer left = vr.controllerLeft.GetComponent<VRTK_Pointer>(), right = vr.controllerRight.GetComponent<VRTK_Pointer>();

            // After 0.3 seconds the left hand uses the straight renderer, is always on and has no
            // activation button. The right hand uses bezier and a held button, and the robot stays
            // hidden at the default presence.
            UnityHost.Run(0.3f);
            Assert.True(on("LeftStraight") && on("RightBezier"));
            Assert.False(on("LeftBezier") || on("RightStraight"));
            Assert.Same(crs.uiPolicyList, left.targetListPolicy);
            Assert.Equal(VRTK_ControllerEvents.ButtonAlias.Undefined, left.activationButton);
            Assert.True(left.IsPointerActive() && left.pointerRenderer.IsTracerVisible());
            Assert.Equal("RightBezier", right.pointerRenderer.name);
            Assert.True(right.holdButtonToActivate);
            Assert.False(robot.activeSelf);

            // A crate between the left pointer and the panel keeps it straight, and moving the
            // panel up out of the way switches it to bezier.
            new GameObject("Crate").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 1.5f);
            UnityHost.Run(0.1f);
            Assert.True(on("LeftStraight"));
            panel.transform.position = new Vector3(0, 50, 0);
            UnityHost.Run(0.1f);
            Assert.True(on("LeftBezier"));
            Assert.False(on("LeftStraight"));

            // Building placement makes both hands straight and sets movement to TeleportAndRotate;
            // leaving it restores the right bezier and Teleport.
            EventManager.ExecuteEvent("OnToggleBuildingPlacement", true);
            UnityHost.Run(0.1f);
            Assert.True(on("LeftStraight") && on("RightStraight"));
            Assert.Equal(VRMovementType.TeleportAndRotate, vr.currentMovementType);
            EventManager.ExecuteEvent("OnToggleBuildingPlacement", false);
            UnityHost.Run(0.1f);
            Assert.True(on("RightBezier"));
            Assert.Equal(VRMovementType.Teleport, vr.currentMovementType);

            var touch = vr.controllerLeft.GetComponent<VRTK_InteractTouch>();
            var leftModel = setup.actualLeftController.transform.Find("Model").gameObject;
            // Presence 1 shows only the hand avatars, with the models and the robot hidden. Touch
            // uses the left hand's HandColliders and grab uses the right hand's rigidbody.
            presence.SetValue(1);
            Assert.True(crs.leftHandAvatar.activeSelf && crs.rightHandAvatar.activeSelf);
            Assert.False(leftModel.activeSelf || robot.activeSelf);
            Assert.Same(crs.leftHandAvatar.transform.Find("HandColliders").gameObject, touch.customColliderContainer);
            Assert.Same(crs.rightHandAvatar.GetComponentInChildren<Rigidbody>(), vr.controllerRight.GetComponent<VRTK_InteractGrab>().controllerAttachPoint);
            // Presence 3 adds the robot with its head scaled to zero. Presence 2 shows the robot
            // with controller models and a full-size head, dropping the hand avatars and the
            // custom colliders. Presence 0 hides the robot.
            presence.SetValue(3);
            Assert.True(robot.activeSelf && crs.leftHandAvatar.activeSelf);
            Assert.Equal(Vector3.zero, robot.transform.Find("Head").localScale);
            presence.SetValue(2);
            Assert.True(robot.activeSelf && leftModel.activeSelf);
            Assert.False(crs.leftHandAvatar.activeSelf);
            Assert.Null(touch.customColliderContainer);
            Assert.Equal(Vector3.one, robot.transform.Find("Head").localScale);
            presence.SetValue(0);
            Assert.False(robot.activeSelf);

            // With the switcher destroyed, ShowAvatar false must keep the robot hidden even after
            // the left controller is switched off and on.
            presence.SetValue(2);
            Object.Destroy(pointers);
            UnityHost.Step();
            EventManager.ExecuteEvent(HelperEventTypes.ShowAvatar, false);
            vr.controllerLeft.SetActive(false);
            vr.controllerLeft.SetActive(true);
            UnityHost.Run(0.2f);
            Assert.False(robot.activeSelf);
        }

        /// <summary>
        /// VibrateHandHoldingObject pulses only the controller holding the object, for the given
        /// duration. GetHand maps a controller alias or its actual controller to its hand.
        /// </summary>
        [Fact]
        public void HandHoldingAnObjectVibratesAndControllersAreKnownByHand()
        {
            var vr = VR(VRSetupType.STEAM);
            var axe = Make<VRTK_InteractableObject>("Axe");
            axe.isGrabbable = true;
            var blade = Child(axe.gameObject, "Blade");
            VRTK_ControllerEvents left = vr.controllerLeft.GetComponent<VRTK_ControllerEvents>(), right = vr.controllerRight.GetComponent<VRTK_ControllerEvents>();
            // Before the grab no controller holds the axe, so nothing vibrates.
            vr.VibrateHandHoldingObject(axe.gameObject, 0.8f, 0.5f, 0.01f);
            Assert.Equal(0f, right.hapticStrength);
            axe.Grab(vr.controllerRight);
            vr.VibrateHandHoldingObject(axe.gameObject, 0.8f, 0.5f, 0.01f);
            Assert.Equal(0.8f, right.hapticStrength);
            Assert.Equal(0f, left.hapticStrength);
            // After 0.6 seconds the 0.5-second pulse has ended and the strength is back to 0.
            UnityHost.Run(0.6f);
            Assert.Equal(0f, right.hapticStrength);
            Assert.Equal(SDK_BaseController.ControllerHand.Left, vr.GetHand(vr.controllerLeft));
            Assert.Equal(SDK_BaseController.ControllerHand.Right, vr.GetHand(VRTK_SDKManager.instance.setups[0].actualRightController));
            // A child of the held axe is not a controller, so GetHand answers None.
            Assert.Equal(SDK_BaseController.ControllerHand.None, vr.GetHand(blade));
        }

        /// <summary>
        /// FallthroughSafety sends a falling player back to the game start until the tutorial is
        /// finished and to the level start afterwards, and destroys any other object on its other
        /// layers.
        /// </summary>
        [Fact]
        public void FallingPlayerReturnsToStartAndOtherFallingObjectsAreDestroyed()
        {
            var robot = Avatar("Robot");
            robot.layer = LayerMask.NameToLayer("PlayerLayer");
            var body = robot.AddComponent<BoxCollider>();
            var avatars = Avatars(new[] { robot }, typeof(AvatarSetup));
            var tutorial = Make<TutorialManager>();
            var net = Make<FallthroughSafety>("Net");
            net.playerLayers = 1 << LayerMask.NameToLayer("PlayerLayer");
            // A mask of 1 is the bit for layer 0, Default, where the new rock collider sits.
            net.otherLayers = 1;
            var netCollider = net.gameObject.AddComponent<BoxCollider>();
            netCollider.isTrigger = true;
            var levelStart = new GameObject("LevelStart").transform;
            levelStart.position = new Vector3(20, 0, 0);
            avatars.SetStartingLocation(levelStart);

            robot.transform.position = new Vector3(0, -50, 0);
            // With the tutorial unfinished, the player returns to the game start location (3, 0,
            // 4).
            UnityHost.Contact(netCollider, body);
            Assert.True(robot.transform.position == new Vector3(3, 0, 4));
            tutorial.isTutorialFinished = true;
            // Once the tutorial is finished, the same contact puts the player at the level start
            // set through SetStartingLocation.
            UnityHost.Contact(netCollider, body);
            Assert.True(robot.transform.position == levelStart.position);
            var rock = new GameObject("Rock").AddComponent<BoxCollider>();
            // The rock is destroyed on contact, and a step later Unity's bool conversion on it
            // reads false.
            UnityHost.Contact(netCollider, rock);
            UnityHost.Step();
            Assert.False(rock);
        }

        /// <summary>
        /// SimpleDistanceLOD shows objects near the current avatar and hides far ones on a periodic
        /// check. AlignWithPlayArea follows the avatar's position at once, turns toward its yaw
        /// gradually, and switches to a newly chosen avatar.
        /// </summary>
        [Fact]
        public void NearbyObjectsAreShownAndPlayAreaObjectsKeepWithTheAvatar()
        {
            var robot = Avatar("Robot");
            var knight = Avatar("Knight");
            var avatars = Avatars(new[] { robot, knight }, typeof(AvatarSetup));
            Transform tree = new GameObject("Tree").transform, rock = new GameObject("Rock").transform;
            tree.position = new Vector3(10, 0, 4);
            rock.position = new Vector3(100, 0, 0);
            var lod = new GameObject("LOD");
            lod.SetActive(false);
            lod.AddComponent<SimpleDistanceLOD>().gameobjects = new[] { tree, rock };
            lod.SetActive(true);
            var floor = Make<AlignWithPlayArea>("Floor");
            floor.yOnly = true;

            // After half a second the tree, 7 from the avatar at (3, 0, 4), is shown, and the
            // rock, about 97 away, is hidden.
            UnityHost.Step(0.5f);
            Assert.True(tree.gameObject.activeSelf);
            Assert.False(rock.gameObject.activeSelf);
            Assert.True(floor.transform.position == new Vector3(3, 0, 4));
            robot.transform.position = new Vector3(100, 0, 2);
            // The LOD check does not run every frame: 4.5 seconds after the robot moves next to
            // the rock the tree is still shown, and within one more second the two swap.
            UnityHost.Run(4.5f, 0.5f);
            Assert.True(tree.gameObject.activeSelf);
            UnityHost.Run(1f, 0.5f);
            Assert.True(rock.gameObject.activeSelf);
            Assert.False(tree.gameObject.activeSelf);

            robot.transform.position = new Vector3(5, 0, 4);
            UnityHost.Step();
            Assert.True(floor.transform.position == new Vector3(5, 0, 4));
            robot.transform.position = new Vector3(7, 0, 4);
            robot.transform.rotation = Quaternion.Euler(0, 90, 0);
            // One second after a 90-degree turn the floor's yaw is between 30 and 31, so rotation
            // is smoothed while position matches at once.
            UnityHost.Run(1f);
            Assert.InRange(floor.transform.eulerAngles.y, 30f, 31f);
            Assert.True(floor.transform.position == new Vector3(7, 0, 4));
            // After the switch to the knight, the floor follows the knight's position.
            avatars.ChangeSceneAvatar(1);
            knight.transform.position = new Vector3(20, 0, 0);
            UnityHost.Step();
            Assert.True(floor.transform.position == knight.transform.position);
        }

        /// <summary>
        /// In the full scene, starting play shows the controller tooltips during the tutorial, and
        /// finishing it starts the level with the avatar at the level's start location.
        /// MovePlayerToLocation then moves the avatar, calls its callback and leaves the big
        /// loading screen hidden.
        /// </summary>
        [Fact]
        public void HostAvatarStandsAtLevelStartAndControllerTooltipsShowForTheTutorialOnly()
        {
            Scene.Build();
            var tips = Make<MainMenuControllerTooltips>("ControllerTooltips");
            // With a single tutorial step under the TutorialManager, one NextStep ends the
            // tutorial.
            new GameObject("Step 1").AddComponent<TutorialStep>().transform.SetParent(TutorialManager.Instance.transform);
            var start = GameObject.Find("Scene/GameManager/LevelManager/Level 1/StartLocation").transform;
            start.position = new Vector3(7, 0, -2);
            RunUntil(() => GameManager.Instance.currentGameState is GameState_MainMenu);
            // The tooltips are switched off before Play, so finding them active shows the tutorial
            // turned them on.
            tips.gameObject.SetActive(false);
            UnityHost.Click("UIB - Play");
            RunUntil(() => tips.gameObject.activeSelf);
            TutorialManager.Instance.NextStep();
            RunUntil(() => GameManager.Instance.levelInProgress);
            Assert.False(tips.gameObject.activeSelf);
            Assert.True(AvatarManager.Instance.currentAvatar.transform.position == start.position);

            Make<VRTK_SDKManager>();
            bool moved = false;
            start.position = new Vector3(1, 0, 1);
            // The assertion follows straight after this call, so the avatar must be at (1, 0, 1)
            // and the callback already run when MovePlayerToLocation returns.
            Make<AvatarSetupVRTK>().MovePlayerToLocation(start, true, () => moved = true);
            Assert.True(moved && AvatarManager.Instance.currentAvatar.transform.position == start.position);
            Assert.False(MasterCanvas.Instance.GetScreen<LoadingScreen>().loadingScreenBig.activeSelf);
        }
    }
}
