// Stand-in for the Unity engine: Physics.Raycast and OverlapBox against BoxColliders, layers, Collider.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Raycast and OverlapBox walk every enabled Collider on an active object in the layer mask,
    /// and treat each one as the world axis-aligned box around it.
    /// </summary>
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground", "River", "Unit", "Powerup" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>The world-space axis-aligned box: centre and half extents.</summary>
        internal virtual void Box(out Vector3 center, out Vector3 extents) { center = transform.position; extents = Vector3.zero; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void Box(out Vector3 c, out Vector3 e)
        {
            c = transform.TransformPoint(center);
            e = Physics.Extents(transform.rotation, Vector3.Scale(size, transform.lossyScale) / 2);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4, AllLayers = ~0;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (var col in Colliders(layerMask))
            {
                col.Box(out var c, out var e);
                // Unlike Unity, which tests a rotated BoxCollider's own box, this stub tests the
                // axis-aligned box around it, so a ray can hit a rotated box at its empty corners.
                if (Enter(ray, c - e, c + e, out float t) && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = col };
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers)
        {
            var l = new List<Collider>();
            Vector3 qe = Extents(orientation, halfExtents);
            foreach (var col in Colliders(layerMask))
            {
                col.Box(out var c, out var e);
                // The query box is also widened to axis-aligned bounds, whereas Unity compares the
                // oriented boxes.
                if (Math.Abs(c.x - center.x) < e.x + qe.x && Math.Abs(c.y - center.y) < e.y + qe.y && Math.Abs(c.z - center.z) < e.z + qe.z) l.Add(col);
            }
            return l.ToArray();
        }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => OverlapBox(center, halfExtents, Quaternion.identity);

        static IEnumerable<Collider> Colliders(int mask)
        {
            foreach (var g in GameObject.All.ToArray())
                if ((mask & 1 << g.layer) != 0 && g.activeInHierarchy)
                    foreach (var c in g.components) if (c is Collider col && col.enabled) yield return col;
        }

        /// <summary>Half extents of the axis-aligned box around a rotated box.</summary>
        internal static Vector3 Extents(Quaternion r, Vector3 h)
        {
            Vector3 a = r * new Vector3(h.x, 0, 0), b = r * new Vector3(0, h.y, 0), c = r * new Vector3(0, 0, h.z);
            return new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
        }

        /// <summary>Slab test: the distance at which the ray enters the box (a ray starting inside misses, as in Unity).</summary>
        static bool Enter(Ray r, Vector3 min, Vector3 max, out float t)
        {
            float t0 = 0, t1 = float.MaxValue;
            float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) { t = 0; return false; } continue; }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                if (a > b) (a, b) = (b, a);
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
                if (t0 > t1) { t = 0; return false; }
            }
            t = t0;
            return t0 > 0;
        }
    }
}
