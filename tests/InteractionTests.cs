using System.Collections.Generic;
using UnityEngine;
using VRTK;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// Designer wiring: snap zones, Perform* triggers and state sync, as a scene holds them.
    /// </summary>
    public class InteractionTests : GameTest
    {
        /// An active scene object whose components get their inspector values before Awake.
        static GameObject Scene(string name, System.Action<GameObject> wire)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            wire(go);
            go.SetActive(true);
            return go;
        }

        static VRTK_InteractableObject Grabbable(string name)
        {
            var io = new GameObject(name).AddComponent<VRTK_InteractableObject>();
            io.isGrabbable = true;
            io.gameObject.AddComponent<BoxCollider>();
            return io;
        }

        [Fact]
        public void SnappedObjectIgnoresPointersAndIsSolidAgainWhenTakenOut()
        {
            var zone = Scene("Shelf", g => { g.AddComponent<VRTK_SnapDropZone>(); g.AddComponent<SnapZoneLayerChanger>(); }).GetComponent<VRTK_SnapDropZone>();
            var torch = Grabbable("Torch");
            var handle = new GameObject("Handle");
            handle.transform.SetParent(torch.transform);
            handle.AddComponent<SphereCollider>().isTrigger = true;
            handle.layer = 5;

            zone.ForceSnap(torch.gameObject);
            Assert.Equal(LayerMask.NameToLayer("IgnorePointer"), torch.gameObject.layer);
            Assert.True(torch.GetComponent<BoxCollider>().isTrigger);

            torch.Grab(new GameObject("RightController"));
            Assert.Equal(0, torch.gameObject.layer);
            Assert.False(torch.GetComponent<BoxCollider>().isTrigger);
            Assert.True(handle.GetComponent<SphereCollider>().isTrigger);
            Assert.Equal(5, handle.layer);
        }

        [Fact]
        public void PermanentSnapZoneRespawnsItsObjectWhenTakenOut()
        {
            var prefab = Grabbable("Axe");
            var rack = Scene("Rack", g =>
            {
                new GameObject("Zone").transform.SetParent(g.transform);
                g.transform.GetChild(0).gameObject.AddComponent<VRTK_SnapDropZone>();
                g.AddComponent<SnapZonePermanentObject>().defaultSnappedObject = prefab.gameObject;
            });
            var zone = rack.GetComponentInChildren<VRTK_SnapDropZone>();
            var first = zone.GetCurrentSnappedObject();
            Assert.Equal("Axe(Clone)", first.name);

            var hand = new GameObject("LeftController");
            first.GetComponent<VRTK_InteractableObject>().Grab(hand);
            Assert.True(first.GetComponent<VRTK_InteractableObject>().IsGrabbed());
            Assert.NotNull(zone.GetCurrentSnappedObject());
            Assert.NotEqual(first, zone.GetCurrentSnappedObject());
        }

        [Fact]
        public void SingleKeptObjectReturnsToItsZoneOnReleaseAndSnapTestSnapsAndUnsnaps()
        {
            var prefab = Grabbable("Map");
            var rack = Scene("MapHolder", g =>
            {
                g.AddComponent<VRTK_SnapDropZone>();
                var permanent = g.AddComponent<SnapZonePermanentObject>();
                permanent.defaultSnappedObject = prefab.gameObject;
                permanent.keepSingleObject = true;
            });
            var zone = rack.GetComponent<VRTK_SnapDropZone>();
            var map = zone.GetCurrentSnappedObject().GetComponent<VRTK_InteractableObject>();
            map.Grab(new GameObject("RightController"));
            Assert.Null(zone.GetCurrentSnappedObject());
            map.Ungrab();
            Assert.Equal(map.gameObject, zone.GetCurrentSnappedObject());
            Assert.Equal(zone, map.GetStoredSnapDropZone());

            var test = Scene("TestZone", g => { g.AddComponent<VRTK_SnapDropZone>(); g.AddComponent<SnapTest>(); });
            var cup = new GameObject("Cup");
            test.GetComponent<SnapTest>().go = cup;
            UnityHost.Step();
            Assert.Equal(cup, test.GetComponent<VRTK_SnapDropZone>().GetCurrentSnappedObject());
            test.GetComponent<SnapTest>().go = null;
            UnityHost.Step();
            Assert.Null(test.GetComponent<VRTK_SnapDropZone>().GetCurrentSnappedObject());
        }

        class SavedCrate : Savable
        {
            public override string RecordData() => "";
            public override void RestoreData(string data) { }
        }

        [Fact]
        public void TemporaryItemIsNeverSavedAndGoesAwayWhenReleased()
        {
            var flare = Scene("Flare", g =>
            {
                g.AddComponent<SavedCrate>();
                g.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
                g.AddComponent<DestroyOnUngrab>();
            });
            UnityHost.Step();
            Assert.Null(flare.GetComponent<Savable>());

            var io = flare.GetComponent<VRTK_InteractableObject>();
            io.Grab(new GameObject("RightController"));
            UnityHost.Run(0.5f);
            Assert.True(flare);
            io.Ungrab();
            UnityHost.Run(0.2f);
            Assert.False(flare);
        }

        [Fact]
        public void PerformTriggersInvokeTheirEventsOnContactCreateDestroyKeyAndRaycastHit()
        {
            var heard = new List<string>();
            var pad = Scene("PressurePad", g =>
            {
                g.transform.position = Vector3.up * 10f;
                g.AddComponent<BoxCollider>().isTrigger = true;
                var contact = g.AddComponent<PerformOnContact>();
                contact.mode = ContactMode.Trigger;
                contact.targetTag = "Player";
                contact.onContactStartAction.AddListener(o => heard.Add("enter " + o.name));
                contact.onContactStopAction.AddListener(o => heard.Add("exit " + o.name));
                var created = g.AddComponent<PerformOnCreate>();
                created.action.AddListener(() => heard.Add("created"));
                var destroyed = g.AddComponent<PerformOnDestroy>();
                destroyed.mode = PerformOnDestroy.DestroyMode.OnDestroy;
                destroyed.action.AddListener(() => heard.Add("destroyed"));
                var key = g.AddComponent<PerformOnKeyPress>();
                key.keyCode = KeyCode.F;
                key.action.AddListener(() => heard.Add("key"));
            });
            var player = new GameObject("Player") { tag = "Player" }.AddComponent<BoxCollider>();
            var crate = new GameObject("Crate").AddComponent<BoxCollider>();
            UnityHost.Contact(pad.GetComponent<Collider>(), crate);
            UnityHost.Contact(pad.GetComponent<Collider>(), player);
            UnityHost.Contact(pad.GetComponent<Collider>(), player, "Exit");
            UnityHost.Press("F");
            UnityHost.Step();

            var camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.transform.position = Vector3.down * 10f;
            var target = new GameObject("Target").AddComponent<BoxCollider>();
            target.transform.position = new Vector3(0f, -10f, 5f);
            var clicker = Make<PerformOnRaycastHit>();
            clicker.layers = 1;
            clicker.actionGO.AddListener(o => heard.Add("hit " + o.name));
            clicker.action.AddListener(p => heard.Add("at " + p.z));
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            UnityHost.Press("Mouse0");
            UnityHost.Step();
            Object.Destroy(pad);
            UnityHost.Step();

            Assert.Equal(new[] { "created", "enter Player", "exit Player", "key", "at 4.5", "hit Target", "destroyed" }, heard);
        }

        [Fact]
        public void StateSyncSwitchesObjectsWithAGameEventAndWithAnotherObjectsActiveState()
        {
            var lamp = new GameObject("Lamp");
            var light = Make<InteractableButton>();
            var sync = Scene("NightSwitch", g =>
            {
                var s = g.AddComponent<GameEventObjectStateSync>();
                s.activateEvent = GameEventType.OnLevelDidStart;
                s.deactivateEvent = GameEventType.OnLevelDidEnd;
                s.gameObjectsToSync.Add(lamp);
            });
            EventManager.ExecuteEvent(GameEventType.OnLevelDidEnd.ToString());
            Assert.False(lamp.activeSelf);
            EventManager.ExecuteEvent(GameEventType.OnLevelDidStart.ToString());
            Assert.True(lamp.activeSelf);
            Object.DestroyImmediate(sync);
            EventManager.ExecuteEvent(GameEventType.OnLevelDidEnd.ToString());
            Assert.True(lamp.activeSelf);

            var door = Scene("Door", g => g.AddComponent<ActiveStateSync>().componentsToSync.Add(light));
            door.SetActive(false);
            Assert.False(light.enabled);
            door.SetActive(true);
            Assert.True(light.enabled);
        }
    }
}
