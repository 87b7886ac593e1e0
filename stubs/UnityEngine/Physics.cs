// Stand-in for the Unity engine: Physics raycasts against box colliders, Collider, Rigidbody (plain gravity and forces, resting on the collider below)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Ray queries test each collider that is enabled, not destroyed, on a live object and on a
    /// layer in the mask, and sort the hits nearest first. The base Collider never reports a hit.
    /// BoxCollider maps the ray into its local space and runs the RayBox slab test there.
    /// Rigidbody.Step moves a body by gravity and accumulated force, and lands it on the top of a
    /// collider below it.
    /// </summary>
    public struct RaycastHit
    {
        internal Collider m_collider;
        internal float m_distance;

        public Collider collider { get { return m_collider; } }
        public float distance { get { return m_distance; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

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

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            return Cast(ray.origin, ray.direction, distance, DefaultRaycastLayers).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
        {
            return Cast(origin, direction, distance, DefaultRaycastLayers).ToArray();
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

        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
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
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0f) return false;
            if (tmin < 0f) return false;
            t = tmin;
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>World axis-aligned bounding box.</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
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

        public override Bounds bounds { get { return WorldBounds(transform, center, size); } }

        internal override bool IntersectRay(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Transform t = transform;
            Vector3 lo = t.InverseTransformPoint(origin);
            Vector3 ld = t.InverseTransformPoint(origin + dir) - lo;
            Vector3 e = size * 0.5f;
            float dist;
            if (!Physics.RayBox(lo, ld, center - e, center + e, out dist)) return false;
            if (dist > maxDistance) return false;
            hit.m_collider = this;
            hit.m_distance = dist;
            return true;
        }
    }

    /// <summary>Plain dynamics: no rotation, toppling or sideways collisions.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        private Vector3 m_force;

        public void AddForce(Vector3 force) { m_force += force; }

        /// <summary>
        /// One fixed step: a non-kinematic body gains gravity and its forces over its mass, and moves by
        /// its velocity; moving down, it rests on top of the nearest collider below that overlaps it
        /// across (not its own hierarchy's), which takes all its speed.
        /// </summary>
        internal void Step(float dt)
        {
            Vector3 force = m_force;
            m_force = Vector3.zero;
            if (isKinematic) return;
            // Gravity is fixed at Unity's default of -9.81 on y, whereas Unity reads the settable
            // Physics.gravity.
            velocity += ((useGravity ? new Vector3(0f, -9.81f, 0f) : Vector3.zero) + force / mass) * dt;
            Vector3 move = velocity * dt;
            Collider own = collider;
            // A body with no collider of its own still lands, as a zero-size box at its position,
            // whereas in Unity a Rigidbody without a collider passes through everything.
            Bounds b = own != null ? own.bounds : new Bounds(transform.position, Vector3.zero);
            float top = float.NegativeInfinity;
            // Only downward moves are checked, so a body moving up or level passes through
            // colliders that Unity would stop it at.
            if (move.y < 0f)
                foreach (Collider c in Engine.s_colliders)
                {
                    if (c.m_destroyed || !c.enabled || !c.m_gameObject.IsLive || Owns(c.transform)) continue;
                    Bounds o = c.bounds;
                    if (o.min.x < b.max.x && o.max.x > b.min.x && o.min.z < b.max.z && o.max.z > b.min.z
                        && o.max.y <= b.min.y + 1e-3f && o.max.y >= b.min.y + move.y && o.max.y > top) top = o.max.y;
                }
            if (top > float.NegativeInfinity)
            {
                move.y = top - b.min.y;
                velocity = Vector3.zero;
            }
            transform.position += move;
        }

        private bool Owns(Transform t)
        {
            for (; !ReferenceEquals(t, null); t = t.m_parent)
                if (ReferenceEquals(t, transform)) return true;
            return false;
        }
    }
}
