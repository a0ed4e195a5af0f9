// Stand-in for the engine's physics: box colliders in their transform's frame, Rigidbody as a marker,
// LayerMask, Raycast/Linecast (the nearest hit) and OnTriggerEnter when a trigger starts to overlap a
// collider under a Rigidbody.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    /// <summary>
    /// Has no members and simulates nothing; it only marks, through attachedRigidbody, which
    /// colliders can raise trigger messages, while Unity's Rigidbody moves its object under
    /// physics.
    /// </summary>
    public class Rigidbody : Component { }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        internal Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3[] Corners()
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
            return corners;
        }

        /// <summary>Where the segment from a to b first enters the box, as a share of the way (or null).</summary>
        internal float? Enter(Vector3 a, Vector3 b, out bool startsInside)
        {
            Vector3 la = transform.InverseTransformPoint(a) - center, lb = transform.InverseTransformPoint(b) - center, half = size / 2;
            float[] p0 = { la.x, la.y, la.z }, d = { lb.x - la.x, lb.y - la.y, lb.z - la.z }, h = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
            startsInside = Math.Abs(la.x) <= h[0] && Math.Abs(la.y) <= h[1] && Math.Abs(la.z) <= h[2];
            float tMin = 0, tMax = 1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-7f) { if (Math.Abs(p0[i]) > h[i]) return null; continue; }
                float t1 = (-h[i] - p0[i]) / d[i], t2 = (h[i] - p0[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return null;
            }
            return tMin;
        }
    }

    public static class Physics
    {
        static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        internal static void Reset() { touching.Clear(); }

        static IEnumerable<BoxCollider> Active(int mask)
        {
            return Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            return Linecast(origin, origin + direction.normalized * maxDistance, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (BoxCollider box in Active(layerMask))
            {
                float? t = box.Enter(start, end, out bool inside);
                if (t == null || inside) continue;
                Vector3 point = start + (end - start) * t.Value;
                float distance = Vector3.Distance(start, point);
                if (distance < hit.distance) hit = new RaycastHit { point = point, distance = distance, collider = box };
            }
            return hit.collider != null;
        }

        /// <summary>Sends OnTriggerEnter once when a trigger and a collider under a Rigidbody begin to overlap.</summary>
        internal static void TriggerStep()
        {
            BoxCollider[] all = Active(~0).ToArray();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            foreach (BoxCollider a in all.Where(c => c.attachedRigidbody != null))
                foreach (BoxCollider b in all.Where(c => c.isTrigger || a.isTrigger))
                {
                    if (a == b || (b.attachedRigidbody != null && b.attachedRigidbody == a.attachedRigidbody) || !Overlap(a, b)) continue;
                    Tuple<Collider, Collider> pair = a.GetHashCode() < b.GetHashCode() ? Tuple.Create<Collider, Collider>(a, b) : Tuple.Create<Collider, Collider>(b, a);
                    if (!now.Add(pair) || touching.Contains(pair)) continue;
                    a.gameObject.SendMessage("OnTriggerEnter", b);
                    b.gameObject.SendMessage("OnTriggerEnter", a);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>Separating-axis test of two boxes.</summary>
        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3[] ca = a.Corners(), cb = b.Corners();
            List<Vector3> axes = new List<Vector3>();
            Vector3[] ea = { ca[1] - ca[0], ca[2] - ca[0], ca[4] - ca[0] }, eb = { cb[1] - cb[0], cb[2] - cb[0], cb[4] - cb[0] };
            axes.AddRange(ea);
            axes.AddRange(eb);
            foreach (Vector3 x in ea) foreach (Vector3 y in eb) axes.Add(Vector3.Cross(x, y));
            foreach (Vector3 axis in axes)
            {
                if (axis.magnitude < 1e-6f) continue;
                float aMin = ca.Min(p => Vector3.Dot(p, axis)), aMax = ca.Max(p => Vector3.Dot(p, axis));
                float bMin = cb.Min(p => Vector3.Dot(p, axis)), bMax = cb.Max(p => Vector3.Dot(p, axis));
                if (aMax < bMin || bMax < aMin) return false;
            }
            return true;
        }
    }
}
