// Stand-in for UnityEngine.Physics2D (Unity engine, not available here): ray and area queries
// against the enabled box and circle colliders of the loaded scene, gravity, the ignore table and
// the layer collision matrix.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        private static readonly int[] _ignoredLayers = new int[32];

        /// <summary>The acceleration of dynamic bodies (times their gravityScale).</summary>
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        // --- rays ---

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>Every collider along the ray, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, distance, layerMask).ToArray();
        }

        /// <summary>Fills results with the nearest hits (as many as fit) and returns their
        /// count.</summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(Cast(origin, direction, distance, layerMask), results);
        }

        private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in QueryColliders(layerMask))
            {
                if (!Shapes.Raycast(c, origin, dir, distance, out var t, out var normal)) continue;
                var fraction = float.IsInfinity(distance) || distance <= 0f ? 0f : t / distance;
                hits.Add(new RaycastHit2D(c, origin + dir * t, normal, t, fraction));
            }
            // A stable sort keeps scene order between hits at the same distance.
            return hits.OrderBy(h => h.distance).ToList();
        }

        // --- areas ---

        /// <summary>Colliders overlapping the box with the corners pointA and pointB.</summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            return OverlapArea(pointA, pointB, layerMask).ToArray();
        }

        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            return Fill(OverlapArea(pointA, pointB, layerMask), results);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return QueryColliders(layerMask).Where(c => Shapes.OverlapsCircle(c, point, radius)).ToArray();
        }

        private static List<Collider2D> OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            var center = new Vector2((pointA.x + pointB.x) * 0.5f, (pointA.y + pointB.y) * 0.5f);
            var half = new Vector2(Math.Abs(pointA.x - pointB.x) * 0.5f, Math.Abs(pointA.y - pointB.y) * 0.5f);
            return QueryColliders(layerMask).Where(c => Shapes.OverlapsBox(c, center, half)).ToList();
        }

        private static int Fill<T>(List<T> found, T[] results)
        {
            var count = Math.Min(found.Count, results.Length);
            for (var i = 0; i < count; i++) results[i] = found[i];
            return count;
        }

        /// <summary>The live, simulated colliders of the scene on the mask's layers (triggers only
        /// when queriesHitTriggers), in scene order.</summary>
        private static IEnumerable<Collider2D> QueryColliders(int layerMask)
        {
            foreach (var c in PhysicsWorld.LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                yield return c;
            }
        }

        // --- ignore tables ---

        /// <summary>Stops (or restarts) contacts and their messages between two colliders.</summary>
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) throw new ArgumentNullException(collider1 == null ? "collider1" : "collider2");
            PhysicsWorld.SetIgnored(collider1, collider2, ignore);
        }

        /// <summary>The layer collision matrix (a project setting the host sets once): colliders
        /// on the two layers neither touch nor stop each other. It filters contacts, not
        /// queries.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                _ignoredLayers[layer1] |= 1 << layer2;
                _ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                _ignoredLayers[layer1] &= ~(1 << layer2);
                _ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        internal static bool IgnoresLayers(int layer1, int layer2)
        {
            return (_ignoredLayers[layer1] & (1 << layer2)) != 0;
        }
    }

    /// <summary>Geometry of the stand-in's shapes: axis-aligned boxes and circles.</summary>
    internal static class Shapes
    {
        public static bool Overlaps(Collider2D a, Collider2D b)
        {
            if (b.IsCircle) return OverlapsCircle(a, b.Center, b.Radius);
            return OverlapsBox(a, b.Center, b.HalfExtents);
        }

        public static bool OverlapsBox(Collider2D c, Vector2 center, Vector2 half)
        {
            if (c.IsCircle) return CircleBox(c.Center, c.Radius, center, half);
            var cc = c.Center;
            var ch = c.HalfExtents;
            return Math.Abs(cc.x - center.x) <= ch.x + half.x && Math.Abs(cc.y - center.y) <= ch.y + half.y;
        }

        public static bool OverlapsCircle(Collider2D c, Vector2 center, float radius)
        {
            if (!c.IsCircle) return CircleBox(center, radius, c.Center, c.HalfExtents);
            var d = c.Center - center;
            var r = c.Radius + radius;
            return d.x * d.x + d.y * d.y <= r * r;
        }

        private static bool CircleBox(Vector2 circle, float radius, Vector2 center, Vector2 half)
        {
            var d = Closest(circle, center, half) - circle;
            return d.x * d.x + d.y * d.y <= radius * radius;
        }

        /// <summary>The point of the box nearest to p (p itself when inside).</summary>
        public static Vector2 Closest(Vector2 p, Vector2 center, Vector2 half)
        {
            return new Vector2(Mathf.Clamp(p.x, center.x - half.x, center.x + half.x), Mathf.Clamp(p.y, center.y - half.y, center.y + half.y));
        }

        /// <summary>Distance along the unit direction to where the ray enters the shape, and the
        /// surface normal there; a ray starting inside hits at 0 with the normal against its
        /// direction.</summary>
        public static bool Raycast(Collider2D c, Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
        {
            return c.IsCircle
                ? RayCircle(origin, dir, maxDistance, c.Center, c.Radius, out distance, out normal)
                : RayBox(origin, dir, maxDistance, c.Center, c.HalfExtents, out distance, out normal);
        }

        private static bool RayBox(Vector2 o, Vector2 d, float maxDistance, Vector2 center, Vector2 half, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = Vector2.zero - d;
            Vector2 min = center - half, max = center + half;
            if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y) return true;
            var tEnter = float.NegativeInfinity;
            var tExit = float.PositiveInfinity;
            if (!Slab(o.x, d.x, min.x, max.x, new Vector2(1f, 0f), ref tEnter, ref tExit, ref normal)) return false;
            if (!Slab(o.y, d.y, min.y, max.y, new Vector2(0f, 1f), ref tEnter, ref tExit, ref normal)) return false;
            if (tEnter > tExit || tEnter < 0f || tEnter > maxDistance) return false;
            distance = tEnter;
            return true;
        }

        private static bool Slab(float o, float d, float min, float max, Vector2 axis, ref float tEnter, ref float tExit, ref Vector2 normal)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            var near = Math.Min(t1, t2);
            if (near > tEnter)
            {
                tEnter = near;
                normal = d > 0f ? Vector2.zero - axis : axis;
            }
            tExit = Math.Min(tExit, Math.Max(t1, t2));
            return true;
        }

        private static bool RayCircle(Vector2 o, Vector2 d, float maxDistance, Vector2 center, float radius, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = Vector2.zero - d;
            var m = o - center;
            var c = m.x * m.x + m.y * m.y - radius * radius;
            if (c <= 0f) return true;
            var b = m.x * d.x + m.y * d.y;
            var disc = b * b - c;
            if (b >= 0f || disc < 0f) return false;
            var t = -b - MathF.Sqrt(disc);
            if (t < 0f || t > maxDistance) return false;
            distance = t;
            var hit = o + d * t;
            normal = radius > 0f ? (hit - center) / radius : Vector2.zero - d;
            return true;
        }
    }
}
