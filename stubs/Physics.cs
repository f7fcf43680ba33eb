// Stand-in for the engine's physics queries: sphere and box colliders, rays and raycasts against
// live active colliders, plus value-only Rigidbody and Collision (no simulation).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        // Distance along the (unit) ray to where it enters this collider, or null when missed.
        internal virtual float? Hit(Vector3 o, Vector3 d) => null;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        internal override float? Hit(Vector3 o, Vector3 d)
        {
            float r = WorldRadius;
            Vector3 oc = o - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - c;
            if (disc < 0) return null;
            float sq = Mathf.Sqrt(disc), t0 = -b - sq, t1 = -b + sq;
            if (t1 < 0) return null;
            return t0 >= 0 ? t0 : 0f;   // origin inside: hit at the origin
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Ignores rotation, so rays test an axis-aligned box of the scaled size, while
                // Unity's box collider turns with its transform.
                return new Bounds(transform.TransformPoint(center),
                    Vector3.Scale(size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
            }
        }

        internal override float? Hit(Vector3 o, Vector3 d)
        {
            Bounds bb = bounds;
            Vector3 lo = bb.min, hi = bb.max;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float li = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, hiI = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
                if (di == 0)
                {
                    if (oi < li || oi > hiI) return null;
                    continue;
                }
                float t1 = (li - oi) / di, t2 = (hiI - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
            }
            if (tmax < tmin || tmax < 0) return null;
            // A ray starting inside reports distance 0, whereas Unity's raycasts do not detect a
            // collider their origin lies inside.
            return tmin >= 0 ? tmin : 0f;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            RaycastHit[] hits = RaycastAll(ray);
            hit = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        // All hits, nearest first (ties in creation order).
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            Vector3 d = ray.direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.all)
            {
                // Layers are not checked, so objects on Ignore Raycast are hit too, unlike Unity's
                // default raycast layers.
                if (go.destroyed || go.isPrefab || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider col && col.enabled && col.Hit(ray.origin, d) is float t)
                        hits.Add(new RaycastHit { collider = col, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        /// <summary>
        /// Adds force straight to velocity, ignoring mass and time step, unlike Unity.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
    }
}
