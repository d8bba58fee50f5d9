/*
 * Drives each survival tool through the same path a player takes. The tool's components are wired
 * onto fresh GameObjects, VRTK grab, use and touch calls or simulated collider contacts are
 * applied, and the hosted loop is stepped before object state is checked. Most tests follow one
 * object through a sequence of states, so the order of calls inside a test matters: a later
 * assertion depends on the state the earlier calls left behind. Expected values such as page
 * indices, velocities, line lengths and event orders come from the wired numbers in each test.
 */
using System.Collections.Generic;
using System.Linq;
using TELVEZO.Books;
using TELVEZO.SurvivalSystem;
using UnityEngine;
using UnityEngine.UI;
using VRTK;
using VRTK.GrabAttachMechanics;
using Xunit;
using static TELVEZO.Tests.SurvivalTests;

namespace TELVEZO.Tests
{
    /// <summary>
    /// Survival system II: bow, book, building plan, fishing, crafting, vehicles and backpack, wired as prefabs.
    /// </summary>
    public class SurvivalTests2 : GameTest
    {
        /// <summary>
        /// Adds a grabbable interactable so the object can receive the Grab, Use, Touch and Untouch
        /// calls the tests make; the book, its two sides, the bow and the arrow notch all get
        /// theirs here.
        /// </summary>
        static VRTK_InteractableObject Touchable(GameObject go)
        {
            var io = go.AddComponent<VRTK_InteractableObject>();
            io.isGrabbable = true;
            return io;
        }

        /// <summary>
        /// The book starts closed with three pages. Opening needs a grab and then a use, a
        /// right-side touch turns forward, and left-side touches turn back and close the book once
        /// past the first page. Turning past the last page counts one read and leaves the book on
        /// its first page.
        /// </summary>
        [Fact]
        public void BookOpensOnUseTurnsBySidesClosesFromFirstPageAndIsReadOnce()
        {
            GameObject left = null, right = null;
            var pages = new GameObject[3];
            var book = Scene("Book", g =>
            {
                Touchable(g);
                var b = g.AddComponent<Book>();
                b.leftSide = left = Child(g, "Left");
                b.rightSide = right = Child(g, "Right");
                Touchable(left);
                Touchable(right);
                var powerBook = Child(g, "Pages").AddComponent<PowerBook>();
                for (int i = 0; i < pages.Length; i++) pages[i] = Child(powerBook.gameObject, "Page" + i);
                powerBook.pages = pages;
            }).GetComponent<Book>();
            // Counts raises of onBookReadEvent; it must stay 0 until the turn past the last page.
            int read = 0;
            book.onBookReadEvent.AddListener(() => read++);
            var hand = Hand("RightController");
            // One step lets the book's start-up run, after which the closed book is expected to
            // hide its left side and first page.
            UnityHost.Step();
            Assert.False(left.activeSelf);
            Assert.False(pages[0].activeSelf);

            var io = book.GetComponent<VRTK_InteractableObject>();
            io.Grab(hand);
            io.Use(hand);
            Assert.True(pages[0].activeSelf);
            Assert.True(left.activeSelf);

            // A turn is a touch followed by an untouch on one side's interactable; each pair
            // counts as exactly one turn in the assertions below.
            void Touch(GameObject side) { side.GetComponent<VRTK_InteractableObject>().Touch(hand); side.GetComponent<VRTK_InteractableObject>().Untouch(hand); }
            Touch(right);
            Assert.True(pages[1].activeSelf);
            // From page 1, the first left touch goes back to page 0 and the second closes the
            // book, hiding the left side and the first page again.
            Touch(left);
            Touch(left);
            Assert.Equal(PowerBook.BookState.CLOSED, book.GetComponentInChildren<PowerBook>().GetBookState());
            Assert.False(left.activeSelf);
            Assert.False(pages[0].activeSelf);

            // From closed, three right touches must reach the last page, index 2, without raising
            // the read event.
            Touch(right);
            Touch(right);
            Touch(right);
            Assert.True(pages[2].activeSelf);
            Assert.Equal(0, read);
            // One more right touch past the last page raises the read event once, hides page 2 and
            // leaves the book at its first page.
            Touch(right);
            Assert.Equal(1, read);
            Assert.False(pages[2].activeSelf);
            Assert.True(book.GetComponentInChildren<PowerBook>().IsFirstPage());
        }

