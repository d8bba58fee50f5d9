/*
 * Tests drive the string-keyed EventManager, the game-time ScheduleManager and a few small scene
 * behaviours through UnityHost, which steps frames, advances time and simulates key presses and
 * collider contacts. Each test builds objects with the base class's Make helper, sets their
 * fields, then acts and asserts. GameEventType values reach the same named channels through
 * ToString, so game events and plain named events share one dispatcher.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// The shared core: named events, scheduling, and the small behaviours that run on them.
    /// </summary>
    public class CoreTests : GameTest
    {
        [Fact]
        public void EventSenderReachesEventListenerAndGameEventListenerStopsWhenDisabled()
        {
            var listener = Make<EventListener>();
            listener.eventName = "OnDoorOpened";
            int heard = 0;
            listener.action.AddListener(() => heard++);
            // Make adds the component to an active object, so Unity has already run Awake before
            // eventName is set; sending Awake again makes the listener set itself up with the name
            // assigned above.
            listener.SendMessage("Awake");
            var sender = Make<EventSender>();
            sender.eventName = "OnDoorOpened";
            sender.SendEvent();
            Assert.Equal(1, heard);

            var gameListener = Make<GameEventListener>();
            gameListener.eventType = GameEventType.OnLevelDidStart;
            // Switching the component off and on replays OnDisable and OnEnable so it picks up the
            // eventType just set; the event sent after disabling it again must not count, leaving
            // started at 1.
            gameListener.enabled = false;
            gameListener.enabled = true;
            int started = 0;
            gameListener.action.AddListener(() => started++);
            EventManager.ExecuteEvent(GameEventType.OnLevelDidStart.ToString());
            gameListener.enabled = false;
            EventManager.ExecuteEvent(GameEventType.OnLevelDidStart.ToString());
            Assert.Equal(1, started);
        }

        [Fact]
        public void SendEventOnKeyPressSendsStringOrElseInt()
        {
            var keys = Make<SendEventOnKeyPress>();
            keys.keyCode = KeyCode.E;
            keys.eventName = "OnUse";
            keys.argInt = 7;
            var got = new List<object>();
            EventManager.RegisterEvent<int>("OnUse", i => got.Add(i));
            EventManager.RegisterEvent<string>("OnUse", s => got.Add(s));
            // Holding E across two steps still yields one event, so only the press sends; after
            // release, setting argString makes the next press send the string on the string
            // channel instead of 7 on the int channel.
            UnityHost.Press("E");
            UnityHost.Step();
            UnityHost.Step();
            UnityHost.Release("E");
            keys.argString = "door";
            UnityHost.Press("E");
            UnityHost.Step();
            Assert.Equal(new object[] { 7, "door" }, got);
        }

        [Fact]
        public void EventManagerKeepsOrderChannelsAndSurvivesUnregisterDuringDispatch()
        {
            var calls = new List<string>();
            System.Action second = () => calls.Add("second");
            System.Action first = null;
            // first removes second while the untyped dispatch of E is running; second must not run
            // and nothing may throw, which the base class checks through UnityHost.Exceptions on
            // Dispose.
            first = () => { calls.Add("first"); EventManager.UnregisterEvent("E", second); };
            EventManager.RegisterEvent("E", first);
            EventManager.RegisterEvent("E", second);
            EventManager.RegisterEvent<int>("E", i => calls.Add("typed " + i));
            EventManager.ExecuteEvent("E");
            // The int argument reaches only the typed listener and none of the untyped ones; an
            // event nobody registered is a no-op.
            EventManager.ExecuteEvent("E", 3);
            EventManager.ExecuteEvent("Nobody");
            Assert.Equal(new[] { "first", "typed 3" }, calls);

            var dead = Make<GameEventListener>();
            dead.eventType = GameEventType.OnGameWon;
            int deadCalls = 0;
            dead.action.AddListener(() => deadCalls++);
            // The listener is destroyed at once; dispatching its event must neither call its
            // action nor stop the listener registered after it, seen as calls ending with alive.
            Object.DestroyImmediate(dead.gameObject);
            EventManager.RegisterEvent(GameEventType.OnGameWon.ToString(), () => calls.Add("alive"));
            EventManager.ExecuteEvent(GameEventType.OnGameWon.ToString());
            Assert.Equal(0, deadCalls);
            Assert.Equal("alive", calls[^1]);
        }

        [Fact]
        public void ScheduledCallbacksRunOnGameTimeAndCancelIsHarmlessAfterwards()
        {
            int ran = 0, cancelled = 0;
            var ev = ScheduleManager.Schedule(0.5f, () => ran++);
            var other = ScheduleManager.Schedule(0.5f, () => cancelled++);
            ScheduleManager.Cancel(ref other);
            Assert.Null(other);
            // Trace: 0.4 s is short of 0.5; with timeScale 0 a further second of frames adds no
            // game time; back at scale 1, 0.2 s more brings game time to 0.6 and the callback runs
            // once.
            UnityHost.Run(0.4f);
            Assert.Equal(0, ran);
            Time.timeScale = 0f;
            UnityHost.Run(1f);
            Assert.Equal(0, ran);
            Time.timeScale = 1f;
            UnityHost.Run(0.2f);
            Assert.Equal(1, ran);
            // Cancelling an event that has already run changes nothing, and the one cancelled
            // before its time never runs.
            ScheduleManager.Cancel(ref ev);
            UnityHost.Run(1f);
            Assert.Equal(1, ran);
            Assert.Equal(0, cancelled);
        }

        [Fact]
        public void RotateObjectTurnsATenthOfItsSpeedInDegreesPerSecondAroundItsAxis()
        {
            var rotator = Make<RotateObject>();
            rotator.speed = 100f;
            rotator.direction = RotateObject.AXIS_DIRECTION.Y;
            // One second in 0.1 s steps at speed 100 gives 10 degrees about Y, a tenth of speed
            // per second, compared to one decimal place.
            UnityHost.Run(1f, 0.1f);
            Assert.Equal(10f, rotator.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void ReplaceOnCollisionSwapsOnlyOnAHardHit()
        {
            var prefab = new GameObject("Debris");
            var vase = Make<ReplaceOnCollision>("Vase");
            vase.prefab = prefab;
            vase.breakForce = 5f;
            var vaseCollider = vase.gameObject.AddComponent<BoxCollider>();
            var ball = new GameObject("Ball").AddComponent<SphereCollider>();
            var body = ball.gameObject.AddComponent<Rigidbody>();
            // With breakForce 5, a 2 m/s hit leaves the vase in place and a 20 m/s hit destroys it
            // and spawns a Debris clone; a destroyed Unity object compares false.
            body.velocity = new Vector3(0, 0, 2f);
            UnityHost.Contact(vaseCollider, ball);
            UnityHost.Step();
            Assert.True(vase);
            body.velocity = new Vector3(0, 0, 20f);
            UnityHost.Contact(vaseCollider, ball);
            UnityHost.Step();
            Assert.False(vase);
            Assert.NotNull(GameObject.Find("Debris(Clone)"));
        }

        [Fact]
        public void BulletExplodesAtTheContactPointAndIsRemoved()
        {
            var explosion = new GameObject("Explosion");
            var shot = Make<bullet>("Bullet");
            shot.explo = explosion;
            var shotCollider = shot.gameObject.AddComponent<SphereCollider>();
            var wall = new GameObject("Wall").AddComponent<BoxCollider>();
            wall.transform.position = new Vector3(0, 0, 1f);
            UnityHost.Contact(shotCollider, wall);
            UnityHost.Step();
            Assert.False(shot);
            var made = GameObject.Find("Explosion(Clone)");
            Assert.NotNull(made);
            // With the shot at the origin and the wall centred at z 1, the explosion is expected
            // midway, at z 0.5.
            Assert.Equal(0.5f, made.transform.position.z, 3);
        }
    }
}
