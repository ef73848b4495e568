// Stand-in for Unity's 2D raycast and 3D trigger callbacks (not Unity's code). Boxes are centred on
// the object's position (plus offset) and scaled by its world scale; rotation is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Colliders are tested as boxes against points and against each other, with no simulation; a
    /// trigger pair here needs only one trigger collider, where Unity also requires a Rigidbody on
    /// one of the two.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual bool Contains(Vector2 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool Contains(Vector2 point)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hw = Math.Abs(size.x * s.x) / 2, hh = Math.Abs(size.y * s.y) / 2;
            return point.x >= cx - hw && point.x <= cx + hw && point.y >= cy - hh && point.y <= cy + hh;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics2D
    {
        /// <summary>
        /// With a zero direction, hits the enabled collider on an active object whose box holds the
        /// origin; of several, the one nearest the camera (lowest z), then the newest.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // Unlike Unity, which casts along direction, this ignores direction, so only colliders
            // that cover the origin can be hit.
            var hit = Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && c.Contains(origin))
                .OrderBy(c => c.transform.position.z).ThenByDescending(c => c.gameObject.order)
                .FirstOrDefault();
            return new RaycastHit2D { collider = hit, point = origin };
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        internal virtual Bounds Box => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds Box => new Bounds(transform.position + center, Vector3.Scale(size, transform.lossyScale));
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public bool Intersects(Bounds o) =>
            Math.Abs(center.x - o.center.x) * 2 <= Math.Abs(size.x) + Math.Abs(o.size.x) &&
            Math.Abs(center.y - o.center.y) * 2 <= Math.Abs(size.y) + Math.Abs(o.size.y) &&
            Math.Abs(center.z - o.center.z) * 2 <= Math.Abs(size.z) + Math.Abs(o.size.z);
    }

    /// <summary>Sends OnTriggerEnter/OnTriggerExit when a trigger box starts or stops touching another.</summary>
    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void CheckTriggers()
        {
            var colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in colliders)
                foreach (var b in colliders)
                    if (a != b && (a.isTrigger || b.isTrigger) && a.Box.Intersects(b.Box)) now.Add((a, b));
            foreach (var pair in now.Except(touching)) SendTrigger(pair.Item1, "OnTriggerEnter", pair.Item2);
            foreach (var pair in touching.Except(now)) SendTrigger(pair.Item1, "OnTriggerExit", pair.Item2);
            touching = now;
        }

        static void SendTrigger(Collider self, string message, Collider other)
        {
            if (self == null || other == null) return;
            foreach (var c in self.gameObject.components.ToList())
                if (c.enableCalled) Engine.Send(c, message, other);
        }

        internal static void Reset() => touching = new HashSet<(Collider, Collider)>();
    }
}