        /// <summary>
        /// The notch nocks only onto a held bow. Drawing the pulling hand back scrubs the pull
        /// animation, the trigger launches the arrow, and an impact parents the arrow's holder to
        /// what it hit and stops its physics.
        /// </summary>
        [Fact]
        public void NotchNocksOnHeldBowDrawnArrowFliesAndSticksWhereItHits()
        {
            Transform nockingPoint = null;
            var bow = Scene("Bow", g =>
            {
                Touchable(g);
                var model = Child(g, "Model");
                var animation = model.AddComponent<Animation>();
                animation.AddClip(new AnimationClip(), "BowPullAnimation");
                model.AddComponent<BowAnimation>().animationTimeline = animation;
                var handle = Child(g, "Handle");
                handle.AddComponent<BoxCollider>().isTrigger = true;
                nockingPoint = Child(handle, "NockingPoint").transform;
                handle.AddComponent<BowHandle>().arrowNockingPoint = nockingPoint;
                g.AddComponent<BowAim>();
            });
            var notch = Scene("ArrowNotch", g =>
            {
                Touchable(g);
                g.AddComponent<Rigidbody>().isKinematic = true;
                g.AddComponent<SphereCollider>();
                g.AddComponent<VRTK.Highlighters.VRTK_BaseHighlighter>();
                g.AddComponent<ArrowNotch>();
                Child(g, "Arrow").AddComponent<Arrow>().gameObject.AddComponent<CapsuleCollider>();
            });
            notch.transform.position = new Vector3(0f, 0f, -0.2f);
            var arrow = notch.GetComponentInChildren<Arrow>();
            var bowHand = Hand("LeftController");
            var pullHand = Hand("RightController");
            UnityHost.Step();

            notch.GetComponent<VRTK_InteractableObject>().Grab(pullHand);
            // A contact while the bow is not yet held must not nock, so the arrow keeps its
            // original parent.
            UnityHost.Contact(notch.GetComponent<Collider>(), bow.GetComponentInChildren<BoxCollider>());
            Assert.NotEqual(nockingPoint, arrow.transform.parent);
            bow.GetComponent<VRTK_InteractableObject>().Grab(bowHand);
            // The same contact with the bow held nocks the arrow. After a step the notch object is
            // destroyed, which Unity's overloaded null comparison detects, and the arrow hangs
            // from the nocking point.
            UnityHost.Contact(notch.GetComponent<Collider>(), bow.GetComponentInChildren<BoxCollider>());
            UnityHost.Step();
            Assert.True(notch == null);
            Assert.Equal(nockingPoint, arrow.transform.parent);

            // Moving the pulling hand to z -0.3 draws the bow. The pull clip must sit at time 0.5
            // with speed 0, so it is positioned rather than played, and the arrow's local z must
            // be -0.3.
            pullHand.transform.position = new Vector3(0f, 0f, -0.3f);
            UnityHost.Step();
            var pull = bow.GetComponentInChildren<Animation>()["BowPullAnimation"];
            Assert.Equal(0.5f, pull.time, 3);
            Assert.Equal(0f, pull.speed);
            Assert.Equal(-0.3f, arrow.transform.localPosition.z, 3);

            // Pressing the trigger releases. The arrow moves under an active holder named
            // ArrowNotch whose rigidbody carries 20 along z, and the pull clip is back at time 0.
            pullHand.GetComponent<VRTK_ControllerEvents>().PressTrigger();
            var holder = arrow.transform.parent;
            Assert.Equal("ArrowNotch", holder.name);
            Assert.True(holder.gameObject.activeInHierarchy);
            Assert.Equal(20f, holder.GetComponent<Rigidbody>().velocity.z, 3);
            Assert.Equal(0f, pull.time);
            // After one step the arrow is forward of -0.3, showing the launch velocity was
            // applied.
            UnityHost.Step();
            Assert.True(arrow.transform.position.z > -0.3f);

            // The tree is only a box collider. Contact with the arrow's collider parents the
            // holder to it and makes the holder's rigidbody kinematic, so the arrow stays where it
            // hit.
            var tree = new GameObject("Tree").AddComponent<BoxCollider>();
            UnityHost.Contact(arrow.GetComponent<Collider>(), tree);
            Assert.Equal(tree.transform, holder.parent);
            Assert.True(holder.GetComponent<Rigidbody>().isKinematic);
            // A step later the highlighter must have been removed from the stuck holder.
            UnityHost.Step();
            Assert.Null(holder.GetComponent<VRTK.Highlighters.VRTK_BaseHighlighter>());
        }
    
