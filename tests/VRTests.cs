using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// The VR rig, the avatar and its controllers, and the small behaviours placed around a scene.
    /// </summary>
    public class VRTests : GameTest
    {
        static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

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
    }
}
