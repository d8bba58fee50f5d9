// Stand-in for UnityEngine's physics: colliders, rigidbodies and plain queries; no contact simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);
        /// <summary>
        /// Centered on the transform's position with axes kept to world space, so center and
        /// rotation do not move or turn the box, unlike Unity, whose bounds follow both.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, LocalSize()));
        internal virtual Vector3 LocalSize() => Vector3.one;

        /// Distance along the ray to this collider's surface, or -1 when it misses.
        internal virtual float Intersect(Ray ray) => bounds.IntersectRay(ray, out var d) ? d : -1f;
        public virtual Vector3 ClosestPoint(Vector3 p) => bounds.ClosestPoint(p);
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            float d = Intersect(ray);
            hit = new RaycastHit(this, ray, d);
            return d >= 0f && d <= maxDistance;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalSize() => size;
        internal override float Intersect(Ray ray)
        {
            var o = transform.InverseTransformPoint(ray.origin);
            var d = transform.InverseTransformDirection(ray.direction);
            d = new Vector3(d.x / transform.lossyScale.x, d.y / transform.lossyScale.y, d.z / transform.lossyScale.z);
            if (!new Bounds(center, size).IntersectRay(new Ray(o, d), out var local)) return -1f;
            return Vector3.Distance(ray.origin, transform.TransformPoint(o + d.normalized * local));
        }
        public override Vector3 ClosestPoint(Vector3 p) => transform.TransformPoint(new Bounds(center, size).ClosestPoint(transform.InverseTransformPoint(p)));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y), Mathf.Abs(transform.lossyScale.z));
        internal override Vector3 LocalSize() => Vector3.one * radius * 2f;
        internal override float Intersect(Ray ray)
        {
            var c = transform.TransformPoint(center);
            float r = WorldRadius, b = Vector3.Dot(ray.origin - c, ray.direction), q = (ray.origin - c).sqrMagnitude - r * r;
            float disc = b * b - q;
            if (disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc);
            // A ray that starts inside the sphere hits at distance 0 here, while Unity's raycasts
            // do not detect a collider whose inside holds the ray's origin.
            return t >= 0f ? t : q <= 0f ? 0f : -1f;
        }
        public override Vector3 ClosestPoint(Vector3 p)
        {
            var c = transform.TransformPoint(center);
            var d = p - c;
            return d.magnitude <= WorldRadius ? p : c + d.normalized * WorldRadius;
        }
    }

    /// <summary>
    /// Rays and ClosestPoint use the box from LocalSize, not a capsule shape as in Unity.
    /// </summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Vector3 LocalSize()
        {
            var s = Vector3.one * radius * 2f;
            s[direction] = Mathf.Max(height, radius * 2f);
            return s;
        }
    }

    /// <summary>
    /// Has no mesh: queries see the base Collider's unit box scaled by the transform, while Unity
    /// tests the mesh itself.
    /// </summary>
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
    }

    public class Rigidbody : Component
    {
        Vector3 pendingAcceleration;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        /// <summary>
        /// The position is ignored, so no torque arises, unlike Unity, where a force off the centre
        /// of mass also spins the body.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Torque is divided by mass, not by an inertia tensor as in Unity.
            angularVelocity += mode == ForceMode.Force || mode == ForceMode.Impulse ? torque / mass * (mode == ForceMode.Force ? Time.fixedDeltaTime : 1f) : torque * (mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f);
        }
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
        public void Sleep() { velocity = angularVelocity = Vector3.zero; }
        /// <summary>
        /// Does nothing, and Sleep only zeroes both velocities.
        /// </summary>
        public void WakeUp() { }

        internal override void FixedStep(float dt)
        {
            if (isKinematic) { pendingAcceleration = Vector3.zero; return; }
            velocity += (pendingAcceleration + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            velocity *= 1f / (1f + drag * dt);
            pendingAcceleration = Vector3.zero;
            transform.position += velocity * dt;
            if (!freezeRotation && angularVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    /// <summary>
    /// Joints here are plain data: nothing links the bodies or breaks at breakForce or breakTorque,
    /// unlike Unity.
    /// </summary>
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
    }
    public class FixedJoint : Joint { }

    public struct RaycastHit
    {
        /// <summary>
        /// The normal points from the collider's bounds centre to the hit point, not along the
        /// surface as Unity reports, so an off-centre hit on a box face gives a slanted normal.
        /// </summary>
        internal RaycastHit(Collider c, Ray ray, float d) { collider = c; distance = d; point = ray.GetPoint(Mathf.Max(d, 0f)); normal = (point - c.bounds.center).normalized; }
        public Collider collider { get; }
        public float distance { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    /// What one side of a contact is told: the other collider, its object and rigidbody.
    public class Collision
    {
        internal Collision(Collider other, Collider self)
        {
            collider = other;
            var p = self.ClosestPoint(other.bounds.center);
            contacts = new[] { new ContactPoint { point = p, normal = (self.bounds.center - other.bounds.center).normalized, thisCollider = self, otherCollider = other } };
            var a = self.attachedRigidbody; var b = other.attachedRigidbody;
            relativeVelocity = (b ? b.velocity : Vector3.zero) - (a ? a.velocity : Vector3.zero);
        }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public ContactPoint[] contacts { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint GetContact(int index) => contacts[index];
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore));

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            ray = new Ray(ray.origin, ray.direction);
            // Results come sorted nearest first; Unity gives RaycastAll hits in no set order.
            return Colliders(layerMask, q).Select(c => new RaycastHit(c, ray, c.Intersect(ray)))
                .Where(h => h.distance >= 0f && h.distance <= maxDistance).OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask, q);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(origin, direction, out _, maxDistance, layerMask, q);
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(ray, out _, maxDistance, layerMask, q);
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask, q);
            int n = Math.Min(hits.Length, results.Length);
            Array.Copy(hits, results, n);
            return n;
        }
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => RaycastNonAlloc(new Ray(origin, direction), results, maxDistance, layerMask, q);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Colliders(layerMask, q).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
    }
}