        /// <summary>
        /// The picker shows its view only while its own plan is held, and only while the manager's
        /// setup type matches the screen's vrType. Grabbing or releasing a plan also raises
        /// OnToggleBuildingPlacement.
        /// </summary>
        [Fact]
        public void BuildingPlanRaisesItsTogglesAndItsPickerShowsOnlyForItAndTheAllowedVRMode()
        {
            var vr = Make<VRManager>();
            var placement = new List<bool>();
            // Records every placement toggle value in the order it was raised.
            EventManager.RegisterEvent<bool>("OnToggleBuildingPlacement", on => placement.Add(on));
            var plan = Holdable<ToolBuildingPlan>("BuildingPlan");
            var picker = Scene("PartPicker", g =>
            {
                var screen = g.AddComponent<BuildingPartSlotSelectScreenWithCurrency>();
                screen.viewGameobject = Child(g, "View");
                // The view can only show while this type equals the manager's current setup type;
                // switching the manager to STEAM below hides it.
                screen.vrType = VRSetupType.NONE;
            }, plan.gameObject).GetComponent<BuildingPartSlotSelectScreen>();
            var otherPlan = Holdable<ToolBuildingPlan>("OtherPlan");
            var hand = Hand("RightController");
            UnityHost.Step();
            Assert.False(picker.viewGameobject.activeSelf);

            // Holding a different plan leaves this picker hidden.
            Grab(otherPlan, hand);
            Assert.False(picker.viewGameobject.activeSelf);
            Grab(plan, hand);
            Assert.True(picker.viewGameobject.activeSelf);
            plan.GetComponent<VRTK_InteractableObject>().Ungrab();
            Assert.False(picker.viewGameobject.activeSelf);
            // The two grabs and the one release must produce exactly these four alternating values
            // between them.
            Assert.Equal(new[] { true, false, true, false }, placement);

            // With the manager on STEAM, the NONE-typed picker stays hidden even for its own plan.
            vr.currentSetupType = VRSetupType.STEAM;
            Grab(plan, hand);
            Assert.False(picker.viewGameobject.activeSelf);
        }

