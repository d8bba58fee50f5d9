/*
 * Tests assemble designer-style objects and check the wiring end to end: interaction triggers such
 * as trigger zones, buttons, collisions, gaze and collider selection, VRTK and holdable actions
 * turn events into ReactionType commands, destination components route them to ReactionTarget
 * objects, and Reaction components act on them by toggling objects, moving transforms, firing
 * events or showing hints. Further tests cover snap zones, temporary items, Perform* triggers and
 * objects that follow the game state, the avatar or another object. Scene builds each wired object
 * inactive and activates it last; React, Switches and Logs add reactions bound to a start and a
 * stop command, and Off makes inactive targets whose activation is the visible result.
 */
using System.Collections.Generic;
using TELVEZO.SurvivalSystem;
using TMPro;
using UnityEngine;
using VRTK;
using VRTK.Controllables.ArtificialBased;
using VRTK.GrabAttachMechanics;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// Designer wiring: triggers sending commands to reactions, holdable items, snap zones, Perform* triggers and
    /// state sync, as a scene holds them.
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

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        static T React<T>(GameObject g, ReactionType start = ReactionType.Start, ReactionType stop = ReactionType.Stop) where T : Reaction
        {
            var reaction = g.AddComponent<T>();
            // Each reaction holds the command that starts it and the one that stops it; with
            // ReactionType.None as the stop, the switch test shows each start command toggling the
            // reaction instead.
            reaction.startInteractionCommand = start;
            reaction.stopInteractionCommand = stop;
            return reaction;
        }

        /// <summary>
        /// Start turns the target on and Stop turns it off, as the trigger and collision tests
        /// observe.
        /// </summary>
        static void Switches(GameObject g, GameObject target, ReactionType start = ReactionType.Start, ReactionType stop = ReactionType.Stop) =>
            React<ReactionActivateObjects>(g, start, stop).objectsToToggle.Add(target);

        /// A reaction that writes "name start" / "name stop" when its commands arrive.
        static void Logs(GameObject g, List<string> heard, string name, ReactionType start = ReactionType.Start, ReactionType stop = ReactionType.Stop)
        {
            var reaction = React<ReactionUnityEvent>(g, start, stop);
            reaction.actionStart.AddListener(() => heard.Add(name + " start"));
            reaction.actionStop.AddListener(() => heard.Add(name + " stop"));
        }

        /// <summary>
        /// Targets start inactive so that a reaction switching them on is the visible outcome.
        /// </summary>
        static GameObject Off(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// A game state in which a game and a level are being played.
        class Playing : BaseGameState
        {
            /// <summary>
            /// Sets both protected flags marking a game and a level in progress; the button test
            /// shows commands ignored until such a state is current.
            /// </summary>
            public override void InitState() { _isPlayingGame = _isPlayingLevel = true; }
        }

        /// A GameManager left out of its own start-up, in the given state (none: no game, no level).
        static GameManager Game(bool playing)
        {
            var game = Make<GameManager>();
            // Disabling it right after AddComponent keeps Unity from calling its Start and Update;
            // Awake has already run.
            game.enabled = false;
            if (playing) game.ChangeGameState(game.gameObject.AddComponent<Playing>());
            return game;
        }

        static VRTK_InteractableObject Grabbable(string name)
        {
            var io = new GameObject(name).AddComponent<VRTK_InteractableObject>();
            io.isGrabbable = true;
            // The box collider is the one whose trigger flag and layer the snap-zone tests watch.
            io.gameObject.AddComponent<BoxCollider>();
            return io;
        }

        [Fact]
        public void TriggerZoneSendsStartAndStopToItsOwnTheVisitorsAndListedReactions()
        {
            var lamp = Off("Lamp");
            var siren = Off("Siren");
            // The alarm gets only a reaction, yet a ReactionTarget is found on it, so that
            // component comes along with the reaction.
            var alarm = Scene("Alarm", g => Switches(g, siren)).GetComponent<ReactionTarget>();
            var heard = new List<string>();
            var player = Scene("Player", g => { g.tag = "Player"; g.AddComponent<BoxCollider>(); Logs(g, heard, "player"); });
            var gate = Scene("Gate", g =>
            {
                g.AddComponent<BoxCollider>().isTrigger = true;
                Switches(g, lamp);
                // Three destinations: the gate itself through includeSelf, the alarm listed in
                // targetGameobjects, and, through ReactionDestinationOther, whatever entered.
                var targets = g.AddComponent<ReactionDestinationTargetObjects>();
                targets.includeSelf = true;
                targets.targetGameobjects.Add(alarm);
                g.AddComponent<ReactionDestinationOther>();
                g.AddComponent<InteractOnTrigger>();
            }).GetComponent<Collider>();
            var crate = new GameObject("Crate").AddComponent<BoxCollider>();

            // An untagged crate leaves the lamp off; the player entering turns on the lamp and the
            // alarm's siren and logs start on the player, and leaving turns both off and logs
            // stop.
            UnityHost.Contact(gate, crate);
            Assert.False(lamp.activeSelf);
            UnityHost.Contact(gate, player.GetComponent<Collider>());
            Assert.True(lamp.activeSelf && siren.activeSelf);
            UnityHost.Contact(gate, player.GetComponent<Collider>(), "Exit");
            Assert.False(lamp.activeSelf || siren.activeSelf);
            Assert.Equal(new[] { "player start", "player stop" }, heard);
        }

        [Fact]
        public void CommandsWaitForALevelToggleWithoutAStopCommandAndFollowVrModes()
        {
            var lamp = Off("Lamp");
            var vrLamp = Off("VRLamp");
            var game = Game(false);
            var vr = Make<VRManager>();
            Scene("Switch", g =>
            {
                // Both reactions answer Use with no stop command, so each Use toggles them; the
                // VR-only one also needs the current setup to be listed in vrModes.
                Switches(g, lamp, ReactionType.Use, ReactionType.None);
                var vrOnly = React<ReactionActivateObjects>(g, ReactionType.Use, ReactionType.None);
                vrOnly.objectsToToggle.Add(vrLamp);
                vrOnly.vrModes = new[] { VRSetupType.STEAM };
                var button = g.AddComponent<InteractOnButton>();
                button.keepInteractionOn = true;
                button.interactStartCommand = ReactionType.Use;
                button.interactStopCommand = ReactionType.None;
            });
            // A full press and release, each followed by a frame, so every call gives the button
            // one fresh press.
            void Press() { UnityHost.Press("E"); UnityHost.Step(); UnityHost.Release("E"); UnityHost.Step(); }

            // Trace: with no level in play the press does nothing; in the Playing state it turns
            // the lamp on but not vrLamp, as the setup is not STEAM; after switching to STEAM the
            // third press toggles the lamp off and vrLamp on.
            Press();
            Assert.False(lamp.activeSelf);
            game.ChangeGameState(game.gameObject.AddComponent<Playing>());
            Press();
            Assert.True(lamp.activeSelf);
            Assert.False(vrLamp.activeSelf);
            vr.currentSetupType = VRSetupType.STEAM;
            Press();
            Assert.False(lamp.activeSelf);
            Assert.True(vrLamp.activeSelf);
        }

        [Fact]
        public void CollisionsStartOnlyFromTaggedVisitorsHitAtSpeed()
        {
            var bell = Off("Bell");
            var gong = Scene("Gong", g =>
            {
                g.AddComponent<BoxCollider>();
                g.AddComponent<Rigidbody>().useGravity = false;
                Switches(g, bell);
                g.AddComponent<InteractOnCollision>();
            });
            var player = new GameObject("Player") { tag = "Player" }.AddComponent<BoxCollider>();
            var rock = new GameObject("Rock").AddComponent<BoxCollider>();
            UnityHost.Step();
            var body = gong.GetComponent<Rigidbody>();

            // Trace: at 0.5 m/s the tagged player does not trigger; at 2 m/s an untagged rock does
            // not either; at 2 m/s the player does, and its exit stops the reaction, turning the
            // bell off.
            body.velocity = Vector3.forward * 0.5f;
            UnityHost.Contact(gong.GetComponent<Collider>(), player);
            Assert.False(bell.activeSelf);
            body.velocity = Vector3.forward * 2f;
            UnityHost.Contact(gong.GetComponent<Collider>(), rock);
            Assert.False(bell.activeSelf);
            UnityHost.Contact(gong.GetComponent<Collider>(), player);
            Assert.True(bell.activeSelf);
            UnityHost.Contact(gong.GetComponent<Collider>(), player, "Exit");
            Assert.False(bell.activeSelf);
        }

        [Fact]
        public void LookingAtAChestShowsItsKeyHintTheKeyOpensItAndGazeOrNearnessSelectsOthers()
        {
            var hint = Scene("Hint", g => { g.AddComponent<HintView>().isGlobal = true; Child(g, "Text").AddComponent<TextMeshProUGUI>(); });
            var lid = Off("Lid");
            var label = Off("Label");
            var chest = Scene("Chest", g =>
            {
                // The chest lies 5 m ahead of a camera at the origin with default rotation and the
                // painting 5 m behind, so turning the camera 180 degrees about Y switches which
                // one the gaze hits.
                g.transform.position = new Vector3(0f, 0f, 5f);
                g.AddComponent<BoxCollider>();
                Switches(g, lid, ReactionType.Use, ReactionType.None);
                var button = g.AddComponent<InteractOnButton>();
                button.actionHint = "Open";
                button.interactStartCommand = ReactionType.Use;
            });
            Scene("Painting", g =>
            {
                g.transform.position = new Vector3(0f, 0f, -5f);
                g.AddComponent<BoxCollider>();
                Switches(g, label, ReactionType.LookAt, ReactionType.UnLookAt);
                var gaze = g.AddComponent<InteractOnRaycast>();
                gaze.interactStartCommand = ReactionType.LookAt;
                gaze.interactStopCommand = ReactionType.UnLookAt;
            });
            var eyes = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // A mask of 1 selects only layer 0, the Default layer all these objects sit on.
            Make<InteractSelectorRaycast>().layers = 1;

            // Looking at the chest shows its actionHint on the global hint view; E then opens the
            // lid; looking away hides the hint while the painting's LookAt turns its label on.
            UnityHost.Step();
            Assert.True(hint.activeSelf);
            Assert.Equal("Open", hint.GetComponentInChildren<TMP_Text>().text);
            UnityHost.Press("E");
            UnityHost.Step();
            Assert.True(lid.activeSelf);
            eyes.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            UnityHost.Step();
            Assert.False(hint.activeSelf);
            Assert.True(label.activeSelf);

            var sign = Off("Sign");
            var post = Scene("Post", g => { g.AddComponent<BoxCollider>(); Switches(g, sign, ReactionType.LookAt, ReactionType.UnLookAt); g.AddComponent<InteractOnRaycast>().interactStartCommand = ReactionType.LookAt; g.GetComponent<InteractOnRaycast>().interactStopCommand = ReactionType.UnLookAt; });
            // Overlap with the reach trigger selects the post as the gaze did, switching its sign
            // on, and its exit switches it off.
            var reach = Scene("Reach", g => { g.AddComponent<SphereCollider>().isTrigger = true; g.AddComponent<InteractSelectorCollider>(); }).GetComponent<Collider>();
            UnityHost.Contact(reach, post.GetComponent<Collider>());
            Assert.True(sign.activeSelf);
            UnityHost.Contact(reach, post.GetComponent<Collider>(), "Exit");
            Assert.False(sign.activeSelf);
        }

        [Fact]
        public void GrabsControlLimitsAndAnimationEndsSendCommands()
        {
            var heard = new List<string>();
            var hand = new GameObject("RightController");
            var lantern = Scene("Lantern", g =>
            {
                Logs(g, heard, "lantern");
                g.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
                var action = g.AddComponent<InteractOnVRTKAction>();
                action.startTypeVRTK = VRTKActionType.OnGrab;
                action.stopTypeVRTK = VRTKActionType.OnUngrab;
            }).GetComponent<VRTK_InteractableObject>();
            var valve = Scene("Valve", g =>
            {
                Logs(g, heard, "valve");
                g.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
                g.AddComponent<VRTK_ArtificialRotator>();
                g.AddComponent<VRTK_ControlAnimationGrabAttach>();
                g.AddComponent<InteractOnVRTKControlObjectAction>();
            });
            UnityHost.Step();
            var dial = valve.GetComponent<VRTK_ArtificialRotator>();

            // The lantern logs start on grab and stop on release; the valve is turned to 180 while
            // free, then grabbed, turned to 0 and back to 180, and its grab animation set to its
            // last frame, which together give the three valve entries in the listed order.
            lantern.Grab(hand);
            lantern.Ungrab();
            dial.SetValue(180f);
            valve.GetComponent<VRTK_InteractableObject>().Grab(hand);
            dial.SetValue(0f);
            dial.SetValue(180f);
            valve.GetComponent<VRTK_ControlAnimationGrabAttach>().SetFrame(1f);
            Assert.Equal(new[] { "lantern start", "lantern stop", "valve stop", "valve start", "valve start" }, heard);
        }

        [Fact]
        public void DoorsTurnAndDrawersSlideOverTheirCurvesAndReportTheirLimits()
        {
            var heard = new List<string>();
            var door = Scene("Door", g =>
            {
                var hinge = React<ReactionSimpleRotator>(g);
                hinge.end = 90f;
                hinge.axis = Vector3.up;
                hinge.accelCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
                Logs(g, heard, "door", ReactionType.Use, ReactionType.UnUse);
                var limits = g.AddComponent<InteractOnControlObjectAction>();
                limits.interactStartCommand = ReactionType.Use;
                limits.interactStopCommand = ReactionType.UnUse;
            });
            Rigidbody drawer = null;
            var cabinet = Scene("Cabinet", g =>
            {
                // The drawer child moves through its kinematic Rigidbody, so its world position is
                // what gets checked.
                drawer = Child(g, "Drawer").AddComponent<Rigidbody>();
                drawer.isKinematic = true;
                var slide = React<ReactionSimpleTranslator>(g);
                slide.rigidbody = drawer;
                slide.start = Vector3.zero;
                slide.end = new Vector3(0f, 0f, 0.5f);
                slide.duration = 2f;
                slide.accelCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            });
            UnityHost.Step();

            door.GetComponent<ReactionTarget>().React(ReactionType.Start);
            cabinet.GetComponent<ReactionTarget>().React(ReactionType.Start);
            UnityHost.Run(0.5f);
            // With linear curves, after 0.5 s the door is expected about halfway to 90 degrees and
            // the drawer at a quarter of its 2 s travel, 0.5 × 0.5 / 2 = 0.125 m; after 2.1 s both
            // are at their ends.
            Assert.InRange(door.transform.localEulerAngles.y, 40f, 50f);
            Assert.InRange(drawer.position.z, 0.1f, 0.15f);
            UnityHost.Run(1.6f);
            Assert.InRange(door.transform.localEulerAngles.y, 89.9f, 90.1f);
            Assert.InRange(drawer.position.z, 0.49f, 0.51f);
            // Stop turns the door back to 0 within 1.1 s; its limit trigger sends Use on reaching
            // the open end and UnUse on returning, logged as door start and door stop.
            door.GetComponent<ReactionTarget>().React(ReactionType.Stop);
            UnityHost.Run(1.1f);
            Assert.InRange(door.transform.localEulerAngles.y, -0.1f, 0.1f);
            Assert.Equal(new[] { "door start", "door stop" }, heard);
        }

        [Fact]
        public void ReactionsTriggerAnimationsRunDelayedEventsCollectPowerupsAndBreak()
        {
            var heard = new List<string>();
            var shards = new GameObject("Shards");
            var gem = Off("Gem");
            var box = Scene("Box", g =>
            {
                g.AddComponent<Animator>();
                var shake = React<ReactionAnimationTrigger>(g);
                shake.triggerName = "Shake";
                shake.isBoolParameter = true;
                var later = React<ReactionUnityEvent>(g);
                later.delayStart = 1f;
                later.delayStop = 0.5f;
                later.actionStart.AddListener(() => heard.Add("start"));
                later.actionStop.AddListener(() => heard.Add("stop"));
                var breaks = React<ReactionBreakable>(g, ReactionType.Use, ReactionType.None);
                breaks.fragments = shards;
                breaks.containedObject = gem;
                breaks.removeTimeMin = 2f;
                breaks.removeTimeMax = 3f;
                gem.transform.SetParent(g.transform);
            });
            var target = box.GetComponent<ReactionTarget>();

            // Trace: Start at 0 s sets Shake and, with a 1 s delay, is due to log start at 1 s;
            // Stop at 0.5 s clears Shake and is due at 1 s; Start again at 1.5 s is due at 2.5 s.
            // By 2.6 s only one start is heard, after the stop, so the first pending start never
            // runs.
            target.React(ReactionType.Start);
            Assert.True(box.GetComponent<Animator>().GetBool(Animator.StringToHash("Shake")));
            UnityHost.Run(0.5f);
            target.React(ReactionType.Stop);
            Assert.False(box.GetComponent<Animator>().GetBool(Animator.StringToHash("Shake")));
            UnityHost.Run(1f);
            target.React(ReactionType.Start);
            UnityHost.Run(1.1f);
            Assert.Equal(new[] { "stop", "start" }, heard);

            // Use breaks the box: a Shards clone appears at its position, the box goes inactive,
            // and the gem it held stays active in the hierarchy, so it no longer hangs under the
            // box; the fragments are gone once 3.1 s pass, beyond removeTimeMax.
            target.React(ReactionType.Use);
            var fragments = GameObject.Find("Shards(Clone)");
            Assert.Equal(box.transform.position, fragments.transform.position);
            Assert.False(box.activeSelf);
            Assert.True(gem.activeInHierarchy);
            UnityHost.Run(3.1f);
            Assert.False(fragments);

            // With a PlayerStatusManager present, collecting marks the medkit Collected, hides its
            // model at once and destroys the object by the next frame.
            Make<PlayerStatusManager>();
            var medkit = Scene("Medkit", g => { g.AddComponent<PowerUp>(); React<ReactionCollectPowerup>(g); Child(g, "Model"); });
            medkit.GetComponent<ReactionTarget>().React(ReactionType.Start);
            Assert.Equal(PowerupState.Collected, medkit.GetComponent<PowerUp>().state);
            Assert.False(medkit.transform.GetChild(0).gameObject.activeSelf);
            UnityHost.Step();
            Assert.False(medkit);
        }

        [Fact]
        public void HintsShowOnTheirViewOrTooltipUpToMaxShowsUnlessTurnedOffInSettings()
        {
            var sign = Scene("Sign", g =>
            {
                var hint = React<ReactionShowHint>(g, ReactionType.Use, ReactionType.None);
                hint.defaultHintText = "Read me";
                hint.maxShows = 2;
                Child(g, "View").AddComponent<TextMeshProUGUI>().gameObject.AddComponent<HintView>();
            });
            var view = sign.GetComponentInChildren<HintView>(true);
            var target = sign.GetComponent<ReactionTarget>();
            // Uses flip the view: shown, hidden, shown, hidden; the fifth would be a third
            // showing, which maxShows 2 refuses, so the view stays hidden.
            target.React(ReactionType.Use);
            Assert.True(view.gameObject.activeSelf);
            Assert.Equal("Read me", view.hintText.text);
            target.React(ReactionType.Use);
            Assert.False(view.gameObject.activeSelf);
            target.React(ReactionType.Use);
            target.React(ReactionType.Use);
            target.React(ReactionType.Use);
            Assert.False(view.gameObject.activeSelf);

            Make<VRManager>().currentSetupType = VRSetupType.STEAM;
            var settings = Make<SettingsManager>();
            var showHints = Child(settings.gameObject, "ShowHints").AddComponent<GameSetting>();
            showHints.settingName = "showHelpHints";
            var torch = Scene("Torch", g =>
            {
                var hint = React<ReactionShowHint>(g, ReactionType.Use, ReactionType.UnUse);
                hint.hintGrabbed = "Use to light";
                hint.canDisableFromSettings = true;
                g.AddComponent<Rigidbody>();
                g.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
                g.AddComponent<VRTK_BaseGrabAttach>();
                g.AddComponent<HoldableObject>();
                g.AddComponent<HoldableObject_ActionsVRTK>();
                Child(g, "Tooltip").AddComponent<VRTooltip>();
            });
            var tooltip = torch.GetComponentInChildren<VRTooltip>(true);
            torch.GetComponent<VRTK_InteractableObject>().Grab(new GameObject("RightController"));
            // In the STEAM setup the hint of a held torch goes to its tooltip; with showHelpHints
            // at its initial value the Use shows nothing, and after SetBool(true) the tooltip
            // appears with the hintGrabbed text.
            torch.GetComponent<ReactionTarget>().React(ReactionType.Use);
            Assert.False(tooltip.gameObject.activeSelf);
            showHints.SetBool(true);
            torch.GetComponent<ReactionTarget>().React(ReactionType.Use);
            Assert.True(tooltip.gameObject.activeSelf);
            Assert.Equal("Use to light", tooltip.displayText);
        }

        [Fact]
        public void HeldItemIsGrabbedUsedPickedUpAndHitsWithSoundEffectAndHaptics()
        {
            var heard = new List<string>();
            var hand = new GameObject("RightController");
            hand.AddComponent<VRTK_ControllerEvents>();
            // The hand sits at x 2 and is registered as the right controller, whose haptic
            // strength is read at the end.
            hand.transform.position = new Vector3(2f, 0f, 0f);
            Make<VRManager>().controllerRight = hand;
            Make<SoundManager>();
            var sparks = new GameObject("Sparks");
            var axe = Scene("Axe", g =>
            {
                g.AddComponent<BoxCollider>();
                g.AddComponent<Rigidbody>().useGravity = false;
                g.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
                g.AddComponent<VRTK_BaseGrabAttach>().rightSnapHandle = Child(g, "Grip").transform;
                var holdable = g.AddComponent<HoldableObject>();
                holdable.hitSFX = AudioClip.Create("Clang", 500, 1, 1000, false);
                holdable.hitVFX = sparks;
                g.AddComponent<HoldableObject_ActionsVRTK>();
                g.AddComponent<HoldableObject_Actions>();
                Logs(g, heard, "axe");
                var uses = g.AddComponent<InteractOnHoldableObjectAction>();
                uses.startTyp = HoldableObjectActionType.Use;
                uses.stopType = HoldableObjectActionType.UnUse;
            });
            var holdable = axe.GetComponent<HoldableObject>();
            holdable.OnObjectPickedUp += () => heard.Add("picked up");
            var io = axe.GetComponent<VRTK_InteractableObject>();
            var wall = new GameObject("Wall").AddComponent<BoxCollider>();

            // Grabbing sets isHeld, and after one frame the axe sits exactly on the hand, as the
            // grip child is at the axe's origin.
            io.Grab(hand);
            Assert.True(holdable.isHeld);
            UnityHost.Step();
            Assert.Equal(hand.transform.position, axe.transform.position);
            // Use and Unuse reach the axe's reaction as start and stop through
            // InteractOnHoldableObjectAction; the Pickup command raises OnObjectPickedUp.
            io.Use(hand);
            io.Unuse();
            axe.GetComponent<ReactionTarget>().React(ReactionType.Pickup);
            // A hit at rest spawns sparks but plays no sound, One shot audio being the name Unity
            // gives a PlayClipAtPoint object; after leaving the wall and 3 s passing, a 3 m/s hit
            // plays the clip and sets haptic strength 1 on the hand.
            UnityHost.Contact(axe.GetComponent<Collider>(), wall);
            Assert.NotNull(GameObject.Find("Sparks(Clone)"));
            Assert.Null(GameObject.Find("One shot audio"));
            UnityHost.Contact(axe.GetComponent<Collider>(), wall, "Exit");
            UnityHost.Run(3f);
            axe.GetComponent<Rigidbody>().velocity = Vector3.right * 3f;
            UnityHost.Contact(axe.GetComponent<Collider>(), wall);
            Assert.NotNull(GameObject.Find("One shot audio"));
            Assert.Equal(1f, hand.GetComponent<VRTK_ControllerEvents>().hapticStrength);
            io.Ungrab();
            Assert.False(holdable.isHeld);
            Assert.Equal(new[] { "axe start", "axe stop", "picked up" }, heard);
        }

        [Fact]
        public void ObjectsFollowTheGameStateAndTheAvatarAndPlayerCommandsReachTheAvatar()
        {
            var game = Game(false);
            var hud = new GameObject("LevelHud");
            Scene("HudSync", g => g.AddComponent<GameStateObjectStateSync>().gameObjectsToSync.Add(hud));
            UnityHost.Step();
            // With a GameManager in no game, the HUD is off after a frame; level start and end
            // events switch it on and off.
            Assert.False(hud.activeSelf);
            EventManager.ExecuteEvent(GameEventType.OnLevelDidStart.ToString());
            Assert.True(hud.activeSelf);
            EventManager.ExecuteEvent(GameEventType.OnLevelDidEnd.ToString());
            Assert.False(hud.activeSelf);
            game.ChangeGameState(game.gameObject.AddComponent<Playing>());
            var menu = Off("GameMenu");
            // activateOnGameStarted is set after activation; the next frame, with a game in
            // progress, turns the menu on.
            Scene("MenuSync", g => g.AddComponent<GameStateObjectStateSync>().gameObjectsToSync.Add(menu)).GetComponent<GameStateObjectStateSync>().activateOnGameStarted = true;
            UnityHost.Step();
            Assert.True(menu.activeSelf);

            GameObject avatar = null;
            var heard = new List<string>();
            Scene("AvatarManager", g =>
            {
                var avatars = g.AddComponent<AvatarManager>();
                Child(g, "AvatarSetup").AddComponent<AvatarSetup>();
                avatars.gameInitLocation = g.transform;
                // The avatar doubles as a reaction target that logs start and stop.
                avatars.sceneAvatars.Add(avatar = Child(g, "Avatar"));
                Logs(avatar, heard, "avatar");
            });
            var crosshair = Off("Crosshair");
            Scene("CrosshairSync", g => g.AddComponent<AvatarActiveStateSync>().gameObjectsToSync.Add(crosshair));
            var trap = Scene("Trap", g => { g.AddComponent<BoxCollider>().isTrigger = true; g.AddComponent<ReactionDestinationPlayer>(); g.AddComponent<InteractOnTrigger>(); });
            UnityHost.Step();
            Assert.True(crosshair.activeSelf);
            // The trap's player destination routes the command to the scene avatar, so a
            // Player-tagged visitor makes the avatar log start.
            UnityHost.Contact(trap.GetComponent<Collider>(), new GameObject("Visitor") { tag = "Player" }.AddComponent<BoxCollider>());
            Assert.Equal(new[] { "avatar start" }, heard);
            // The crosshair follows the avatar's active state, going off a frame after the avatar
            // is deactivated.
            avatar.SetActive(false);
            UnityHost.Step();
            Assert.False(crosshair.activeSelf);
        }

        [Fact]
        public void SnappedObjectIgnoresPointersAndIsSolidAgainWhenTakenOut()
        {
            var zone = Scene("Shelf", g => { g.AddComponent<VRTK_SnapDropZone>(); g.AddComponent<SnapZoneLayerChanger>(); }).GetComponent<VRTK_SnapDropZone>();
            var torch = Grabbable("Torch");
            var handle = new GameObject("Handle");
            handle.transform.SetParent(torch.transform);
            handle.AddComponent<SphereCollider>().isTrigger = true;
            // The handle is a trigger on layer 5 before snapping, and both must be unchanged once
            // the torch is taken out.
            handle.layer = 5;

            // Snapping moves the torch to IgnorePointer and makes its collider a trigger; grabbing
            // it back gives layer 0 and a solid collider.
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
                // The permanent object is a prefab; at start its clone, Axe(Clone), fills the
                // child snap zone, and taking it out fills the zone with a new clone.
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
                // With keepSingleObject the taken map leaves the zone empty, and releasing it
                // snaps the same object back, with the zone stored on it.
                permanent.keepSingleObject = true;
            });
            var zone = rack.GetComponent<VRTK_SnapDropZone>();
            var map = zone.GetCurrentSnappedObject().GetComponent<VRTK_InteractableObject>();
            map.Grab(new GameObject("RightController"));
            Assert.Null(zone.GetCurrentSnappedObject());
            map.Ungrab();
            Assert.Equal(map.gameObject, zone.GetCurrentSnappedObject());
            Assert.Equal(zone, map.GetStoredSnapDropZone());

            // SnapTest snaps whatever go holds on the next frame and unsnaps once go is null.
            var test = Scene("TestZone", g => { g.AddComponent<VRTK_SnapDropZone>(); g.AddComponent<SnapTest>(); });
            var cup = new GameObject("Cup");
            test.GetComponent<SnapTest>().go = cup;
            UnityHost.Step();
            Assert.Equal(cup, test.GetComponent<VRTK_SnapDropZone>().GetCurrentSnappedObject());
            test.GetComponent<SnapTest>().go = null;
            UnityHost.Step();
            Assert.Null(test.GetComponent<VRTK_SnapDropZone>().GetCurrentSnappedObject());
        }

        /// <summary>
        /// A minimal Savable whose presence is checked after DestroyOnUngrab starts.
        /// </summary>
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
            // By the first frame the Savable is gone, so the item is never saved; it survives half
            // a second in hand and is gone within 0.2 s of release.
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
                // The pad sits 10 m up, away from the raycast setup below it.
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
            // Expected entries so far: created on activation, nothing for the untagged crate,
            // enter and exit for the player, then key for F.
            UnityHost.Contact(pad.GetComponent<Collider>(), crate);
            UnityHost.Contact(pad.GetComponent<Collider>(), player);
            UnityHost.Contact(pad.GetComponent<Collider>(), player, "Exit");
            UnityHost.Press("F");
            UnityHost.Step();

            var camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // The camera 10 m down looks along +z at a unit box centred 5 m ahead, so the ray from
            // the screen centre hits its near face at z 4.5.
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
            // Destroy takes effect at the end of the frame, so destroyed appears after the next
            // step, last in the list.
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
            // OnLevelDidEnd turns the lamp off and OnLevelDidStart on; once the sync object is
            // destroyed, a level end leaves the lamp on.
            EventManager.ExecuteEvent(GameEventType.OnLevelDidEnd.ToString());
            Assert.False(lamp.activeSelf);
            EventManager.ExecuteEvent(GameEventType.OnLevelDidStart.ToString());
            Assert.True(lamp.activeSelf);
            Object.DestroyImmediate(sync);
            EventManager.ExecuteEvent(GameEventType.OnLevelDidEnd.ToString());
            Assert.True(lamp.activeSelf);

            // ActiveStateSync mirrors the door's active state into the button component's enabled
            // flag.
            var door = Scene("Door", g => g.AddComponent<ActiveStateSync>().componentsToSync.Add(light));
            door.SetActive(false);
            Assert.False(light.enabled);
            door.SetActive(true);
            Assert.True(light.enabled);
        }
    }
}
