/*
 * Exercises the wave game and its spawning helpers by building small scenes in code, advancing
 * simulated time with UnityHost.Run or Step, and checking which pooled copies are alive. The
 * static factories chain together: Prefab makes an inactive template, Items wraps templates and
 * weights into a spawnable pool item, Manager makes an inactive WaveManager, and Level and Wave
 * attach numbered levels and waves under it. Each test must finish this setup before activating
 * the manager's root and calling StartGame. The PoolManager field is built in the constructor, and
 * xUnit creates a new class instance for every test, so no pool outlives a test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// The wave game, the spawners and the pools that feed it.
    /// </summary>
    public class WaveTests : GameTest
    {
        PoolManager pool;

        public WaveTests()
        {
            // KillAll despawns through this instance, and several tests call its Spawn and Despawn
            // directly.
            pool = Make<PoolManager>();
        }

        static GameObject Prefab(string name)
        {
            // Templates are left inactive so they never act as live scene objects; only the copies
            // made from them are expected to be active.
            var prefab = new GameObject(name);
            prefab.SetActive(false);
            return prefab;
        }

        static BasePoolSpawnable Items(params (GameObject prefab, float weight)[] entries)
        {
            // Entries are linked to the list only by becoming children of its transform; nothing
            // here adds them to a collection.
            var list = Make<SpawnableObjectList>();
            foreach (var (prefab, weight) in entries)
            {
                var entry = Make<SpawnableObject>();
                entry.objectToSpawn = prefab;
                entry.weight = weight;
                entry.transform.SetParent(list.transform);
            }
            var items = Make<BasePoolSpawnable>("Pool::Items");
            items.spawnableObjects = list;
            return items;
        }

        static WaveManager Manager()
        {
            // Unity does not enable a component added to an inactive object, so the manager stays
            // dormant until a test calls SetActive(true) after its levels and waves exist.
            var root = new GameObject("Waves");
            root.SetActive(false);
            return root.AddComponent<WaveManager>();
        }

        static WaveLevelSettings Level(WaveManager manager, params BaseSpawner[] spawners)
        {
            var level = Make<WaveLevelSettings>();
            level.transform.SetParent(manager.transform);
            // Level numbers are 1-based in the order they are added: the first call gives 1,
            // matching StartGame(1), and the second gives 2.
            level.levelNumber = manager.levels.Count + 1;
            level.spawners.AddRange(spawners);
            manager.levels.Add(level);
            return level;
        }

        static WaveSettings Wave(WaveLevelSettings level, BasePoolSpawnable items, int count, int seconds)
        {
            var wave = Make<WaveSettings>();
            wave.transform.SetParent(level.transform);
            var s = wave.waveSetting;
            s.waveNumber = level.waves.Count + 1;
            s.itemToSpawn = items;
            // Equal min and max pin the count. In these tests count items over seconds spawn about
            // one every seconds/count; for example, 4 over 4 s gives one per second.
            s.minToSpawn = s.maxToSpawn = count;
            s.timeToSpawn = seconds;
            level.waves.Add(wave);
            return wave;
        }

        /// <summary>
        /// FindObjectsOfType returns only active objects, so a despawned copy that has been
        /// deactivated no longer counts as alive.
        /// </summary>
        static RuntimeSpawnInfo[] Alive() => Object.FindObjectsOfType<RuntimeSpawnInfo>();

        void KillAll()
        {
            // Despawning every live copy lets a wave that waits for its items to be gone finish.
            foreach (var info in Alive()) pool.Despawn(info.gameObject);
        }

        [Fact]
        public void WaveGameRunsWavesInOrderRepeatsWithGrowthMovesToTheNextLevelAndEnds()
        {
            var items = Items((Prefab("Ufo"), 1f));
            var spawner = Make<SimpleSpawner>();
            var manager = Manager();
            var level1 = Level(manager, spawner);
            var counted = Wave(level1, items, 2, 2);
            counted.waveSetting.repeatWave = true;
            // The first wave runs twice; with no added spawn time, only the spawn count grows on
            // the repeat.
            counted.waveSetting.timesToRepeat = 2;
            counted.repeateModificator.timeToSpawnIncrease = 0;
            var timed = Wave(level1, items, 1, 1);
            timed.waveSetting.autoStartNextWave = true;
            // This wave does not wait for its items to be killed: it ends after its 3 s duration
            // and starts the next one itself.
            timed.waveSetting.waveDuration = 3;
            Wave(Level(manager, spawner), items, 1, 1);
            manager.gameObject.SetActive(true);
            var log = new List<string>();
            // Each entry records level, wave, repetition and item count; for example, "L1W1x2:3"
            // is level 1, wave 1, second run, 3 items.
            manager.OnWaveStarted += w => log.Add($"L{manager.currentLevel.levelNumber}W{w.waveSetting.waveNumber}x{w.waveSetting.waveRepetitionCount}:{w.waveSetting.numToSpawn}");
            manager.OnGameEnded += () => log.Add("game over");

            manager.StartGame(1);
            float timedStart = 0f;
            // The run is capped at 40 half-second steps, 20 s in total, so a game that never ends
            // fails on the assertion instead of hanging.
            for (int i = 0; i < 40 && !log.Contains("game over"); i++)
            {
                UnityHost.Run(0.5f);
                // Copies are killed only outside the timed wave, so counted waves end by losing
                // their items while the timed wave can only end by its duration.
                if (manager.currentLevel.currentWave != timed) KillAll();
                else if (timedStart == 0f) timedStart = Time.time;
            }

            // The repeat raised the first wave's count from 2 to 3, and the game ended only after
            // level 2's single wave.
            Assert.Equal(new[] { "L1W1x1:2", "L1W1x2:3", "L1W2x1:1", "L2W1x1:1", "game over" }, log);
            // Precision 0 compares after rounding to whole seconds, so the elapsed time must be
            // about 3 s.
            Assert.Equal(3f, timed.waveSetting.waveTimeElapsed, 0);
            Assert.Equal(1, timed.waveSetting.numItemsSpawned);
            Assert.Empty(Alive());
        }

        [Fact]
        public void WaveGameBridgeRunsTheWaveGameWithTheLevelsAndThePauseMenu()
        {
            StartToMainMenu();
            // The scene's event hooks object is removed before the bridge is made, so the empty
            // text list at the end reflects only the bridge and the wave game.
            Object.DestroyImmediate(Object.FindObjectOfType<AsteroidsVRGameEventHooks>().gameObject);
            var texts = new List<string>();
            EventManager.RegisterEvent<string>("OnShowAnimatedText", texts.Add);
            Make<WaveGameBridge>();
            var waves = WaveManager.Instance;
            var heard = new List<string>();
            waves.OnGameStarted += () => heard.Add("started");
            waves.OnGamePaused += () => heard.Add("paused");
            waves.OnGameUnpaused += () => heard.Add("unpaused");
            waves.OnGameEnded += () => heard.Add("ended");
            Assert.True(UnityHost.Click("UIB - Play"));
            RunUntil(() => GameManager.Instance.levelInProgress);
            // Once the level is in progress, the bridge has started the wave game and activated
            // its current level object.
            Assert.True(waves.currentLevel.gameObject.activeSelf);
            Assert.True(UnityHost.Click("UIB - PauseMenu"));
            UnityHost.Step();
            // The back button, pressed while the pause menu is open, is what produces the
            // "unpaused" event.
            DoozyUI.UIManager.BackButtonEvent();
            UnityHost.Step();
            LevelManager.Instance.LoseLevel(0);
            Assert.Equal(new[] { "started", "paused", "unpaused", "ended" }, heard);
            // Losing the level ends the wave game, which deactivates its current level object
            // again.
            Assert.False(waves.currentLevel.gameObject.activeSelf);
            Assert.Empty(texts);
        }

        [Fact]
        public void PauseStopsSpawningAndUnpauseResumesIt()
        {
            var items = Items((Prefab("Ufo"), 1f));
            var manager = Manager();
            var wave = Wave(Level(manager, Make<SimpleSpawner>()), items, 4, 4);
            manager.gameObject.SetActive(true);
            manager.StartGame(1);
            // At one spawn per second, one copy exists after 1.5 s.
            UnityHost.Run(1.5f);
            Assert.Single(Alive());
            manager.PauseGame();
            // Five paused seconds would give five more spawns if time still counted; the count
            // stays at one.
            UnityHost.Run(5f);
            Assert.Single(Alive());
            manager.UnpauseGame();
            UnityHost.Run(1f);
            Assert.Equal(2, Alive().Length);
            // Two of the four items have spawned, so two remain.
            Assert.Equal(2, wave.waveSetting.numItemsRemaining);
        }

        [Fact]
        public void SpecialEventSpawnsExtraItemsOnceItsConditionsHold()
        {
            var items = Items((Prefab("Ufo"), 1f));
            var special = Make<SpecialEvent>();
            special.itemToSpawn = Items((Prefab("Mothership"), 1f));
            var specialSpawner = Make<SimpleSpawner>();
            specialSpawner.spawnerParams.useAmountControl = true;
            // Amount control caps the special spawner at one copy, however often the event fires.
            specialSpawner.spawnerParams.maxAmount = 1;
            special.spawner = specialSpawner;
            special.activationParams.useWaveTimeElapsed = true;
            // The event waits for 2 s of elapsed wave time, so there is no Mothership at 1.9 s and
            // there is one by 4.9 s.
            special.activationParams.activationTime = 2f;
            var manager = Manager();
            var level = Level(manager, Make<SimpleSpawner>());
            level.specialEvents.Add(special);
            var wave = Wave(level, items, 5, 50);
            manager.gameObject.SetActive(true);
            manager.StartGame(1);

            UnityHost.Run(1.9f);
            Assert.Null(GameObject.Find("Mothership(Clone)"));
            UnityHost.Run(3f);
            Assert.NotNull(GameObject.Find("Mothership(Clone)"));
            Assert.Single(Alive());
            // These checks fix the counts seen at 4.9 s: one pooled copy alive and one spawn
            // credited to the wave.
            Assert.Equal(1, wave.waveSetting.numItemsSpawned);
        }

        [Fact]
        public void WaveRules()
        {
            // A start delay is waited once: 5 s, then the first one-second spawn interval.
            var manager = Manager();
            var level = Level(manager, Make<SimpleSpawner>());
            var wave = Wave(level, Items((Prefab("Ufo"), 1f)), 1, 1);
            wave.waveSetting.delayTime = 5;
            // A completion threshold of 0 lets this wave hand over to the next one while its Ufo
            // is still alive.
            wave.waveSetting.percentToComplete = 0;
            var child = Wave(level, Items((Prefab("Drone"), 1f)), 1, 1);
            manager.gameObject.SetActive(true);
            manager.StartGame(1);
            // Spawning is due at 5 s of delay plus 1 s of interval, so nothing exists at 5.9 s and
            // one copy exists at 6.2 s.
            UnityHost.Run(5.9f);
            Assert.Empty(Alive());
            UnityHost.Run(0.3f);
            Assert.Single(Alive());

            // Children spawned by an item keep the current wave open until they are gone.
            UnityHost.Run(1.1f);
            Assert.Same(child, level.currentWave);
            var spawned = Alive().Single(i => i.prefab.name == "Drone");
            var piece = new GameObject("Piece");
            // While an object with RuntimeSpawnInfoChildSpawn exists, the wave treats its item as
            // still present, even after the Drone is despawned.
            piece.AddComponent<RuntimeSpawnInfoChildSpawn>();
            pool.Despawn(spawned.gameObject);
            UnityHost.Run(0.5f);
            Assert.Equal(1, child.waveSetting.numItemsRemaining);
            Assert.True(level.gameObject.activeSelf);
            Object.Destroy(piece);
            UnityHost.Run(0.5f);
            // With the child gone, the last wave finishes and the level object is deactivated.
            Assert.False(level.gameObject.activeSelf);

            // A level number that matches no level starts nothing.
            manager.StartGame(7);
            // An unknown level number leaves the ended level inactive, and a valid number
            // reactivates it.
            Assert.False(level.gameObject.activeSelf);
            manager.StartGame(1);
            Assert.True(level.gameObject.activeSelf);
        }

        [Fact]
        public void SimpleSpawnerKeepsItsTimeDistanceAndAmountLimitsAndDespawnsOutOfRange()
        {
            var ufo = Prefab("Ufo");
            var spawner = Make<SimpleSpawner>();
            var p = spawner.spawnerParams;
            p.useTimeControl = true;
            p.minTimeBetweenSpawns = p.maxTimeBetweenSpawns = 2f;
            var first = spawner.Spawn(ufo);
            // The 2 s minimum gap blocks spawning right after the first copy and allows it again
            // after 2.1 s.
            Assert.False(spawner.CanSpawn());
            UnityHost.Run(2.1f);
            Assert.True(spawner.CanSpawn());

            p.useTimeControl = false;
            p.useDistanceControl = true;
            // Distance control blocks spawning while the first copy sits at the spawn point, and
            // allows it once the copy is moved 6 units away.
            Assert.False(spawner.CanSpawn());
            first.transform.position = new Vector3(0, 0, 6f);
            Assert.True(spawner.CanSpawn());

            p.useDistanceControl = false;
            p.useAmountControl = true;
            p.maxAmount = 2;
            spawner.Spawn(ufo);
            // Two copies reach the maximum of two.
            Assert.False(spawner.CanSpawn());
            p.despawnRange = 5f;
            UnityHost.Step();
            // The first copy, 6 units away, is outside the new 5-unit despawn range, so one step
            // despawns it and drops it from spawnedObjects.
            Assert.False(first.activeSelf);
            Assert.Single(spawner.spawnedObjects);
            // The amount check still counts the despawned copy until onlyCountAlive is set; after
            // that, one live copy is under the limit.
            Assert.False(spawner.CanSpawn());
            p.onlyCountAlive = true;
            Assert.True(spawner.CanSpawn());

            // Only the newest item counts when onlyToLastSpawned is set.
            p.useAmountControl = false;
            p.useDistanceControl = p.onlyToLastSpawned = true;
            // Only this newest copy, placed 20 units out, is measured, so the nearer copy no
            // longer blocks spawning.
            spawner.Spawn(ufo).transform.position = new Vector3(0, 0, 20f);
            Assert.True(spawner.CanSpawn());
        }

        [Fact]
        public void SphereShellSpawnerPlacesItemsOnTheShellTheDiscOrTheUpperHalf()
        {
            var ufo = Prefab("Ufo");
            var spawner = Make<SphereShellSpawner>();
            spawner.transform.position = new Vector3(10, 5, 0);
            spawner.sphereRange = 20f;
            spawner.spawnerParams.offset = new Vector3(0, 1, 0);
            // Positions are random, so each placement rule is checked 20 times.
            for (int i = 0; i < 20; i++)
            {
                spawner.circle = spawner.halfSphere = false;
                var onShell = spawner.Spawn(ufo).transform.position;
                // The offset (0, 1, 0) is removed before measuring, leaving exactly the 20-unit
                // sphere radius from the spawner.
                Assert.Equal(20f, Vector3.Distance(onShell - Vector3.up, spawner.transform.position), 2);

                spawner.circle = true;
                var onDisc = spawner.Spawn(ufo).transform.position;
                // On the disc, the height is the spawner's y of 5 plus the offset of 1, giving 6,
                // and the point stays within the radius.
                Assert.Equal(6f, onDisc.y, 3);
                Assert.True(Vector3.Distance(onDisc - Vector3.up, spawner.transform.position) <= 20.001f);

                spawner.circle = false;
                spawner.halfSphere = true;
                Assert.True(spawner.Spawn(ufo).transform.position.y >= 6f);
                spawner.useFixedHeight = true;
                spawner.fixedHeight = 12f;
                // A fixed height of 12 plus the offset of 1 puts every copy at y 13 or higher.
                Assert.True(spawner.Spawn(ufo).transform.position.y >= 13f);
                spawner.useFixedHeight = false;
            }
        }

        [Fact]
        public void RepeatedSpawnerSpawnsWhileStartedAndDespawnsOrForgetsOnStop()
        {
            var spawner = Make<SimpleSpawner>();
            spawner.spawnerParams.useAmountControl = true;
            spawner.spawnerParams.maxAmount = 3;
            var idle = Make<SimpleSpawner>();
            var repeated = Make<RepeatedSpawner>();
            var items = Items((Prefab("Asteroid"), 1f));
            // Only the enabled entry spawns; the disabled one with the idle spawner must never add
            // copies.
            repeated.subSpawners.Add(new RepeatedSpawnerParams { spawner = spawner, itemToSpawn = items, enabled = true });
            repeated.subSpawners.Add(new RepeatedSpawnerParams { spawner = idle, itemToSpawn = items, enabled = false });
            UnityHost.Run(0.2f);
            // Before StartSpawner nothing spawns, even as time passes.
            Assert.Empty(Alive());

            repeated.StartSpawner();
            UnityHost.Run(0.2f);
            // The enabled sub-spawner stops at its maximum of three.
            Assert.Equal(3, Alive().Length);
            repeated.resetOnStop = true;
            repeated.StopSpawner();
            Assert.Equal(3, Alive().Length);
            // Resetting on stop keeps the copies alive but clears the spawned total, so the next
            // start can add three more, giving six.
            Assert.Equal(0, spawner.totalAmountSpawned);

            repeated.StartSpawner();
            UnityHost.Run(0.2f);
            Assert.Equal(6, Alive().Length);
            repeated.despawnOnStop = true;
            repeated.StopSpawner();
            // Despawning on stop removes only the three copies made since the reset; the three
            // already forgotten stay alive.
            Assert.Equal(3, Alive().Length);
            Assert.Equal(0, idle.totalAmountSpawned);
        }

        [Fact]
        public void SpawnAtPositionMakesAnActiveCopy()
        {
            var spawn = Make<SpawnAtPosition>();
            spawn.prefab = Prefab("Coin");
            spawn.transform.position = new Vector3(1, 2, 3);
            spawn.Spawn();
            spawn.Spawn(new Vector3(4, 5, 6));
            var coins = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Coin(Clone)").Select(t => t.position).ToList();
            // Spawn() uses the component's own position, and the overload uses the given point.
            Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(4, 5, 6) }, coins);
        }

        [Fact]
        public void SpawnOnDestroySpawnsAScaledCopyWhenDestroyedOrDisabledButNotOnQuit()
        {
            var rock = new GameObject("Rock");
            rock.transform.localScale = Vector3.one * 2f;
            var big = Make<SpawnOnDestroy>("Asteroid");
            big.objectToSpawn = rock;
            big.scaleMultiplier = 0.5f;
            Object.Destroy(big.gameObject);
            UnityHost.Step();
            // The copy keeps the template's scale of 2 times the multiplier of 0.5, which is 1.
            Assert.Equal(Vector3.one, GameObject.Find("Rock(Clone)").transform.localScale);

            var pooled = Make<SpawnOnDestroy>("Pooled");
            pooled.objectToSpawn = rock;
            pooled.isPooled = true;
            pooled.mode = SpawnOnDestroy.DestroyMode.OnDisable;
            pooled.gameObject.SetActive(false);
            // In pooled mode the replacement comes from the pool, so it carries RuntimeSpawnInfo
            // naming the template; disabling is enough to trigger it in OnDisable mode.
            Assert.Equal(rock, Alive().Single().prefab);

            var quitting = Make<SpawnOnDestroy>("Quitting");
            quitting.objectToSpawn = Prefab("Dust");
            Application.Quit();
            Object.DestroyImmediate(quitting.gameObject);
            // After Application.Quit, destroying the object spawns nothing.
            Assert.Null(GameObject.Find("Dust(Clone)"));
        }

        [Fact]
        public void SpawnableObjectListPicksByWeightIncludingTheLastEntry()
        {
            var a = Prefab("A");
            var b = Prefab("B");
            var c = Prefab("C");
            var list = Items((a, 0f), (b, 1f), (c, 3f)).spawnableObjects;
            var weighted = Enumerable.Range(0, 60).Select(_ => list.GetRandomGameObject()).ToList();
            Assert.DoesNotContain(a, weighted);
            Assert.Contains(b, weighted);
            // Weights 0, 1 and 3 give C an expected 45 of 60 picks; the upper bound of 59 requires
            // at least one B, and A is never chosen.
            Assert.InRange(weighted.Count(g => g == c), 30, 59);

            var looped = Items((a, 1f), (b, 1f), (c, 1f)).spawnableObjects;
            var picks = Enumerable.Range(0, 60).Select(_ => looped.GetRandomGameObjectLooped()).ToList();
            Assert.Equal(3, picks.Distinct().Count());
            // The looped pick reaches all three entries and never returns the same one twice in a
            // row.
            Assert.All(picks.Zip(picks.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
        }

        [Fact]
        public void PoolManagerReusesADespawnedCopyAndRunsItsEnableAgain()
        {
            var ufo = Prefab("Ufo");
            var copy = pool.Spawn(ufo, Vector3.zero, Quaternion.identity);
            var other = pool.Spawn(ufo, Vector3.one, Quaternion.identity);
            // A copy still in use is never handed out again, so a second spawn makes a new one.
            Assert.NotEqual(copy, other);
            int despawned = 0;
            copy.GetComponent<RuntimeSpawnInfo>().OnDespawned += _ => despawned++;
            pool.Despawn(copy);
            Assert.Equal(1, despawned);
            // The despawned copy is reused, reactivated and moved to the new position.
            Assert.Equal(copy, pool.Spawn(ufo, new Vector3(0, 0, 9), Quaternion.identity));
            Assert.True(copy.activeSelf);
            Assert.Equal(9f, copy.transform.position.z);
            pool.DespawnAllPrefabs();
            Assert.Empty(Alive());
        }

        [Fact]
        public void EnvironmentSpawnerPlacesTheBiomeUnderfootAheadAndRemovesItemsLeftBehind()
        {
            var grass = new Texture2D(1, 1) { name = "Grass" };
            var sand = new Texture2D(1, 1) { name = "Sand" };
            var data = new TerrainData { size = new Vector3(1000, 100, 1000) };
            data.splatPrototypes = new[] { new SplatPrototype { texture = sand }, new SplatPrototype { texture = grass } };
            data.alphamapResolution = 10;
            var weights = new float[10, 10, 2];
            // Every alphamap cell puts full weight on the second layer, Grass, so the whole
            // terrain counts as the grass biome and spawns Trees.
            for (int y = 0; y < 10; y++) for (int x = 0; x < 10; x++) weights[y, x, 1] = 1f;
            data.SetAlphamaps(0, 0, weights);
            var terrain = Make<Terrain>();
            terrain.terrainData = data;
            var ground = terrain.gameObject.AddComponent<BoxCollider>();
            ground.center = new Vector3(500, 0, 500);
            ground.size = new Vector3(1000, 0.1f, 1000);

            var player = new GameObject("Player").transform;
            player.position = new Vector3(500, 0, 100);
            var spawner = Make<EnvironmentSpawner>();
            spawner.player = player;
            spawner.terrainLayer = 1;
            spawner.updateInterval = 0.5f;
            spawner.maxItems = 1;
            spawner.isSpawningEnabled = true;
            spawner.biomes = new[]
            {
                new Biome { textures = new[] { sand }, spawnItems = new[] { new SpawnParameter { item = new GameObject("Cactus"), spawnChance = 1f, heighRangeMin = 0f } } },
                new Biome { textures = new[] { grass }, spawnItems = new[] { new SpawnParameter { item = new GameObject("Tree"), spawnChance = 1f, heighRangeMin = 0f } } },
            };

            UnityHost.Run(0.6f);
            var first = spawner.transform.Cast<Transform>().Single();
            Assert.Equal("Tree(Clone)", first.name);
            // With the player at z 100, the item lands 150 to 200 units ahead.
            Assert.InRange(first.position.z, 250f, 300f);

            player.position = new Vector3(500, 0, 700);
            UnityHost.Run(1f);
            // Unity's bool conversion reports a destroyed object as false, so the first Tree was
            // removed once the player moved 600 units past it.
            Assert.False(first);
            Assert.InRange(spawner.transform.Cast<Transform>().Single().position.z, 850f, 900f);

            // Items that pass the roll together are each raised from the ground, not one on another.
            Random.InitState(1);
            spawner.maxItems = 20;
            spawner.biomes[1].spawnItems = new[] { "Bush", "Fern" }.Select(n => new SpawnParameter { item = new GameObject(n), spawnChance = 1f, spawnRadius = 0f, heighRangeMin = 0f }).ToArray();
            UnityHost.Run(5f);
            // Each item stands 1 to 1.5 units above the ground, so none was placed on top of
            // another.
            Assert.All(spawner.transform.Cast<Transform>(), t => Assert.InRange(t.position.y, 1f, 1.5f));
        }

        [Fact]
        public void UfoTurnsAndFliesAtThePlayerShattersOnceForItsPointsAndReturnsToThePool()
        {
            PlayLevel();
            var player = AvatarManager.Instance.currentAvatar.transform;
            var saucer = Prefab("Saucer");
            saucer.AddComponent<Ufo>().explosionVFX = Prefab("Blast");
            saucer.AddComponent<Rigidbody>().useGravity = false;
            saucer.AddComponent<SphereCollider>();
            saucer.AddComponent<SolvoVik.ObjectPool>();
            var start = player.position + new Vector3(30, 0, 0);
            var ufo = PoolManager.Instance.Spawn(saucer, start, Quaternion.identity);
            UnityHost.Run(1f);
            // Starting 30 units away, after one second the Ufo is 1 to 5 units closer and heading
            // within 45 degrees of the player.
            Assert.InRange(Vector3.Distance(ufo.transform.position, player.position), 25f, 29f);
            Assert.InRange(Vector3.Angle(ufo.transform.forward, player.position - ufo.transform.position), 0f, 45f);

            ufo.SendMessage("ApplyDamage", 5);
            ufo.SendMessage("ApplyDamage", 5f);
            // Two hits, one as an int and one as a float, give 20 points, so the Ufo shatters only
            // once.
            Assert.Equal(20, PlayerStatusManager.Instance.score);
            Assert.NotNull(GameObject.Find("Blast(Clone)"));
            Assert.False(ufo.activeSelf);

            // The shattered Ufo went back to the pool, so the next spawn reuses the same object.
            Assert.Same(ufo, PoolManager.Instance.Spawn(saucer, start, Quaternion.identity));
            var body = new GameObject("Body") { tag = "Player" }.AddComponent<SphereCollider>();
            body.isTrigger = true;
            UnityHost.Contact(ufo.GetComponent<SphereCollider>(), body);
            // Touching a Player-tagged trigger also destroys it, giving another 20 points for 40
            // in total.
            Assert.Equal(40, PlayerStatusManager.Instance.score);
            Assert.False(ufo.activeSelf);
        }

        [Fact]
        public void SolvoVikPoolReusesAnInactiveCopyAndTheAimBotFacesItsTarget()
        {
            var target = new GameObject("Target");
            target.transform.position = new Vector3(0, 0, 10);
            var missile = Prefab("Missile");
            missile.AddComponent<SolvoVik.ObjectPool>();
            missile.AddComponent<SolvoVik.RayShootAimBot>().Target = target;
            var manager = Make<SolvoVik.ObjectPoolManager>();
            UnityHost.Step();
            // After one step, the weapon system's pool refers to this manager.
            Assert.Same(manager, SolvoVik.WeaponSystem.Pool);

            var shot = manager.Instantiate(missile, new Vector3(10, 0, 0), Quaternion.identity);
            // From (10, 0, 0), the aim bot turns toward the target at (0, 0, 10); Unity's == on
            // vectors compares approximately.
            Assert.True(new Vector3(-1, 0, 1).normalized == shot.transform.forward);
            Assert.NotSame(shot, manager.Instantiate(missile, Vector3.zero, Quaternion.identity));
            shot.GetComponent<SolvoVik.ObjectPool>().Destroying();
            // Destroying() hands the copy back, so it is reused. The last argument of 1 s ends its
            // life, so it is inactive after 1.1 s.
            Assert.Same(shot, manager.Instantiate(missile, new Vector3(0, 0, 20), Quaternion.identity, 1f));
            // From z 20, the target at z 10 lies straight behind, which is Vector3.back.
            Assert.True(Vector3.back == shot.transform.forward);
            UnityHost.Run(1.1f);
            Assert.False(shot.activeSelf);
        }
    }
}