        /// <summary>
        /// A cast bobber stops and turns kinematic wherever it lands, and the reel turns while the
        /// line pays out. A large reel rotation brings the bobber back to the rod tip, and landing
        /// on water spawns a splash. With a fish hooked, the success slider follows the share of
        /// line reeled in until the fish reaches the tip.
        /// </summary>
        [Fact]
        public void CastBobberStopsWhereItLandsAHookedFishIsReeledInAndCaught()
        {
            Make<VRManager>();
            var splash = Prefab("Splash", g => { });
            var rod = Holdable<ToolFishingRod>("FishingRod", r =>
            {
                r.rodTip = Child(r.gameObject, "Tip").transform;
                var bobber = Child(r.rodTip.gameObject, "Bobber");
                bobber.AddComponent<Rigidbody>().isKinematic = true;
                bobber.AddComponent<SphereCollider>();
                bobber.AddComponent<FishingBobber>().waterHitVFX = splash;
                var reel = Child(r.gameObject, "Reel");
                reel.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
                reel.AddComponent<VRTK_RotateTransformGrabAttach>();
                reel.AddComponent<FishingReel>().reelSpeed = 90f;
                var indicator = Child(r.gameObject, "Indicator").AddComponent<FishingIndicator>();
                indicator.angleSlider = Child(indicator.gameObject, "Angle").AddComponent<Slider>();
                indicator.successSlider = Child(indicator.gameObject, "Success").AddComponent<Slider>();
            });
            var bobber = rod.GetComponentInChildren<FishingBobber>();
            var reel = rod.GetComponentInChildren<FishingReel>();
            var success = rod.GetComponentInChildren<FishingIndicator>().successSlider;
            var lake = Scene("Lake", g => g.AddComponent<BoxCollider>().isTrigger = true);
            // Only the lake carries the Water tag, and only its contact is expected to spawn the
            // splash.
            lake.tag = "Water";
            var rock = new GameObject("Rock").AddComponent<BoxCollider>();
            var hand = Hand("RightController");
            var reelHand = Hand("LeftController");
            // Line length is the straight distance from rod tip to bobber, compared before and
            // after reeling.
            float Line() => Vector3.Distance(rod.rodTip.position, bobber.transform.position);

            Grab(rod, hand);
            // Grabbing and then using casts; 0.3 seconds of flight pass before the bobber meets
            // the rock.
            Use(rod, hand);
            UnityHost.Run(0.3f);
            UnityHost.Contact(bobber.GetComponent<Collider>(), rock);
            // Landing freezes the bobber, and the reel has turned away from identity while the
            // line paid out.
            Assert.True(bobber.GetComponent<Rigidbody>().isKinematic);
            Assert.NotEqual(Quaternion.identity, reel.transform.localRotation);
            float landed = Line();
            // A further second must leave the line length unchanged, so a landed bobber stays put.
            UnityHost.Run(1f);
            Assert.Equal(landed, Line(), 3);
            Grab(reel, reelHand);
            // A rotation of 720 × 100 degrees must reel the whole line in, returning the bobber
            // under the rod tip; later rotations are measured from this value.
            reel.GetComponent<VRTK_RotateTransformGrabAttach>().SetRotation(720f * 100f);
            Assert.Equal(rod.rodTip, bobber.transform.parent);

            // Unuse ends the first cast so the next Use starts a new one.
            rod.GetComponent<VRTK_InteractableObject>().Unuse();
            Use(rod, hand);
            UnityHost.Run(0.5f);
            UnityHost.Contact(bobber.GetComponent<Collider>(), lake.GetComponent<Collider>());
            Assert.NotNull(GameObject.Find("Splash(Clone)"));
            Assert.True(bobber.GetComponent<Rigidbody>().isKinematic);
            landed = Line();
            var fish = new GameObject("Fish");
            fish.transform.position = bobber.transform.position;
            // Hooking starts the catch with the success slider at 0.
            bobber.HookFish(fish, fish.transform);
            Assert.Equal(0f, success.value);
            // Rotation beyond the 72,000 base is read as line taken in at 720 degrees per unit. If
            // landed is 4, adding 1,440 degrees leaves 2 units of line and sets success to 0.5.
            reel.GetComponent<VRTK_RotateTransformGrabAttach>().SetRotation(720f * 100f + 720f * landed / 2f);
            UnityHost.Step();
            Assert.Equal(landed / 2f, Line(), 3);
            Assert.Equal(0.5f, success.value, 3);
            // Adding 720 × landed reels in all of the line: success reaches 1, and the fish, now
            // under the bobber, sits at the rod tip.
            reel.GetComponent<VRTK_RotateTransformGrabAttach>().SetRotation(720f * 100f + 720f * landed);
            Assert.Equal(1f, success.value, 3);
            Assert.Equal(bobber.transform, fish.transform.parent);
            Assert.Equal(rod.rodTip.position, fish.transform.position);
        }

        /// <summary>
        /// Snapping an item into a crafting slot and grabbing it out raise the slot's added and
        /// removed events and update currentGameobject. A held hammer touching the station plays
        /// the station's craft clip.
        /// </summary>
        [Fact]
        public void CraftingStationTracksSnappedItemsAndAHammerHitPlaysItsSound()
        {
            Make<VRManager>();
            Make<SoundManager>();
            var station = Scene("Anvil", g =>
            {
                var anvil = g.AddComponent<CraftingStation>();
                anvil.craftSFX = Clip("Clang");
                anvil.currentlyCraftingImage = Child(g, "Crafting");
                anvil.currentlyCraftingImage.AddComponent<SpriteRenderer>();
                g.AddComponent<BoxCollider>();
                var slot = Child(g, "Slot");
                slot.AddComponent<VRTK_SnapDropZone>();
                slot.AddComponent<CraftingSlot>();
            }).GetComponent<CraftingStation>();
            // The crafting image's renderer starts disabled while nothing is being crafted.
            Assert.False(station.currentlyCraftingImage.GetComponent<SpriteRenderer>().enabled);
            var slot = station.GetComponentInChildren<CraftingSlot>();
            var reports = new List<string>();
            slot.OnObjectAdded += () => reports.Add("added");
            slot.OnObjectRemoved += () => reports.Add("removed");
            var ingot = Holdable<Resource>("Ingot");

            // ForceSnap places the ingot without a hand, so the added report comes from the snap
            // alone.
            slot.GetComponent<VRTK_SnapDropZone>().ForceSnap(ingot.gameObject);
            Assert.Equal(ingot.gameObject, slot.currentGameobject);
            // Taking the ingot into a hand empties the slot and reports the removal.
            Grab(ingot, Hand("LeftController"));
            Assert.Null(slot.currentGameobject);
            Assert.Equal(new[] { "added", "removed" }, reports);

            var hammer = Holdable<CraftingHammer>("Hammer");
            Grab(hammer, Hand("RightController"));
            // The hammer's collider meeting the station's collider plays craftSFX. The clip is
            // then found on an object named One shot audio, the name Unity gives the temporary
            // source that AudioSource.PlayClipAtPoint creates.
            UnityHost.Contact(hammer.GetComponent<Collider>(), station.GetComponent<Collider>());
            Assert.Equal("Clang", GameObject.Find("One shot audio").GetComponent<AudioSource>().clip.name);
        }

