/*
 * Drives player stats through a running level and checks what each change sets off: clamping and
 * change events, running down over time, stat listeners and zones, timed power-ups, damage and
 * death, floating text, projectiles, the force shield, the wave and life rules, and typed event
 * listeners. Most tests call PlayLevel first so that PlayerStatusManager.Instance holds that
 * level's stats. Each test then writes values or moves time with UnityHost.Run or Step, and
 * asserts on events gathered into local lists. Several tests build objects inactive, set their
 * fields and then activate them, so that Awake sees the wired values.
 */
using System.Collections.Generic;
using System.Linq;
using SolvoVik;
using UnityEngine;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// Player stats and their listeners, power-ups, damage, floating text, the force shield and the game-flow hooks.
    /// </summary>
    public class StatTests : GameTest
    {
        /// <summary>
        /// An expression-bodied property is read again on every use, so each test gets whatever
        /// manager instance is current for its own level.
        /// </summary>
        static PlayerStatusManager stats => PlayerStatusManager.Instance;

        [Fact]
        public void AStatIsClampedRaisesItsEventsDepletesAndIgnoresWritesOutsideALevel()
        {
            PlayLevel();
            var health = stats.GetStat("health");
            var changes = new List<float>();
            EventManager.RegisterEvent<PlayerStat>(health.onChangeEventName, s => changes.Add(s.value));
            // Health's maximum is 100 here. Writing 150 is clamped, so the change event carries
            // 100. Writing 40 passes unchanged, which gives the expected list {100, 40}.
            health.value = 150;
            health.value = 40;
            Assert.Equal(new[] { 100f, 40f }, changes);
            // The HUD label named healthText is expected to follow the stat and show the new value
            // as text.
            Assert.Equal("40", GameObject.Find("healthText").GetComponent<TMPro.TMP_Text>().text);
            var time = stats.GetStat("time");
            // The time stat runs down by itself while a level is in progress. Ten seconds in 0.1 s
            // steps should lower it by about ten, with half a second of slack either way.
            float before = time.value;
            UnityHost.Run(10f, 0.1f);
            Assert.InRange(before - time.value, 9.5f, 10.5f);
            // The snapshot is taken during the level and restored only after quitting, to show
            // that DeserializeValue still applies where a plain write does not.
            var saved = time.SerializeValue();
            GameManager.Instance.QuitGame();
            RunUntil(() => GameManager.Instance.currentGameState is GameState_MainMenu);
            // Back at the main menu no level is running, so this score write is ignored and the
            // score stays 0.
            stats.score = 500;
            Assert.Equal(0, stats.score);
            time.DeserializeValue(saved);
            Assert.Equal(saved.value, time.value);
        }

        [Fact]
        public void PlayerStatEventListenerFiresOnlyOnItsKindOfChange()
        {
            PlayLevel();
            var score = stats.GetStat("Score");
            var fired = new List<string>();
            // Adds one listener per change kind to the score stat's object, and each listener
            // records its own kind when its action fires.
            foreach (var kind in new[] { PlayerStatEventType.ON_INCR, PlayerStatEventType.ON_DECR, PlayerStatEventType.ON_MAX, PlayerStatEventType.ON_MIN })
            {
                var listener = score.gameObject.AddComponent<PlayerStatEventListener>();
                listener.eventTime = kind;
                listener.action.AddListener(() => fired.Add(kind.ToString()));
            }
            // Trace: 10 is an increase and 5 is a decrease. Going to the maximum and going to 0
            // fire only ON_MAX and ON_MIN, not a second ON_INCR or ON_DECR, so exactly four
            // entries come out in this order.
            score.value = 10;
            score.value = 5;
            score.value = score.maxValue;
            score.value = 0;
            Assert.Equal(new[] { "ON_INCR", "ON_DECR", "ON_MAX", "ON_MIN" }, fired);
        }

        [Fact]
        public void PlayerStatZoneStartsAndStopsDepletionWhileThePlayerIsInside()
        {
            PlayLevel();
            var zone = new GameObject("Cold").AddComponent<PlayerStatZone>();
            zone.statName = "health";
            zone.type = PlayerStatZoneType.StartDecrement;
            var zoneCollider = zone.gameObject.AddComponent<BoxCollider>();
            zoneCollider.isTrigger = true;
            var player = new GameObject("Player") { tag = "Player" }.AddComponent<SphereCollider>();
            // A plain contact is an enter. An object tagged Player touching the trigger starts
            // health running down, and the Exit contact stops it again.
            UnityHost.Contact(zoneCollider, player);
            Assert.True(stats.GetStat("health").depleteOverTime);
            UnityHost.Contact(zoneCollider, player, "Exit");
            Assert.False(stats.GetStat("health").depleteOverTime);
        }

        [Fact]
        public void ATimedPowerUpRaisesItsStatWarnsAtEightyPercentAndReverts()
        {
            PlayLevel();
            var powerUp = new GameObject("Powerup").AddComponent<PowerUpStat>();
            powerUp.powerupName = "Double";
            powerUp.statName = "Score";
            // On collection, valueChange 50 is added to Score, and AddScore, hooked to
            // onCollectedAction, adds 5 more, so the score reads 55. At expiry only the 50 is
            // taken back, which leaves 5.
            powerUp.valueChange = 50;
            powerUp.duration = 10;
            var addScore = powerUp.gameObject.AddComponent<AddScore>();
            addScore.score = 5;
            var heard = new List<string>();
            // The events are registered under the lower-case name "double", and the test expects
            // all three to be raised for the power-up named Double.
            foreach (var name in new[] { EventNameHelper.GetPowerupCollectedEventName("double"), EventNameHelper.GetPowerupWillExpireEventName("double"), EventNameHelper.GetPowerupExpiredEventName("double") })
                EventManager.RegisterEvent<PowerUp>(name, p => heard.Add(name));
            powerUp.onCollectedAction.AddListener(addScore.DoAction);
            powerUp.Collect();
            Assert.Equal(55, stats.score);
            Assert.Single(heard);
            // Eighty percent of the 10 s duration is 8 s, so by 8.5 s the will-expire event has
            // joined the collected one.
            UnityHost.Run(8.5f, 0.1f);
            Assert.Equal(2, heard.Count);
            // By 10.5 s the expired event has fired, the bonus has been reverted and the power-up
            // object is destroyed, so it compares false.
            UnityHost.Run(2f, 0.1f);
            Assert.Equal(3, heard.Count);
            Assert.Equal(5, stats.score);
            Assert.False(powerUp);
        }

        [Fact]
        public void FloatingTextFromAPooledDefinitionRisesAndHidesAtItsEnd()
        {
            var prefab = new GameObject("Text");
            prefab.AddComponent<TMPro.TextMeshPro>();
            prefab.AddComponent<FloatingText>();
            var manager = new GameObject("FloatingTextManager");
            // The manager stays inactive while poolSize and its definition are set, so its Awake
            // sees them when SetActive(true) runs.
            manager.SetActive(false);
            var texts = manager.AddComponent<FloatingTextManager>();
            texts.poolSize = 2;
            texts.floatingTextDefinitions.Add(new FloatingTextManager.FloatingTextDefinition { type = 1, textPrefab = prefab });
            manager.SetActive(true);
            // Definition type 1 is shown at height 2, and exactly one pooled text should become
            // visible as a child of the manager.
            texts.ShowFloatingText(1, new Vector3(0, 2, 0), "+100");
            var shown = manager.GetComponentsInChildren<FloatingText>().Single();
            Assert.Equal("+100", shown.textMeshText.text);
            // Half a second later the text should have risen by about 0.3 to 0.7 units.
            UnityHost.Run(0.5f, 0.1f);
            Assert.InRange(shown.transform.position.y, 2.3f, 2.7f);
            // By 1.5 s its run is over. The pooled object is deactivated rather than destroyed, so
            // it can still be read here.
            UnityHost.Run(1f, 0.1f);
            Assert.False(shown.gameObject.activeSelf);
        }

        [Fact]
        public void DamageLowersHealthPlaysItsEffectsAndKillsAtZero()
        {
            PlayLevel();
            var box = new GameObject("Crate");
            // _maxHealth is private, so it is set by reflection while the object is inactive.
            // Activating it afterwards lets startup take 150 as its health.
            box.SetActive(false);
            var crate = box.AddComponent<ObjectStatGenericHealth>();
            typeof(ObjectStatGenericHealth).GetField("_maxHealth", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(crate, 150f);
            box.SetActive(true);
            crate.destroyOnDeath = true;
            bool died = false;
            crate.OnDeath += () => died = true;
            // Starting from 150: the first 60 leaves 90 and the second leaves 30, so there is no
            // death yet. The third 60 reaches zero and raises OnDeath.
            crate.Damage(60);
            crate.Damage(60);
            Assert.False(died);
            Assert.True(crate);
            crate.Damage(60);
            Assert.True(died);
            // Unity destroys objects at the end of a frame, so one step is needed before the crate
            // compares as destroyed.
            UnityHost.Step();
            Assert.False(crate);

            // Player damage lowers the health stat from 100 to 70. It also spawns a clone of the
            // VFX object and Unity's "One shot audio" object for the clip.
            var player = Make<PlayerDamagable>();
            player.damageSFX = AudioClip.Create("hurt", 44100, 1, 44100, false);
            player.damageVFX = new GameObject("Blood");
            player.Damage(30, Vector3.zero);
            Assert.Equal(70, stats.health);
            Assert.NotNull(GameObject.Find("Blood(Clone)"));
            Assert.NotNull(GameObject.Find("One shot audio"));
        }

        [Fact]
        public void AProjectileHitSpawnsItsImpactSendsItsDamageAndHurtsThePlayerWhenAnEnemyFired()
        {
            PlayLevel();
            GameObject shot = null;
            // Each call builds a new enemy projectile that is inactive while its particles, damage
            // and body are set. It then steps once so the projectile starts, and keeps the latest
            // object in shot.
            SphereCollider Fire()
            {
                shot = new GameObject("Shot");
                shot.SetActive(false);
                var projectile = shot.AddComponent<Projectile>();
                projectile.projectileParticle = new GameObject("Trail");
                projectile.impactParticle = new GameObject("Impact");
                projectile.isEnemyProjectile = true;
                projectile.damage = 25;
                shot.AddComponent<Rigidbody>();
                var shotCollider = shot.AddComponent<SphereCollider>();
                shot.SetActive(true);
                projectile.damageMethodName = "Damage";
                UnityHost.Step();
                return shotCollider;
            }
            var target = new GameObject("Target").AddComponent<ObjectStatGenericHealth>();
            var targetCollider = target.gameObject.AddComponent<BoxCollider>();
            // A hit on a non-player health object spends the shot and clones the impact particle.
            // It also delivers 25 damage through the method named Damage, taking the target from
            // 100 to 75 while player health stays untouched.
            UnityHost.Contact(Fire(), targetCollider);
            UnityHost.Step();
            Assert.False(shot);
            Assert.NotNull(GameObject.Find("Impact(Clone)"));
            Assert.Equal(75, target.currentHealth);
            Assert.Equal(100, stats.health);
            // A second enemy shot into an object tagged Player lowers the player's health stat
            // from 100 to 75.
            UnityHost.Contact(Fire(), new GameObject("Player") { tag = "Player" }.AddComponent<BoxCollider>());
            Assert.Equal(75, stats.health);
        }

        [Fact]
        public void AForceShieldIsOffUntilActivatedThenReportsItsLevelAndRestores()
        {
            var shield = new GameObject("Shield");
            shield.AddComponent<SphereCollider>();
            var hp = shield.AddComponent<DamageManager>();
            hp.HP = 200;
            var force = shield.AddComponent<ForceShield>();
            var levels = new List<float>();
            force.OnShieldChanged += levels.Add;
            // After one step the shield's collider is off, because the shield has not been
            // activated yet.
            UnityHost.Step();
            Assert.False(shield.GetComponent<Collider>().enabled);
            // Damage taken before activation must not report any positive shield level.
            hp.ApplyDamage(50);
            UnityHost.Step();
            Assert.DoesNotContain(levels, l => l > 0);
            force.RestoreShield();
            Assert.True(shield.GetComponent<Collider>().enabled);
            // RestoreShield brings the shield back to full. The next 50 of 200 HP leaves 150,
            // reported as 150 / 200 = 0.75.
            hp.ApplyDamage(50);
            UnityHost.Step();
            Assert.Equal(0.75f, levels.Last());
        }

        [Fact]
        public void TheAsteroidRulesAnnounceWavesAndGrantALifeEveryTenThousandPoints()
        {
            var texts = new List<string>();
            // The listener is registered before PlayLevel so that the wave text raised as the
            // level starts is not missed.
            EventManager.RegisterEvent<string>("OnShowAnimatedText", texts.Add);
            PlayLevel();
            // Waits up to 10 seconds for the first wave announcement.
            RunUntil(() => texts.Contains("Wave 1"), 10f);
            // Going from 0 to 10500 crosses 10000 and grants one life (1 to 2). Moving to 12000
            // stays below 20000, so no further life is given.
            stats.lives = 1;
            stats.score = 10500;
            Assert.Equal(2, stats.lives);
            stats.score = 12000;
            Assert.Equal(2, stats.lives);
            // Lives reaching zero end the game, and the animated text shows GAME OVER.
            stats.lives = 0;
            Assert.Contains("GAME OVER", texts);
        }

        [Fact]
        public void EventListenerComplexPassesItsPayloadToItsEvent()
        {
            var listener = new GameObject("Listener");
            // The object stays inactive while the event name and listeners are set, so it
            // registers for OnDoorLocked with them once it is activated.
            listener.SetActive(false);
            var complex = listener.AddComponent<EventListenerComplex>();
            complex.eventName = "OnDoorLocked";
            bool? got = null;
            complex.onEventBool.AddListener(b => got = b);
            var typed = new List<object>();
            complex.onEventFloat.AddListener(f => typed.Add(f));
            complex.onEventInt.AddListener(i => typed.Add(i));
            complex.onEventString.AddListener(s => typed.Add(s));
            listener.SetActive(true);
            // Each payload goes to the UnityEvent of its own type: the bool goes to onEventBool,
            // and the float, int and string reach their events in that order.
            EventManager.ExecuteEvent("OnDoorLocked", true);
            Assert.True(got);
            EventManager.ExecuteEvent("OnDoorLocked", 0.5f);
            EventManager.ExecuteEvent("OnDoorLocked", 7);
            EventManager.ExecuteEvent("OnDoorLocked", "hi");
            Assert.Equal(new object[] { 0.5f, 7, "hi" }, typed);
        }
    }
}
