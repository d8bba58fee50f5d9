using System;
using TELVEZO.SurvivalSystem;
using UnityEngine;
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
            go.SetActive(false);
            if (parent) go.transform.SetParent(parent.transform, false);
            wire?.Invoke(go);
            go.SetActive(true);
            return go;
        }

        /// A prefab: it sits under an inactive holder, so it never runs, and its clones are active.
        internal static GameObject Prefab(string name, Action<GameObject> wire)
        {
            var holder = GameObject.Find("Prefabs") ?? new GameObject("Prefabs");
            holder.SetActive(false);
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

        static GameObject FirePrefab(float lifeTime)
        {
            return Prefab("Fire", g =>
            {
                var fire = g.AddComponent<Fire>();
                fire.firePrefab = g;
                fire.lifeTime = lifeTime;
                fire.burnSFX = new AudioClip();
                g.AddComponent<SphereCollider>().isTrigger = true;
                Child(g, "Particles");
            });
        }

        static FireFuel Log(string name, float catchFireTime, Material burning)
        {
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
        public void SparkLightsFuelTheFireSpreadsBurnsBurnablesAndDiesOut()
        {
            var charred = new Material((Shader)null) { name = "Charred" };
            var spark = Scene("Spark", g => { g.AddComponent<Spark>().firePrefab = FirePrefab(5f); g.AddComponent<SphereCollider>().isTrigger = true; });
            var log = Log("Log", 5f, charred);
            var kindling = Log("Kindling", 5f, charred);
            var stool = Scene("Stool", g => { g.AddComponent<Burnable>().burnTime = 2f; g.GetComponent<Burnable>().burningMaterial = charred; g.AddComponent<BoxCollider>(); g.AddComponent<MeshRenderer>(); });

            UnityHost.Contact(spark.GetComponent<Collider>(), log.GetComponent<Collider>());
            Assert.False(log.IsBurning());
            UnityHost.Contact(spark.GetComponent<Collider>(), log.GetComponent<Collider>());
            Assert.True(log.IsBurning());
            var fire = log.GetComponentInChildren<Fire>();
            Assert.Equal(Vector3.zero, fire.transform.localPosition);
            Assert.Equal(charred, log.GetComponentInChildren<MeshRenderer>().material);
            UnityHost.Step();
            Assert.True(fire.GetComponent<AudioSource>().isPlaying);

            UnityHost.Contact(fire.GetComponent<Collider>(), kindling.GetComponent<Collider>());
            UnityHost.Contact(fire.GetComponent<Collider>(), stool.GetComponent<Collider>());
            UnityHost.Run(1.5f);
            Assert.False(kindling.IsBurning());
            Assert.Null(stool.GetComponent<MeshRenderer>().sharedMaterial);
            UnityHost.Run(1f);
            Assert.True(kindling.IsBurning());
            Assert.Equal(charred, stool.GetComponent<MeshRenderer>().sharedMaterial);

            UnityHost.Run(3f);
            Assert.True(fire == null);
            Assert.True(kindling.IsBurning());
        }

        [Fact]
        public void SparkMakesOneFireAndNeverRelightsBurningFuelAndBurnableLeavingInTimeStaysWhole()
        {
            var charred = new Material((Shader)null) { name = "Charred" };
            var spark = Scene("Spark", g => { g.AddComponent<Spark>().firePrefab = FirePrefab(0f); g.AddComponent<SphereCollider>().isTrigger = true; });
            var log = Log("Log", 0f, null);
            var other = Log("Other", 0f, null);
            UnityHost.Contact(spark.GetComponent<Collider>(), log.GetComponent<Collider>());
            UnityHost.Contact(spark.GetComponent<Collider>(), other.GetComponent<Collider>());
            Assert.True(log.IsBurning());
            Assert.False(other.IsBurning());
            Assert.False(log.TryCatchFire());

            var stool = Scene("Stool", g => { g.AddComponent<Burnable>().burnTime = 2f; g.GetComponent<Burnable>().burningMaterial = charred; g.AddComponent<BoxCollider>(); g.AddComponent<MeshRenderer>(); });
            var fire = log.GetComponentInChildren<Fire>();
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
            boulder.transform.position = new Vector3(0f, 0f, 5f);
            var tester = Scene("Player", g => { g.AddComponent<HarvestabeTester>().layers = ~0; Child(g, "Camera").AddComponent<Camera>(); }).GetComponent<HarvestabeTester>();
            void Click() { UnityHost.Run(1.1f); UnityHost.Press("Mouse0"); UnityHost.Step(); UnityHost.Release("Mouse0"); }

            Click();
            Assert.NotNull(GameObject.Find("One shot audio"));
            UnityHost.Step();
            tester.type = ResourceType.ROCK;
            tester.dmg = 6;
            Click();
            Assert.Null(GameObject.Find("Stone(Clone)"));
            Click();
            Assert.NotNull(GameObject.Find("Stone(Clone)"));
            Assert.True(boulder != null);
            UnityHost.Run(5f);
            Assert.True(boulder == null);
        }

        [Fact]
        public void KilledAnimalHarvestsAllOnceAndDropsItsMeat()
        {
            var meat = Prefab("Meat", g => g.AddComponent<BoxCollider>());
            var deer = Scene("Deer", g =>
            {
                g.AddComponent<ObjectStatGenericHealth>();
                g.AddComponent<HarvestabeKillable>().resourceAmount = 40;
                Child(g, "MeatDrop").AddComponent<HarvestableDropResource>().prefab = meat;
            });
            var health = deer.GetComponent<IDamagable>();
            deer.GetComponent<HarvestabeKillable>().Harvest(10, ResourceType.FOOD, Vector3.zero);
            Assert.Equal(30f, health.currentHealth);
            UnityHost.Run(1.1f);
            health.Kill();
            Assert.Single(UnityEngine.Object.FindObjectsOfType<BoxCollider>());
            Assert.Equal(0f, health.currentHealth);
            health.Kill();
            UnityHost.Run(26f, 0.5f);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<BoxCollider>());
            Assert.True(deer == null);
        }

        [Fact]
        public void DrinkingWaterAtTheMouthRaisesHydrationOnlyDuringALevel()
        {
            var mouth = Scene("Mouth", g => { g.AddComponent<MouthTrigger>(); g.AddComponent<SphereCollider>().isTrigger = true; });
            var lake = Scene("Lake", g => g.AddComponent<BoxCollider>());
            lake.tag = "Water";
            PlayLevel();
            var hydration = Scene("Hydration", g => { var stat = g.AddComponent<PlayerStat>(); stat.statName = PlayerStatDefinitions.hydration; stat.maxValue = 100; stat.startingValue = 10; });
            PlayerStatusManager.Instance.AddStat(hydration.GetComponent<PlayerStat>());
            hydration.GetComponent<PlayerStat>().value = 10;
            UnityHost.Contact(mouth.GetComponent<Collider>(), lake.GetComponent<Collider>());
            Assert.Equal(35f, hydration.GetComponent<PlayerStat>().value);
            GameManager.Instance.QuitGame();
            RunUntil(() => !GameManager.Instance.levelInProgress);
            UnityHost.Contact(mouth.GetComponent<Collider>(), lake.GetComponent<Collider>());
            Assert.Equal(35f, hydration.GetComponent<PlayerStat>().value);
        }
}
}
