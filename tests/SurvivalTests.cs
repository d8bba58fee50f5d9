/*
 * Builds survival objects in code and plays interactions through them. These cover striking rocks
 * for sparks that light fuel, fire spreading and burning out, harvesting rocks, trees and animals,
 * drinking and eating at the mouth, the VRTK and reaction bridges of holdable items, splitting
 * wood, and the flare gun. Scene and Prefab wire inspector fields on inactive objects so that
 * Awake sees them. Prefabs stay under an inactive holder, so only their clones run. Holdable adds
 * the VRTK parts a holdable item needs, Grab, Use and Hit drive the interactions, and
 * UnityHost.Run and Step move time so that timers and end-of-frame destroys take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELVEZO.SurvivalSystem;
using UnityEngine;
using VRTK;
using VRTK.GrabAttachMechanics;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// Survival system I: tools and harvesting, raw materials, fire, food and the flare gun, wired as prefabs.
    /// </summary>
    public class SurvivalTests : GameTest
    {
        /// An active scene object whose components get their inspector values before Awake.
        internal static GameObject Scene(string name, Action<GameObject> wire = null, GameObject parent = null)
        {
            var go = new GameObject(name);
            // The object is inactive while wire runs, so every component wire adds has its values
            // before its Awake runs on SetActive(true).
            go.SetActive(false);
            // Passing false keeps the local transform, so a wired child keeps its local offset
            // under the parent.
            if (parent) go.transform.SetParent(parent.transform, false);
            wire?.Invoke(go);
            go.SetActive(true);
            return go;
        }

        /// A prefab: it sits under an inactive holder, so it never runs, and its clones are active.
        internal static GameObject Prefab(string name, Action<GameObject> wire)
        {
            // All prefabs share one holder, found by name or created once. Keeping the holder
            // inactive stops every prefab under it from running.
            var holder = GameObject.Find("Prefabs") ?? new GameObject("Prefabs");
            holder.SetActive(false);
            // The prefab itself stays active, so clones instantiated from it come out active.
            var go = new GameObject(name);
            go.transform.SetParent(holder.transform);
            wire(go);
            return go;
        }

        internal static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// A holdable prefab's parts: interactable, grab attach, kinematic body, collider, the item and its VRTK bridge.
        internal static T Holdable<T>(GameObject g) where T : HoldableObject
        {
            // Only the item component is returned. Grab and Use reach the VRTK_InteractableObject
            // through GetComponent.
            g.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
            g.AddComponent<VRTK_BaseGrabAttach>();
            // A kinematic body is not moved by gravity, so the item stays where it was placed.
            g.AddComponent<Rigidbody>().isKinematic = true;
            g.AddComponent<BoxCollider>();
            g.AddComponent<HoldableObject_ActionsVRTK>();
            return g.AddComponent<T>();
        }

        internal static T Holdable<T>(string name, Action<T> wire = null, GameObject parent = null) where T : HoldableObject
        {
            // The item is built inside Scene's wiring, so wire can set the item's fields before it
            // wakes.
            return Scene(name, g => { var item = Holdable<T>(g); wire?.Invoke(item); }, parent).GetComponent<T>();
        }

        internal static GameObject Hand(string name)
        {
            // A hand with the grab and controller-event components. The tests name hands
            // RightController or LeftController.
            var hand = new GameObject(name);
            hand.AddComponent<VRTK_InteractGrab>();
            hand.AddComponent<VRTK_ControllerEvents>();
            return hand;
        }

        internal static void Grab(Component item, GameObject hand) => item.GetComponent<VRTK_InteractableObject>().Grab(hand);

        internal static void Use(Component item, GameObject hand) => item.GetComponent<VRTK_InteractableObject>().Use(hand);

        /// One strike: the two colliders touch and part.
        internal static void Hit(Component a, Component b)
        {
            // Enter and then Exit, so after each Hit the two colliders are no longer touching and
            // the next Hit is a fresh contact.
            UnityHost.Contact(a.GetComponent<Collider>(), b.GetComponent<Collider>());
            UnityHost.Contact(a.GetComponent<Collider>(), b.GetComponent<Collider>(), "Exit");
        }

        /// <summary>
        /// 44100 samples at 44100 Hz in one channel: a one-second mono clip.
        /// </summary>
        internal static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

        static GameObject FirePrefab(float lifeTime)
        {
            return Prefab("Fire", g =>
            {
                var fire = g.AddComponent<Fire>();
                // firePrefab points back at this same prefab, and its trigger collider is what
                // touches fuel and burnables.
                fire.firePrefab = g;
                fire.lifeTime = lifeTime;
                fire.burnSFX = new AudioClip();
                g.AddComponent<SphereCollider>().isTrigger = true;
                Child(g, "Particles");
            });
        }

        static FireFuel Log(string name, float catchFireTime, Material burning)
        {
            // A piece of fuel whose mesh is on a child renderer with a Bark material. The test
            // expects lighting to swap that material for burningMaterial.
            return Scene(name, g =>
            {
                var fuel = g.AddComponent<FireFuel>();
                fuel.catchFireTime = catchFireTime;
                fuel.burningMaterial = burning;
                g.AddComponent<BoxCollider>();
                Child(g, "Mesh").AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "Bark" };
            }).GetComponent<FireFuel>();
        }

        [Fact]
        public void StruckRocksSparkLightingFuelTheFireSpreadsBurnsBurnablesAndDiesOut()
        {
            Make<VRManager>();
            var charred = new Material((Shader)null) { name = "Charred" };
            var sparkPrefab = Prefab("Spark", g => { g.AddComponent<Spark>().firePrefab = FirePrefab(5f); g.AddComponent<SphereCollider>().isTrigger = true; });
            var flint = Holdable<ResourceRock>("Flint", r => r.spark = sparkPrefab);
            var stone = Holdable<ResourceRock>("Stone", r => r.spark = sparkPrefab);
            stone.transform.position = new Vector3(2f, 0f, 0f);
            // The flint is at the origin and the stone at x = 2, and the spark should appear
            // between them, near x = 1.
            Hit(flint, stone);
            var spark = GameObject.Find("Spark(Clone)");
            Assert.InRange(spark.transform.position.x, 0.5f, 1.5f);
            var log = Log("Log", 5f, charred);
            var kindling = Log("Kindling", 5f, charred);
            var stool = Scene("Stool", g => { g.AddComponent<Burnable>().burnTime = 2f; g.GetComponent<Burnable>().burningMaterial = charred; g.AddComponent<BoxCollider>(); g.AddComponent<MeshRenderer>(); });

            // The first spark contact does not light the log, but a second contact does.
            UnityHost.Contact(spark.GetComponent<Collider>(), log.GetComponent<Collider>());
            Assert.False(log.IsBurning());
            UnityHost.Contact(spark.GetComponent<Collider>(), log.GetComponent<Collider>());
            Assert.True(log.IsBurning());
            // The fire becomes a child of the log at local zero, and the log's mesh now shows the
            // charred material.
            var fire = log.GetComponentInChildren<Fire>();
            Assert.Equal(Vector3.zero, fire.transform.localPosition);
            Assert.Equal(charred, log.GetComponentInChildren<MeshRenderer>().material);
            // After one step the fire's AudioSource is playing.
            UnityHost.Step();
            Assert.True(fire.GetComponent<AudioSource>().isPlaying);

            // In the fire, the kindling lights somewhere between 1.5 s and 2.5 s. The stool, with
            // burnTime 2, takes the charred material in the same window.
            UnityHost.Contact(fire.GetComponent<Collider>(), kindling.GetComponent<Collider>());
            UnityHost.Contact(fire.GetComponent<Collider>(), stool.GetComponent<Collider>());
            UnityHost.Run(1.5f);
            Assert.False(kindling.IsBurning());
            Assert.Null(stool.GetComponent<MeshRenderer>().sharedMaterial);
            UnityHost.Run(1f);
            Assert.True(kindling.IsBurning());
            Assert.Equal(charred, stool.GetComponent<MeshRenderer>().sharedMaterial);

            // The log's fire has lifeTime 5, so it is gone by 5.5 s, while the kindling, lit
            // later, is still burning.
            UnityHost.Run(3f);
            Assert.True(fire == null);
            Assert.True(kindling.IsBurning());
        }

        [Fact]
        public void SparkMakesOneFireAndNeverRelightsBurningFuelAndBurnableLeavingInTimeStaysWhole()
        {
            var charred = new Material((Shader)null) { name = "Charred" };
            // Here the fire prefab has lifeTime 0, and the fire still exists after 700 s, so zero
            // does not end it.
            var spark = Scene("Spark", g => { g.AddComponent<Spark>().firePrefab = FirePrefab(0f); g.AddComponent<SphereCollider>().isTrigger = true; });
            var log = Log("Log", 0f, null);
            var other = Log("Other", 0f, null);
            // A spark lights only the first fuel it touches and makes no second fire. TryCatchFire
            // on fuel that is already burning returns false.
            UnityHost.Contact(spark.GetComponent<Collider>(), log.GetComponent<Collider>());
            UnityHost.Contact(spark.GetComponent<Collider>(), other.GetComponent<Collider>());
            Assert.True(log.IsBurning());
            Assert.False(other.IsBurning());
            Assert.False(log.TryCatchFire());

            var stool = Scene("Stool", g => { g.AddComponent<Burnable>().burnTime = 2f; g.GetComponent<Burnable>().burningMaterial = charred; g.AddComponent<BoxCollider>(); g.AddComponent<MeshRenderer>(); });
            var fire = log.GetComponentInChildren<Fire>();
            // The stool leaves the fire after 1 s, which is before its 2 s burnTime, and it stays
            // unburnt however long the run goes on.
            UnityHost.Contact(fire.GetComponent<Collider>(), stool.GetComponent<Collider>());
            UnityHost.Run(1f);
            UnityHost.Contact(fire.GetComponent<Collider>(), stool.GetComponent<Collider>(), "Exit");
            UnityHost.Run(700f, 0.5f);
            Assert.Null(stool.GetComponent<MeshRenderer>().sharedMaterial);
            Assert.True(fire != null);
        }
    
        [Fact]
        public void TesterHarvestsWhatItPointsAtWithItsTypeDropsOnDeathAndRemovesTheRock()
        {
            Make<SoundManager>();
            // The stone prefab carries a collider, and its clones are found by name as
            // "Stone(Clone)".
            var stone = Prefab("Stone", g => g.AddComponent<BoxCollider>());
            var boulder = Scene("Boulder", g =>
            {
                var rock = g.AddComponent<HarvestableMineable>();
                rock.resourceAmount = 10;
                rock.removeTime = 5;
                rock.hitSFX = new[] { AudioClip.Create("Clang", 44100, 1, 44100, false) };
                g.AddComponent<BoxCollider>();
                Child(g, "StoneDrop").AddComponent<HarvestableDropResource>().prefab = stone;
            });
            // The boulder is 5 units along z, which is straight down the forward axis of the
            // tester's default child camera. Layers ~0 take in every layer.
            boulder.transform.position = new Vector3(0f, 0f, 5f);
            var tester = Scene("Player", g => { g.AddComponent<HarvestabeTester>().layers = ~0; Child(g, "Camera").AddComponent<Camera>(); }).GetComponent<HarvestabeTester>();
            // Each click waits 1.1 s, then presses the left mouse button for one step and releases
            // it.
            void Click() { UnityHost.Run(1.1f); UnityHost.Press("Mouse0"); UnityHost.Step(); UnityHost.Release("Mouse0"); }

            Click();
            Assert.NotNull(GameObject.Find("One shot audio"));
            UnityHost.Step();
            // With ROCK type and damage 6 against a resource amount of 10, the first hit leaves 4
            // and drops nothing. The second hit spends the rest and drops a stone.
            tester.type = ResourceType.ROCK;
            tester.dmg = 6;
            Click();
            Assert.Null(GameObject.Find("Stone(Clone)"));
            Click();
            Assert.NotNull(GameObject.Find("Stone(Clone)"));
            Assert.True(boulder != null);
            // With removeTime 5, the boulder is destroyed five seconds after it is spent.
            UnityHost.Run(5f);
            Assert.True(boulder == null);
        }

        [Fact]
        public void KilledAnimalHarvestsAllOnceAndDropsItsMeat()
        {
            var meat = Prefab("Meat", g => g.AddComponent<BoxCollider>());
            // Animals have no BoxCollider and prefabs are inactive, so counting active
            // BoxColliders counts only the meat clones that were dropped.
            GameObject Animal(string name) => Scene(name, g =>
            {
                g.AddComponent<ObjectStatGenericHealth>();
                g.AddComponent<HarvestabeKillable>().resourceAmount = 40;
                Child(g, "MeatDrop").AddComponent<HarvestableDropResource>().prefab = meat;
            });
            var deer = Animal("Deer");
            var health = deer.GetComponent<IDamagable>();
            // A FOOD harvest of 10 leaves the animal's health at 30.
            deer.GetComponent<HarvestabeKillable>().Harvest(10, ResourceType.FOOD, Vector3.zero);
            Assert.Equal(30f, health.currentHealth);
            UnityHost.Run(1.1f);
            // Killing the deer drops one piece of meat and sets its health to 0.
            health.Kill();
            Assert.Single(UnityEngine.Object.FindObjectsOfType<BoxCollider>());
            Assert.Equal(0f, health.currentHealth);
            // A second Kill drops nothing more, and within 26 s the body is removed.
            health.Kill();
            UnityHost.Run(26f, 0.5f);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<BoxCollider>());
            Assert.True(deer == null);

            // Killed within the harvest interval of a hit, it still harvests all and drops its meat.
            var boar = Animal("Boar");
            boar.GetComponent<HarvestabeKillable>().Harvest(10, ResourceType.FOOD, Vector3.zero);
            boar.GetComponent<IDamagable>().Kill();
            // Two pieces of meat now exist: the deer's and the boar's.
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<BoxCollider>().Length);
        }

        [Fact]
        public void DrinkingWaterAtTheMouthRaisesHydrationOnlyDuringALevel()
        {
            var mouth = Scene("Mouth", g => { g.AddComponent<MouthTrigger>(); g.AddComponent<SphereCollider>().isTrigger = true; });
            var lake = Scene("Lake", g => g.AddComponent<BoxCollider>());
            // The lake is tagged Water and is the object that the mouth touches to drink.
            lake.tag = "Water";
            PlayLevel();
            // A hydration stat with a maximum of 100 is added to the manager. Drinking at the
            // mouth takes it from 10 to 35, a gain of 25.
            var hydration = Scene("Hydration", g => { var stat = g.AddComponent<PlayerStat>(); stat.statName = PlayerStatDefinitions.hydration; stat.maxValue = 100; stat.startingValue = 10; });
            PlayerStatusManager.Instance.AddStat(hydration.GetComponent<PlayerStat>());
            hydration.GetComponent<PlayerStat>().value = 10;
            UnityHost.Contact(mouth.GetComponent<Collider>(), lake.GetComponent<Collider>());
            Assert.Equal(35f, hydration.GetComponent<PlayerStat>().value);
            // After quitting, no level is in progress, so the same contact leaves hydration at 35.
            GameManager.Instance.QuitGame();
            RunUntil(() => !GameManager.Instance.levelInProgress);
            UnityHost.Contact(mouth.GetComponent<Collider>(), lake.GetComponent<Collider>());
            Assert.Equal(35f, hydration.GetComponent<PlayerStat>().value);
        }

        [Fact]
        public void VrtkAndReactionBridgesDriveGrabUseAndPickupKeepingIsHeld()
        {
            Make<VRManager>();
            var events = new List<string>();
            void Listen(HoldableObject item)
            {
                item.OnObjectPickedUp += () => events.Add("pickup");
                item.OnObjectGrabbed += () => events.Add("grab:" + item.isHeld);
                item.OnObjectUngrabbed += () => events.Add("ungrab:" + item.isHeld);
                item.OnObjectUsed += () => events.Add("use");
                item.OnObjectUnused += () => events.Add("unuse");
            }
            var stick = Holdable<Resource>("Stick");
            Listen(stick);
            var hand = Hand("RightController");
            // Use and Unuse before any grab raise nothing. Grabbing reports isHeld as already
            // true, and ungrabbing reports it as false.
            Use(stick, hand);
            stick.GetComponent<VRTK_InteractableObject>().Unuse();
            Grab(stick, hand);
            Use(stick, hand);
            stick.GetComponent<VRTK_InteractableObject>().Unuse();
            stick.GetComponent<VRTK_InteractableObject>().Ungrab();
            Assert.Equal(new[] { "grab:True", "use", "unuse", "ungrab:False" }, events);

            events.Clear();
            // The lamp has no VRTK parts. HoldableObject_Actions maps Use and UnUse reactions to
            // the item, and useWhenNotHeld lets Use work without a hand.
            var lamp = Scene("Lamp", g =>
            {
                g.AddComponent<Rigidbody>();
                g.AddComponent<Resource>().useWhenNotHeld = true;
                var actions = g.AddComponent<HoldableObject_Actions>();
                actions.startInteractionCommand = ReactionType.Use;
                actions.stopInteractionCommand = ReactionType.UnUse;
            });
            Listen(lamp.GetComponent<Resource>());
            // The commands go through the lamp's ReactionTarget component: Pickup raises pickup,
            // then use and unuse follow.
            foreach (var command in new[] { ReactionType.Pickup, ReactionType.Use, ReactionType.UnUse }) lamp.GetComponent<ReactionTarget>().React(command);
            Assert.Equal(new[] { "pickup", "use", "unuse" }, events);
        }

        [Fact]
        public void HeldToolOfTheTreesTypeHarvestsItUntilSpentAndOtherToolsDoNot()
        {
            Make<VRManager>();
            Make<SoundManager>();
            var chips = Prefab("Chips", g => { });
            var wood = Prefab("Wood", g => g.AddComponent<BoxCollider>());
            var tree = Scene("Tree", g =>
            {
                var cuttable = g.AddComponent<HarvestableCuttable>();
                cuttable.resourceAmount = 50;
                cuttable.removeTime = 2;
                // With a drop chance of 0, the test expects wood only when the tree is spent.
                cuttable.resourceDropChance = 0;
                cuttable.hitSFX = new[] { Clip("Thud") };
                cuttable.hitVFX = new[] { chips };
                g.AddComponent<BoxCollider>();
                Child(g, "WoodDrop").AddComponent<HarvestableDropResource>().prefab = wood;
            });
            var axe = Holdable<Tool>("Axe", t => { t.type = ResourceType.WOOD; t.damage = 30; });
            var pickaxe = Holdable<Tool>("Pickaxe", t => { t.type = ResourceType.ROCK; t.damage = 30; });
            int Count(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

            // An axe that no hand holds makes no sound when it hits the tree.
            Hit(axe, tree.transform);
            Assert.Equal(0, Count("One shot audio"));
            // The held pickaxe is of ROCK type and does not match the tree, so it plays the hit
            // sound but spawns no chips.
            Grab(pickaxe, Hand("LeftController"));
            Hit(pickaxe, tree.transform);
            Assert.Equal(1, Count("One shot audio"));
            Assert.Equal(0, Count("Chips(Clone)"));
            // After 1.2 s the held WOOD axe hits and spawns chips. The count of one-shot audio
            // objects is still one.
            UnityHost.Run(1.2f);
            Grab(axe, Hand("RightController"));
            Hit(axe, tree.transform);
            Assert.Equal(1, Count("Chips(Clone)"));
            Assert.Equal(1, Count("One shot audio"));
            Assert.Equal(0, Count("Wood(Clone)"));
            // A resource amount of 50 at 30 per hit: the second axe hit spends it and drops one
            // wood.
            UnityHost.Run(1.2f);
            Hit(axe, tree.transform);
            Assert.Equal(1, Count("Wood(Clone)"));
            // With removeTime 2, the tree is destroyed by 2.1 s.
            UnityHost.Run(2.1f);
            Assert.True(tree == null);
        }

        [Fact]
        public void TreeFruitHangsOnItsPointsAndPickedFruitOutlivesTheTree()
        {
            Make<VRManager>();
            var apple = Prefab("Apple", g => Holdable<ResourceFood>(g));
            var points = new GameObject[2];
            var tree = Scene("AppleTree", g =>
            {
                var cuttable = g.AddComponent<HarvestableCuttable>();
                // Two pick points sit at x 0 and 1, height 2, each with a kinematic body and a
                // mesh. A spawnChance of 1 fills every point.
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = Child(g, "Point" + i);
                    points[i].transform.localPosition = new Vector3(i, 2f, 0f);
                    points[i].AddComponent<Rigidbody>().isKinematic = true;
                    points[i].AddComponent<MeshRenderer>();
                }
                cuttable.pickablePoints = points;
                cuttable.pickablePrefabs = new[] { apple };
                cuttable.spawnChance = 1f;
            }).GetComponent<HarvestableCuttable>();

            // Each apple sits at its point, is joined to the point's body by a FixedJoint, and the
            // point's own mesh is hidden.
            tree.RuntimeSpawn();
            var apples = UnityEngine.Object.FindObjectsOfType<ResourceFood>();
            Assert.Equal(2, apples.Length);
            Assert.Equal(points[1].transform.position, apples[1].transform.position);
            Assert.Equal(points[1].GetComponent<Rigidbody>(), apples[1].GetComponent<FixedJoint>().connectedBody);
            Assert.False(points[0].GetComponent<MeshRenderer>().enabled);

            // The grabbed apple outlives the tree's destruction, and the apple still hanging goes
            // with it.
            Grab(apples[0], Hand("RightController"));
            UnityEngine.Object.Destroy(tree.gameObject);
            UnityHost.Step();
            UnityHost.Step();
            Assert.True(apples[0] != null);
            Assert.True(apples[1] == null);
        }

        [Fact]
        public void WoodSplitsIntoPlanksOnTheFourthWoodToolHit()
        {
            Make<VRManager>();
            var planks = Prefab("Planks", g => g.AddComponent<BoxCollider>());
            var log = Holdable<ResourceWood>("Log", w => w.splitPrefab = planks);
            // The type is a flag set, and WOOD | ROCK still counts as a wood tool.
            var axe = Holdable<Tool>("Axe", t => t.type = ResourceType.WOOD | ResourceType.ROCK);
            var hammer = Holdable<Tool>("Hammer", t => t.type = ResourceType.METAL);
            // The METAL hammer's hit does not count. Three axe hits leave the log whole, and the
            // fourth replaces it with planks.
            Hit(hammer, log);
            for (int i = 0; i < 3; i++) Hit(axe, log);
            UnityHost.Step();
            Assert.True(log != null);
            Hit(axe, log);
            UnityHost.Step();
            Assert.True(log == null);
            Assert.NotNull(GameObject.Find("Planks(Clone)"));
        }

        [Fact]
        public void FoodRotsOrCooksAndEatingAtTheMouthFeedsByItsNutrition()
        {
            PlayLevel();
            // Each food has Fresh and Rotten child states, plus Cooked when it can be cooked, with
            // rottingTime 0.1, cookingTime 3 and a use clip.
            ResourceFood Food(string name, bool cookable) => Holdable<ResourceFood>(name, f =>
            {
                f.foodFreshPrefab = Child(f.gameObject, "Fresh");
                f.foodRottenPrefab = Child(f.gameObject, "Rotten");
                if (cookable) f.foodCookedPrefab = Child(f.gameObject, "Cooked");
                f.rottingTime = 0.1f;
                f.cookingTime = 3f;
                f.useSFX = Clip("Crunch");
            });
            var fish = Food("Fish", true);
            var berry = Food("Berry", false);
            var fire = Scene("Campfire", g => { g.AddComponent<Fire>().lifeTime = 0; g.AddComponent<SphereCollider>().isTrigger = true; Child(g, "Particles"); });
            var hand = Hand("RightController");
            Grab(fish, hand);
            Grab(berry, Hand("LeftController"));
            // The fresh fish, which can be cooked, starts with a modifier of 0.75, and the berry
            // with 1.
            Assert.Equal(0.75f, fish.nutritionModifier);
            Assert.Equal(1f, berry.nutritionModifier);

            // After 3.1 s touching the campfire, the fish shows its cooked state and hides its
            // fresh one.
            UnityHost.Contact(fire.GetComponent<Collider>(), fish.GetComponent<Collider>());
            UnityHost.Run(3.1f);
            Assert.True(fish.foodCookedPrefab.activeSelf);
            Assert.False(fish.foodFreshPrefab.activeSelf);
            // Three seconds later the berry has rotted (0.25), while the cooked fish has not
            // rotted and gives 1.5.
            UnityHost.Run(3f);
            Assert.True(berry.foodRottenPrefab.activeSelf);
            Assert.False(fish.foodRottenPrefab.activeSelf);
            Assert.Equal(1.5f, fish.nutritionModifier);
            Assert.Equal(0.25f, berry.nutritionModifier);

            var satiety = Scene("Satiety", g => { var stat = g.AddComponent<PlayerStat>(); stat.statName = PlayerStatDefinitions.satiety; stat.maxValue = 100; });
            PlayerStatusManager.Instance.AddStat(satiety.GetComponent<PlayerStat>());
            satiety.GetComponent<PlayerStat>().value = 0;
            var mouth = Scene("Mouth", g => { g.AddComponent<MouthTrigger>(); g.AddComponent<SphereCollider>().isTrigger = true; });
            // Each food eaten adds 25 times its modifier: 37.5 + 6.25 = 43.75 satiety, and eating
            // plays the use clip.
            UnityHost.Contact(mouth.GetComponent<Collider>(), fish.GetComponent<Collider>());
            UnityHost.Contact(mouth.GetComponent<Collider>(), berry.GetComponent<Collider>());
            Assert.Equal(25 * 1.5f + 25 * 0.25f, satiety.GetComponent<PlayerStat>().value);
            Assert.NotNull(GameObject.Find("One shot audio"));
            // Food that has been eaten is gone 0.2 s later.
            UnityHost.Run(0.2f);
            Assert.True(fish == null && berry == null);
        }

        [Fact]
        public void FlareGunFiresOneFlarePerRoundAndReloadsFromARound()
        {
            Make<VRManager>();
            // The flare prefab's body has no gravity, so its launch velocity stays as fired.
            var flare = Prefab("Flare", g => g.AddComponent<Rigidbody>().useGravity = false);
            var gun = Holdable<FlareGun>("FlareGun", f =>
            {
                f.gameObject.AddComponent<AudioSource>();
                f.flareBullet = flare.GetComponent<Rigidbody>();
                f.barrelEnd = Child(f.gameObject, "Barrel").transform;
                f.muzzleParticles = Prefab("Muzzle", g => { });
            });
            var hand = Hand("RightController");
            int Flares() => UnityEngine.Object.FindObjectsOfType<Rigidbody>().Count(b => b.name == "Flare(Clone)");
            UnityHost.Step();
            Grab(gun, hand);
            // A use while held fires one flare clone from the barrel at more than 30 along z, and
            // spawns a muzzle clone.
            Use(gun, hand);
            UnityHost.Step();
            Assert.Equal(1, Flares());
            Assert.NotNull(GameObject.Find("Muzzle(Clone)"));
            Assert.True(GameObject.Find("Flare(Clone)").GetComponent<Rigidbody>().velocity.z > 30f);
            // The one round has been spent, so the next use fires nothing.
            gun.GetComponent<VRTK_InteractableObject>().Unuse();
            Use(gun, hand);
            Assert.Equal(1, Flares());

            // Touching a round reloads the gun: the round is used up and the next use fires a
            // second flare.
            var round = Holdable<FlareRound>("FlareRound");
            Hit(gun, round);
            UnityHost.Step();
            Assert.True(round == null);
            gun.GetComponent<VRTK_InteractableObject>().Unuse();
            Use(gun, hand);
            Assert.Equal(2, Flares());
        }
}
}
