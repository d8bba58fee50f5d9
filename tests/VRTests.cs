using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRTK;
using VRTK.Examples;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// The VR rig, the avatar and its controllers, and the small behaviours placed around a scene.
    /// </summary>
    public class VRTests : GameTest
    {
        static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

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
            var root = new GameObject("[VRTK_SDKManager]");
            root.SetActive(false);
            if (parent) root.transform.SetParent(parent.transform, false);
            var manager = root.AddComponent<VRTK_SDKManager>();
            var setup = Child(root, "SteamVR").AddComponent<VRTK_SDKSetup>();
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

        [Fact]
        public void RotatorTurnsAndHardHitReplacesObject()
        {
            var rotor = Make<RotateObject>();
            rotor.speed = 100f;
            rotor.direction = RotateObject.AXIS_DIRECTION.Y;
            UnityHost.Run(1f, 0.1f);
            Assert.Equal(10f, rotor.transform.eulerAngles.y, 1);

            var vase = Make<ReplaceOnCollision>("Vase");
            vase.prefab = new GameObject("Shards");
            vase.transform.position = new Vector3(1, 2, 3);
            var vaseCollider = vase.gameObject.AddComponent<BoxCollider>();
            var rock = new GameObject("Rock").AddComponent<BoxCollider>();
            var rb = rock.gameObject.AddComponent<Rigidbody>();
            rb.velocity = new Vector3(0, 0, 10);
            UnityHost.Contact(vaseCollider, rock);
            UnityHost.Step();
            Assert.True(vase);
            rb.velocity = new Vector3(0, 0, 60);
            UnityHost.Contact(vaseCollider, rock);
            UnityHost.Step();
            Assert.False(vase);
            Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("Shards(Clone)").transform.position);
        }

        [Fact]
        public void FollowersTrackTargetAndCamera()
        {
            var cam = Make<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(10, 0, 0);
            cam.transform.rotation = Quaternion.Euler(0, 90, 0);
            var face = Make<FaceCamera>();
            var turn = Make<FollowMainCameraRotation>();
            turn.mode = FollowMode.LateUpdate;
            var target = new GameObject("Target").transform;
            var follower = new GameObject("Follower");
            follower.AddComponent<Rigidbody>().isKinematic = true;
            var follow = follower.AddComponent<TransformFollow>();
            follow.Follow(target, true, FollowMode.FixedUpdate);
            target.position = new Vector3(5, 0, 0);
            target.rotation = Quaternion.Euler(0, 45, 0);
            UnityHost.Step(0.1f);

            Assert.True(face.transform.forward == Vector3.right);
            Assert.Equal(90f, turn.transform.eulerAngles.y, 1);
            Assert.Equal(new Vector3(5, 0, 0), follow.transform.position);
            Assert.Equal(45f, follow.transform.eulerAngles.y, 1);

            Object.DestroyImmediate(cam.gameObject);
            var second = Make<Camera>("Second Camera");
            second.tag = "MainCamera";
            second.transform.rotation = Quaternion.Euler(0, 30, 0);
            UnityHost.Step();
            Assert.Equal(30f, turn.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void WarpableLeavingVolumeWrapsToOppositeSide()
        {
            var volume = Make<PositionWrap>("Space");
            volume.transform.localScale = Vector3.one * 200f;
            volume.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            volume.SendMessage("Awake");
            var ship = Make<Warpable>("Ship").gameObject.AddComponent<SphereCollider>();
            int warps = 0;
            ship.GetComponent<Warpable>().OnWarp += () => warps++;
            var rock = new GameObject("Rock").AddComponent<SphereCollider>();

            ship.transform.position = new Vector3(101, 50, -120);
            rock.transform.position = new Vector3(101, 0, 0);
            UnityHost.Contact(volume.GetComponent<BoxCollider>(), ship, "Exit");
            UnityHost.Contact(volume.GetComponent<BoxCollider>(), rock, "Exit");
            Assert.Equal(new Vector3(-99, 50, 80), ship.transform.position);
            Assert.Equal(2, warps);
            Assert.Equal(new Vector3(101, 0, 0), rock.transform.position);
        }

        [Fact]
        public void DestroyAfterDestroysOrDespawnsAfterLifetime()
        {
            var spark = Make<DestroyAfter>("Spark");
            spark.lifetime = 1f;
            UnityHost.Run(0.9f, 0.1f);
            Assert.True(spark);
            UnityHost.Run(0.2f, 0.1f);
            Assert.False(spark);

            var pool = Make<PoolManager>();
            var prefab = new GameObject("Bullet");
            prefab.SetActive(false);
            prefab.AddComponent<DestroyAfter>().isPooled = true;
            var bullet = pool.Spawn(prefab, Vector3.zero, Quaternion.identity);
            UnityHost.Run(3.1f, 0.1f);
            Assert.False(bullet.activeSelf);
            Assert.Same(bullet, pool.Spawn(prefab, Vector3.zero, Quaternion.identity));
            UnityHost.Run(2.9f, 0.1f);
            Assert.True(bullet.activeSelf);
            UnityHost.Run(0.2f, 0.1f);
            Assert.False(bullet.activeSelf);

            var forever = Make<DestroyAfter>();
            forever.lifetime = 0f;
            UnityHost.Run(5f, 0.5f);
            Assert.True(forever);
        }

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
            UnityHost.Step(0.05f);
            Assert.Single(source.oneShots);
            UnityHost.Run(1.2f, 0.05f);
            Assert.Equal(2, source.oneShots.Count);
            UnityHost.Run(1.85f, 0.05f);
            Assert.Equal(2, source.oneShots.Count);
            UnityHost.Run(2.2f, 0.05f);
            Assert.InRange(source.oneShots.Count, 3, 4);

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
            door.SetActive(true);
            door.SetActive(false);
            door.SetActive(true);
            Assert.Equal(new[] { creak, creak }, doorSource.oneShots);
        }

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

        class Slots : MonoBehaviour, IVRTK_UIItemSelectable
        {
            public readonly List<int> selected = new List<int>();
            public List<Button> selectableItems { get; } = new List<Button>();
            public void Select(int index) => selected.Add(index);
        }

        [Fact]
        public void HeldPanelSelectsItemsWithTouchpadAndHidesTouchpadLocomotionWhilePlacing()
        {
            var rig = Rig();
            var hand = rig.scriptAliasLeftController;
            var events = hand.GetComponent<VRTK_ControllerEvents>();
            var locomotion = Child(hand, "TouchpadControl");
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
            events.TouchTouchpad(new Vector2(0.1f, 0));
            UnityHost.Step();
            Assert.Null(eventSystem.currentSelectedGameObject);
            events.TouchTouchpad(new Vector2(0.3f, 0));
            UnityHost.Step();
            Assert.Equal("Slot0", eventSystem.currentSelectedGameObject.name);
            events.PressTrigger();
            events.EndTouchpadTouch();
            events.TouchTouchpad(new Vector2(-0.2f, 0));
            UnityHost.Step();
            Assert.Equal("Slot2", eventSystem.currentSelectedGameObject.name);
            events.PressTrigger();
            Assert.Equal(new[] { 0, 2 }, slots.selected);

            EventManager.ExecuteEvent("OnToggleBuildingPlacement", true);
            Assert.False(locomotion.activeSelf);
            EventManager.ExecuteEvent("OnToggleBuildingPlacement", false);
            Assert.True(locomotion.activeSelf);

            panel.GetComponent<VRTK_InteractableObject>().Ungrab();
            events.TouchTouchpad(new Vector2(0.5f, 0));
            UnityHost.Step();
            events.PressTrigger();
            Assert.Equal("Slot2", eventSystem.currentSelectedGameObject.name);
            Assert.Equal(2, slots.selected.Count);
            EventManager.ExecuteEvent("OnToggleBuildingPlacement", true);
            Assert.True(locomotion.activeSelf);
        }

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
            Assert.True(setup.actualHeadset.transform.position == new Vector3(10, 1.7f, 5));

            setup.actualBoundaries.transform.position = Vector3.zero;
            rig.LoadSDKSetup(setup);
            UnityHost.Run(0.2f, 0.05f);
            Assert.True(setup.actualBoundaries.transform.position == Vector3.zero);
            UnityHost.Run(0.2f, 0.05f);
            Assert.True(setup.actualHeadset.transform.position == new Vector3(10, 1.7f, 5));
        }

        [Fact]
        public void TooltipDrawsLineFromEdgeAndSdkClassesAnswerAsFallbacks()
        {
            var tip = new GameObject("Tooltip");
            tip.SetActive(false);
            var edge = Child(tip, "Edge");
            tip.AddComponent<VRTooltip>();
            tip.SetActive(true);
            Assert.Same(edge.transform, tip.GetComponent<VRTooltip>().drawLineFrom);

            var systems = VRTK_SDKManager.AvailableSystemSDKInfos;
            Assert.Equal(6, systems.Count(i => i.type == typeof(SDK_UnitySystem)));
            Assert.Contains(systems, i => i.type == typeof(SDK_WindowsMR) && i.description.vrDeviceName == "WindowsMR");
            Assert.Contains(VRTK_SDKManager.AvailableControllerSDKInfos, i => i.type == typeof(SDK_XimmerseController) && i.description.prettyName == "Ximmerse (Android:Daydream)");
            var unity = ScriptableObject.CreateInstance<SDK_UnitySystem>();
            Assert.False(unity.IsDisplayOnDesktop() || unity.ShouldAppRenderWithLowResources());
        }
    }
}
