/*
 * Tests build the player's fighter as a scene would hold it and run it inside the example host's
 * scene, checking that control and firing open only while a level runs, that death freezes, hides
 * and respawns it, and that an AI fighter credits score only for the player's finishing hit.
 * Fighter wires every component on an inactive root before activating it, and Missiles counts
 * fired missile clones as the sign that firing happened.
 */
using AirStrikeKit;
using SolvoVik;
using UnityEngine;
using VRTK;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// The player's fighter (control, death and respawn) and the AI fighters it shoots down.
    /// </summary>
    public class FlightTests : GameTest
    {
        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        /// The player's fighter as a scene holds it: flight, weapons, a VR stick, its body and cockpit, a shield.
        static PlayerFlightController Fighter()
        {
            var root = new GameObject("Fighter");
            // The root stays inactive until every field is assigned, so the components' Awake and
            // OnEnable, run when it is activated at the end, see the finished wiring.
            root.SetActive(false);
            root.AddComponent<Rigidbody>().useGravity = false;
            // The clones of this template, named Missile(Clone), are what Missiles counts.
            root.AddComponent<WeaponController>().Missile = new GameObject("Missile");
            var stick = Child(root, "Stick");
            stick.AddComponent<VRTK_InteractableObject>();
            stick.AddComponent<VRJoystick>();
            var controller = root.AddComponent<PlayerFlightController>();
            controller.disableOnStart = true;
            var death = root.AddComponent<PlayerFlightDeath>();
            // Body and Cockpit are later found by name to check they are hidden on death and shown
            // on respawn.
            death.fighter = Child(root, "Body");
            death.cockpit = Child(root, "Cockpit");
            var explosion = new GameObject("Explosion");
            // An inactive explosion template; its clone, found as Explosion(Clone), marks the
            // death.
            explosion.SetActive(false);
            death.explosion = explosion;
            var shield = Child(root, "Shield");
            shield.AddComponent<SphereCollider>();
            shield.AddComponent<DamageManager>();
            shield.AddComponent<ForceShield>();
            root.SetActive(true);
            return controller;
        }

        /// <summary>
        /// FindObjectsOfType returns only active objects, so inactive clones are not counted.
        /// </summary>
        static int Missiles() => System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Missile(Clone)").Length;

        [Fact]
        public void PlayerFighterIsSteeredAndFiresOnlyInALevelIsReleasedASecondAfterItStartsAndFrozenAtItsEnd()
        {
            StartToMainMenu();
            var fighter = Fighter();
            var flight = fighter.flight;
            var body = fighter.GetComponent<Rigidbody>();
            var levelEnd = Make<GameEventListener>();
            // Disabled while eventType is set, then re-enabled so it registers for OnLevelDidEnd
            // rather than the value it had when Make added it.
            levelEnd.enabled = false;
            levelEnd.eventType = GameEventType.OnLevelDidEnd;
            levelEnd.action.AddListener(fighter.LevelEnded);
            levelEnd.enabled = true;
            UnityHost.SetAxis("Horizontal", 1f);
            UnityHost.Press("Fire1");
            // At the main menu, with steering and fire held for half a second, nothing fires and
            // the body stays kinematic.
            UnityHost.Run(0.5f);
            Assert.Equal(0, Missiles());
            Assert.True(body.isKinematic);

            flight.HP = 10;
            flight.Speed = 90f;
            UnityHost.Release("Fire1");
            UnityHost.SetAxis("Horizontal", 0f);
            // Starting a level resets HP to 100 and speed to 50 despite the 10 and 90 set above;
            // the body stays kinematic until about a second in, checked at 1.1 s.
            Assert.True(UnityHost.Click("UIB - Play"));
            RunUntil(() => GameManager.Instance.levelInProgress);
            Assert.Equal(100, flight.HP);
            Assert.Equal(50f, flight.Speed);
            Assert.True(body.isKinematic);
            UnityHost.Run(1.1f);
            Assert.False(body.isKinematic);
            Assert.True(flight.enabled);

            // Half a second of full right and up input is expected to turn the nose 15 to 25
            // degrees in yaw, raise speed past 55 and keep velocity within 5 degrees of the nose.
            UnityHost.SetAxis("Horizontal", 1f);
            UnityHost.SetAxis("Vertical", 1f);
            UnityHost.Press("Fire1");
            UnityHost.Run(0.5f);
            Assert.InRange(flight.transform.eulerAngles.y, 15f, 25f);
            Assert.True(flight.Speed > 55f);
            Assert.True(Vector3.Angle(body.velocity, flight.transform.forward) < 5f);
            Assert.True(Missiles() > 0);

            UnityHost.Release("Fire1");
            UnityHost.SetAxis("Horizontal", 0f);
            UnityHost.SetAxis("Vertical", 0f);
            // In the STEAM setup a stick tilted 15 degrees about X and used from the right
            // controller must drop the nose by more than 0.1 in forward.y and fire exactly one
            // missile.
            VRManager.Instance.ApplySetup(VRSetupType.STEAM);
            var stick = fighter.GetComponentInChildren<VRJoystick>();
            stick.transform.localRotation = Quaternion.Euler(15f, 0f, 0f);
            float pitch = flight.transform.forward.y;
            int fired = Missiles();
            stick.GetComponent<VRTK_InteractableObject>().Use(new GameObject("RightController"));
            UnityHost.Run(0.5f);
            Assert.True(flight.transform.forward.y < pitch - 0.1f);
            Assert.Equal(fired + 1, Missiles());

            // Losing the level freezes the fighter: kinematic, flight disabled and velocity
            // zeroed.
            LevelManager.Instance.LoseLevel(0);
            Assert.True(body.isKinematic);
            Assert.False(flight.enabled);
            Assert.True(body.velocity == Vector3.zero);
        }

        [Fact]
        public void PlayerFighterDeathReportsHealthDropsTheShieldFreezesHidesExplodesAndRespawnsNextLevel()
        {
            PlayLevel();
            var fighter = Fighter();
            var enemy = new GameObject("Enemy");
            // A 30-damage hit shows as 70 health in the status manager; the next 100-damage hit,
            // sent as a bare int, takes the shield to 0 HP and kills the fighter.
            fighter.SendMessage("ApplyDamage", new DamagePack { Damage = 30, Owner = enemy });
            UnityHost.Step();
            Assert.Equal(70, PlayerStatusManager.Instance.health);

            fighter.SendMessage("ApplyDamage", 100);
            UnityHost.Step();
            var shield = fighter.GetComponentInChildren<ForceShield>(true);
            Assert.Equal(0, shield.GetComponent<DamageManager>().HP);
            Assert.True(fighter.GetComponent<Rigidbody>().isKinematic);
            Assert.False(fighter.flight.enabled);
            Assert.False(fighter.transform.Find("Body").gameObject.activeSelf);
            Assert.False(fighter.transform.Find("Cockpit").gameObject.activeSelf);
            Assert.NotNull(GameObject.Find("Explosion(Clone)"));
            Assert.Equal(0, PlayerStatusManager.Instance.health);

            // Allows up to 10 s for a level to be in progress again, after which the fighter is
            // expected visible and back at 100 HP.
            RunUntil(() => GameManager.Instance.levelInProgress, 10f);
            Assert.True(fighter.transform.Find("Body").gameObject.activeSelf);
            Assert.True(fighter.transform.Find("Cockpit").gameObject.activeSelf);
            Assert.Equal(100, fighter.flight.HP);
        }

        [Fact]
        public void AnAIFighterShotDownByThePlayerScoresItsPointsAndGetsItsHPBackWhenReused()
        {
            PlayLevel();
            var player = Fighter();
            var ai = new GameObject("AI");
            ai.SetActive(false);
            var flight = ai.AddComponent<FlightSystem>();
            flight.HP = 60;
            ai.AddComponent<AIFlightController>();
            ai.SetActive(true);
            var wingman = new GameObject("Wingman");

            // The AI's 60 HP is used up by 20 from the player and 40 from the wingman; as the
            // finishing hit is not the player's, the score stays 0.
            ai.SendMessage("ApplyDamage", new DamagePack { Damage = 20, Owner = player.gameObject });
            ai.SendMessage("ApplyDamage", new DamagePack { Damage = 40, Owner = wingman });
            Assert.Equal(0, PlayerStatusManager.Instance.score);

            // Deactivating and reactivating restores HP to 60 and clears LatestHit; one 60-damage
            // player hit then scores 50.
            ai.SetActive(false);
            ai.SetActive(true);
            Assert.Equal(60, flight.HP);
            Assert.Null(flight.LatestHit);
            ai.SendMessage("ApplyDamage", new DamagePack { Damage = 60, Owner = player.gameObject });
            Assert.Equal(50, PlayerStatusManager.Instance.score);
        }
    }
}