        /// <summary>
        /// Using a seat trigger gives the player control of the row boat and swaps the board prompt
        /// for the leave prompt, and un-using gives control back. AddSpeed pushes the boat by its
        /// acceleration, and Splash spawns the splash at the oar's location.
        /// </summary>
        [Fact]
        public void UsingTheTriggerBoardsAndLeavesTheBoatAndRowingAddsSpeedWithASplash()
        {
            // Starting to the main menu is what supplies AvatarManager.Instance and its current
            // avatar.
            StartToMainMenu();
            var avatar = AvatarManager.Instance.currentAvatar;
            avatar.AddComponent<VehicleDriver>();
            var boat = Scene("RowBoat", g =>
            {
                g.AddComponent<Rigidbody>().useGravity = false;
                var rowBoat = g.AddComponent<VehicleRowBoat>();
                rowBoat.acceleration = 2f;
                rowBoat.splashVFX = Prefab("Splash", s => { });
                // The left oar is both the splash and the speed location, one unit to the boat's
                // left.
                rowBoat.splashLocLeft = rowBoat.speedLocLeft = Child(g, "LeftOar").transform;
                rowBoat.splashLocLeft.localPosition = new Vector3(-1f, 0f, 0f);
            }).GetComponent<VehicleRowBoat>();
            var seat = Holdable<VehicleTrigger>("Seat", t =>
            {
                t.enterPrefab = Child(t.gameObject, "Board");
                t.exitPrefab = Child(t.gameObject, "Leave");
            }, boat.gameObject);
            var hand = Hand("RightController");
            Assert.True(seat.enterPrefab.activeSelf);
            Assert.False(seat.exitPrefab.activeSelf);

            Grab(seat, hand);
            Use(seat, hand);
            Assert.True(boat.isBeingControlled);
            Assert.False(seat.enterPrefab.activeSelf);
            Assert.True(seat.exitPrefab.activeSelf);

            // With acceleration 2 and gravity off, one AddSpeed gives a velocity of 2 along z, and
            // the splash clone appears at the oar's world position (-1, 0, 0).
            boat.AddSpeed(true);
            boat.Splash(true);
            Assert.Equal(2f, boat.GetComponent<Rigidbody>().velocity.z, 3);
            Assert.Equal(new Vector3(-1f, 0f, 0f), GameObject.Find("Splash(Clone)").transform.position);

            // Un-using the seat leaves the boat and shows the board prompt again.
            seat.GetComponent<VRTK_InteractableObject>().Unuse();
            Assert.False(boat.isBeingControlled);
            Assert.True(seat.enterPrefab.activeSelf);
        }

        /// <summary>
        /// Taking an item out of the backpack sets a private entry time to the current time plus
        /// itemEnterDelay; the test reads it by reflection. The event must also run without an
        /// exception once the backpack is destroyed.
        /// </summary>
        [Fact]
        public void TakingAnItemOutOfTheBackpackDelaysTheNextGoingIn()
        {
            Make<VRManager>();
            var backpack = Holdable<ToolBackpack>("Backpack", b => { b.type = ResourceType.WOOD; b.itemEnterDelay = 5f; });
            // Although the wiring sets WOOD, the test expects the type to read NONE.
            Assert.Equal(ResourceType.NONE, backpack.type);
            // Two seconds run first so that Time.time is past zero and the expected time is a real
            // offset.
            UnityHost.Run(2f);
            EventManager.ExecuteEvent("OnItemTakenFromBackpack");
            var enterTime = typeof(ToolBackpack).GetField("itemEnterTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // With itemEnterDelay 5, the entry time must be exactly now plus 5, for example 7 when
            // the event fires at time 2.
            Assert.Equal(Time.time + 5f, (float)enterTime.GetValue(backpack));
            // After destruction and a step, raising the event again must complete without an
            // exception for the test to pass.
            Object.Destroy(backpack.gameObject);
            UnityHost.Step();
            EventManager.ExecuteEvent("OnItemTakenFromBackpack");
        }
}
}
