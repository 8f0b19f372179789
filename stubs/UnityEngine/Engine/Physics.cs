// Stand-in for Unity's Physics queries and colliders: not Unity, only what the game's scripts call.
// Raycasts test the enabled box colliders (oriented, scaled) of active objects. No rigidbody simulation: a Rigidbody only
// lets its colliders' trigger messages go out, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static bool queriesHitBackfaces;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        // Fills results with the nearest hits first; returns how many were stored.
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(ray.origin, ray.direction, maxDistance, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero)
                return hits;
            Collider.all.RemoveAll(c => c == null);
            foreach (Collider c in Collider.all)
            {
                if (!c.enabled || c.go.Asleep || !c.go.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                if (c.Intersect(origin, d, out float t, out Vector3 n) && t <= maxDistance)
                    hits.Add(new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // The physics step's trigger messages: OnTriggerEnter to the scripts of both objects when a trigger collider
        // and another collider meet (their world boxes overlap), one of them on a Rigidbody.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void SendTriggers()
        {
            Collider.all.RemoveAll(c => c == null);
            var live = Collider.all.Where(c => c.enabled && !c.go.Asleep && c.go.activeInHierarchy && c.LocalBox(out _, out _)).ToList();
            var onBody = live.Where(c => c.OnBody).ToHashSet();
            var bounds = live.ToDictionary(c => c, c => c.WorldBounds);
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in live.Where(c => c.isTrigger))
                foreach (Collider b in live)
                    if (a != b && !now.Contains((b, a)) && (onBody.Contains(a) || onBody.Contains(b)) && bounds[a].Intersects(bounds[b]))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)) && !touching.Contains((b, a)))
                        {
                            Enter(a, b);
                            Enter(b, a);
                        }
                    }
            touching = now;
        }

        static void Enter(Collider c, Collider other)
        {
            foreach (var m in c.go.comps.OfType<MonoBehaviour>().ToList())
                if (m.isOn && !m.destroyed)
                    Host.Send(m, "OnTriggerEnter", other);
        }
    }

    public class Rigidbody : Component
    {
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        public bool enabled = true;
        public bool isTrigger;

        internal bool OnBody => transform.GetComponentInParent<Rigidbody>() != null;

        internal Bounds WorldBounds
        {
            get
            {
                LocalBox(out Vector3 center, out Vector3 size);
                return WorldBox(transform, center, size);
            }
        }

        public Collider()
        {
            all.Add(this);
        }

        // The collider's box in the object's local space, where the ray test runs; a bare Collider has no shape.
        internal virtual bool LocalBox(out Vector3 center, out Vector3 size)
        {
            center = size = Vector3.zero;
            return false;
        }

        internal bool Intersect(Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            dist = 0f;
            normal = Vector3.zero;
            return LocalBox(out Vector3 center, out Vector3 size) && RayBox(transform, center, size, o, d, out dist, out normal);
        }

        // The world axis-aligned box around a local box of the transform.
        internal static Bounds WorldBox(Transform tr, Vector3 center, Vector3 size)
        {
            Vector3 s = tr.lossyScale;
            Quaternion r = tr.rotation;
            Vector3 h = Vector3.Scale(size * 0.5f, s);
            Vector3 ax = r * new Vector3(h.x, 0f, 0f), ay = r * new Vector3(0f, h.y, 0f), az = r * new Vector3(0f, 0f, h.z);
            Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(tr.position + r * Vector3.Scale(center, s), ext * 2f);
        }

        // Slab test in the box's local space; the ray parameter stays the world distance.
        internal static bool RayBox(Transform tr, Vector3 center, Vector3 size, Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            dist = 0f;
            normal = Vector3.zero;
            Vector3 s = tr.lossyScale;
            if (s.x == 0f || s.y == 0f || s.z == 0f)
                return false;
            Quaternion inv = Quaternion.Inverse(tr.rotation);
            Vector3 lo = inv * (o - tr.position), ld = inv * d;
            float[] lop = { lo.x / s.x - center.x, lo.y / s.y - center.y, lo.z / s.z - center.z };
            float[] ldp = { ld.x / s.x, ld.y / s.y, ld.z / s.z };
            float[] h = { Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0f;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ldp[i]) < 1e-12f)
                {
                    if (lop[i] < -h[i] || lop[i] > h[i])
                        return false;
                    continue;
                }
                float t1 = (-h[i] - lop[i]) / ldp[i], t2 = (h[i] - lop[i]) / ldp[i];
                if (t1 > t2)
                    (t1, t2) = (t2, t1);
                if (t1 > tmin)
                {
                    tmin = t1;
                    axis = i;
                    sign = ldp[i] > 0f ? -1f : 1f;
                }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax)
                    return false;
            }
            // A ray that starts inside a collider does not hit it, as in Unity.
            if (axis < 0 || tmin < 0f)
                return false;
            dist = tmin;
            Vector3 ln = new Vector3(axis == 0 ? sign / s.x : 0f, axis == 1 ? sign / s.y : 0f, axis == 2 ? sign / s.z : 0f);
            normal = (tr.rotation * ln).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
            return true;
        }
    }
}
