// Stand-in for the AirStrikeKit flight plug-in's FlightSystem: flies its Rigidbody forward at its speed, turned by the axis and turn controls, and takes damage as a DamageManager, remembering who hit last.
using SolvoVik;
using UnityEngine;

namespace AirStrikeKit
{
    [RequireComponent(typeof(Rigidbody))]
    public class FlightSystem : DamageManager
    {
        public float Speed = 50f, SpeedMin = 20f, SpeedMax = 100f, Acceleration = 20f;
        /// Degrees a second at full input: pitch and roll (AxisControl), yaw (TurnControl).
        public float RotationSpeed = 60f, TurnSpeed = 40f;
        /// Locks rotation about that local axis.
        public bool FixedX, FixedY, FixedZ;
        public bool SimpleControl;
        public WeaponController WeaponControl;
        public GameObject LatestHit;
        float startSpeed;

        void Awake() { startSpeed = Speed; }

        /// x rolls, y pitches.
        public void AxisControl(Vector2 axis) => Turn(new Vector3(axis.y, 0f, -axis.x) * RotationSpeed);
        public void TurnControl(float turn) => Turn(new Vector3(0f, turn * TurnSpeed, 0f));
        public void SpeedUp(float delta)
        {
            if (enabled) Speed = Mathf.Clamp(Speed + delta * Acceleration * Time.deltaTime, SpeedMin, SpeedMax);
        }

        void Turn(Vector3 degreesPerSecond)
        {
            if (!enabled) return;
            if (FixedX) degreesPerSecond.x = 0f;
            if (FixedY) degreesPerSecond.y = 0f;
            if (FixedZ) degreesPerSecond.z = 0f;
            transform.Rotate(degreesPerSecond * Time.deltaTime);
        }

        void FixedUpdate()
        {
            var body = GetComponent<Rigidbody>();
            if (!body.isKinematic) body.velocity = transform.forward * Speed;
        }

        public void Reset()
        {
            Speed = startSpeed;
            LatestHit = null;
        }

        public override void ApplyDamage(DamagePack damage)
        {
            LatestHit = damage.Owner;
            base.ApplyDamage(damage);
        }
    }
}
