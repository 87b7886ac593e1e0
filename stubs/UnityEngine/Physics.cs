// Stand-in for the Unity engine: Physics raycasts against box and sphere colliders, Collider, Rigidbody (values only, no dynamics)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_collider;
        internal Vector3 m_point;
        internal Vector3 m_normal;
        internal float m_distance;

        public Collider collider { get { return m_collider; } }
        public Vector3 point { get { return m_point; } set { m_point = value; } }
        public Vector3 normal { get { return m_normal; } set { m_normal = value; } }
        public float distance { get { return m_distance; } set { m_distance = value; } }
        public Transform transform { get { return Object.IsNull(m_collider) ? null : m_collider.transform; } }
        public Rigidbody rigidbody { get { return Object.IsNull(m_collider) ? null : m_collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            List<RaycastHit> hits = Cast(origin, direction, distance, layerMask);
            if (hits.Count == 0)
            {
                hitInfo = new RaycastHit();
                return false;
            }
            hitInfo = hits[0];
            return true;
        }

        public static bool Raycast(Ray ray)
        {
            RaycastHit hit;
            return Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, float distance)
        {
            RaycastHit hit;
            return Raycast(ray.origin, ray.direction, out hit, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return Cast(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            return Cast(ray.origin, ray.direction, distance, DefaultRaycastLayers).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, distance, layerMask).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
        {
            return Cast(origin, direction, Mathf.Infinity, DefaultRaycastLayers).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
        {
            return Cast(origin, direction, distance, DefaultRaycastLayers).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            return Cast(origin, direction, distance, layerMask).ToArray();
        }

        /// <summary>Every hit of enabled colliders on active objects, nearest first.</summary>
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude < 1e-12f) return hits;
            foreach (Collider c in Engine.s_colliders.ToArray())
            {
                if (c.m_destroyed || !c.enabled || !c.m_gameObject.IsLive) continue;
                if (((1 << c.m_gameObject.layer) & layerMask) == 0) continue;
                RaycastHit hit;
                if (c.IntersectRay(origin, dir, distance, out hit)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.m_distance.CompareTo(b.m_distance));
            return hits;
        }

        /// <summary>Slab test of a ray against an axis-aligned box; a start inside the box is no hit unless allowInside.</summary>
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, bool allowInside)
        {
            return RayBox(o, d, min, max, out t, allowInside, out _);
        }

        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, bool allowInside, out int axis)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            axis = -1;
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i], lo = Math.Min(min[i], max[i]), hi = Math.Max(min[i], max[i]);
                if (Math.Abs(di) < 1e-12f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2)
                {
                    float s = t1;
                    t1 = t2;
                    t2 = s;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    axis = i;
                }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0f) return false;
            if (tmin < 0f)
            {
                if (!allowInside) return false;
                t = 0f;
                return true;
            }
            t = tmin;
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        public PhysicMaterial sharedMaterial;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !ReferenceEquals(t, null); t = t.m_parent)
                {
                    Rigidbody r = t.m_gameObject.GetComponent<Rigidbody>();
                    if (!ReferenceEquals(r, null)) return r;
                }
                return null;
            }
        }

        /// <summary>World axis-aligned bounding box.</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || !m_gameObject.IsLive) return false;
            return IntersectRay(ray.origin, ray.direction, distance, out hitInfo);
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 mn = b.min, mx = b.max;
            return new Vector3(Mathf.Clamp(position.x, mn.x, mx.x), Mathf.Clamp(position.y, mn.y, mx.y), Mathf.Clamp(position.z, mn.z, mx.z));
        }

        internal virtual bool IntersectRay(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return false;
        }

        internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(t.TransformPoint(center - e), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                b.Encapsulate(t.TransformPoint(center + corner));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public Vector3 extents
        {
            get { return size * 0.5f; }
            set { size = value * 2f; }
        }

        public override Bounds bounds { get { return WorldBounds(transform, center, size); } }

        internal override bool IntersectRay(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Transform t = transform;
            Vector3 lo = t.InverseTransformPoint(origin);
            Vector3 ld = t.InverseTransformPoint(origin + dir) - lo;
            Vector3 e = size * 0.5f;
            float dist;
            int axis;
            if (!Physics.RayBox(lo, ld, center - e, center + e, out dist, false, out axis)) return false;
            if (dist > maxDistance) return false;
            Vector3 n = Vector3.zero;
            if (axis >= 0) n[axis] = ld[axis] > 0f ? -1f : 1f;
            hit.m_collider = this;
            hit.m_distance = dist;
            hit.m_point = origin + dir * dist;
            hit.m_normal = (t.rotation * n).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius;
                return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
            }
        }

        internal override bool IntersectRay(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 oc = origin - c;
            if (oc.sqrMagnitude <= r * r) return false;
            float b = Vector3.Dot(oc, dir);
            float disc = b * b - (oc.sqrMagnitude - r * r);
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f || t > maxDistance) return false;
            hit.m_collider = this;
            hit.m_distance = t;
            hit.m_point = origin + dir * t;
            hit.m_normal = (hit.m_point - c).normalized;
            return true;
        }
    }

    public class PhysicMaterial : Object
    {
        public float bounciness;
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;

        public PhysicMaterial() { }
        public PhysicMaterial(string name) { m_name = name; }
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    /// <summary>Keeps its values; there are no dynamics, so nothing ever moves by itself.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        public RigidbodyConstraints constraints;
        [NonSerialized] private bool m_sleeping;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force) { m_sleeping = false; }
        public void AddForce(Vector3 force, ForceMode mode) { m_sleeping = false; }
        public void AddForce(float x, float y, float z) { m_sleeping = false; }
        public void AddRelativeForce(Vector3 force) { m_sleeping = false; }
        public void AddTorque(Vector3 torque) { m_sleeping = false; }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { m_sleeping = false; }
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public void Sleep() { m_sleeping = true; }
        public void WakeUp() { m_sleeping = false; }
        public bool IsSleeping() { return m_sleeping; }
    }
}
