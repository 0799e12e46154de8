// A stand-in for the game engine: box colliders, ray casts and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { m_Enabled = value; if (!value) Physics.s_Overlaps.RemoveWhere(p => p.Item1 == this || p.Item2 == this); }
        }
        public bool isTrigger { get; set; }
        internal bool Live => enabled && !m_Destroyed && gameObject.activeInHierarchy;
    }

    /// <summary>An oriented unit box from its transform, world scale included.</summary>
    public class BoxCollider : Collider
    {
        /// <summary>
        /// The box always sits on the transform at unit size; Unity's BoxCollider center and size
        /// properties are absent.
        /// </summary>
        internal Vector3 WorldCenter => transform.position;
        internal Vector3[] Axes
        {
            get { var r = transform.rotation; return new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward }; }
        }
        internal Vector3 HalfExtents
        {
            get { var s = transform.lossyScale * 0.5f; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly HashSet<(BoxCollider, BoxCollider)> s_Overlaps = new HashSet<(BoxCollider, BoxCollider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        /// <summary>Nearest first. A ray that starts inside a collider does not hit it.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // Hits are sorted by distance here; Unity's RaycastAll gives no guaranteed order.
            direction = Vector3.Normalize(direction);
            var hits = new List<RaycastHit>();
            foreach (var c in Engine.s_Colliders.OfType<BoxCollider>().ToArray())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var axes = c.Axes; var half = c.HalfExtents; var rel = origin - c.WorldCenter;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Vector3.Dot(rel, axes[i]), d = Vector3.Dot(direction, axes[i]), h = half[i];
                    if (Math.Abs(d) < 1e-9f) { if (Math.Abs(o) > h) miss = true; continue; }
                    float t1 = (-h - o) / d, t2 = (h - o) / d;
                    tmin = Math.Max(tmin, Math.Min(t1, t2));
                    tmax = Math.Min(tmax, Math.Max(t1, t2));
                    if (tmin > tmax) miss = true;
                }
                if (miss || tmin < 0 || tmin > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, distance = tmin, point = origin + direction * tmin });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Overlap of positive depth on every separating axis; touching faces do not count.</summary>
        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3[] A = a.Axes, B = b.Axes;
            Vector3 ha = a.HalfExtents, hb = b.HalfExtents, d = b.WorldCenter - a.WorldCenter;
            var axes = new List<Vector3>(A.Concat(B));
            foreach (var x in A) foreach (var y in B) { var c = Vector3.Cross(x, y); if (c.sqrMagnitude > 1e-6f) axes.Add(c.normalized); }
            foreach (var l in axes)
            {
                float ra = ha.x * Math.Abs(Vector3.Dot(A[0], l)) + ha.y * Math.Abs(Vector3.Dot(A[1], l)) + ha.z * Math.Abs(Vector3.Dot(A[2], l));
                float rb = hb.x * Math.Abs(Vector3.Dot(B[0], l)) + hb.y * Math.Abs(Vector3.Dot(B[1], l)) + hb.z * Math.Abs(Vector3.Dot(B[2], l));
                if (ra + rb - Math.Abs(Vector3.Dot(d, l)) <= 1e-3f) return false;
            }
            return true;
        }

        /// <summary>Each frame: OnTriggerEnter on both sides when an overlap with a trigger starts, OnTriggerExit when it ends.
        /// A collider disabled or deactivated leaves its pairs silently.</summary>
        internal static void UpdateTriggers()
        {
            // Pairs form with no Rigidbody at all here; Unity sends trigger messages only when at
            // least one side has a Rigidbody.
            var live = Engine.s_Colliders.OfType<BoxCollider>().Where(c => c.Live).ToArray();
            foreach (var pair in s_Overlaps.ToArray())
                if (!pair.Item1.Live || !pair.Item2.Live) s_Overlaps.Remove(pair);
            var now = new List<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && Overlap(live[i], live[j])) now.Add((live[i], live[j]));
            foreach (var pair in s_Overlaps.Except(now).ToArray())
            {
                s_Overlaps.Remove(pair);
                Notify(pair, "OnTriggerExit");
            }
            foreach (var pair in now.Where(p => !s_Overlaps.Contains(p)).ToArray())
            {
                s_Overlaps.Add(pair);
                Notify(pair, "OnTriggerEnter");
            }
        }

        static void Notify((BoxCollider a, BoxCollider b) pair, string message)
        {
            foreach (var m in pair.a.GetComponents<MonoBehaviour>()) if (m.m_Awoken && pair.b) Engine.Send(m, message, pair.b);
            foreach (var m in pair.b.GetComponents<MonoBehaviour>()) if (m.m_Awoken && pair.a) Engine.Send(m, message, pair.a);
        }
    }
}
