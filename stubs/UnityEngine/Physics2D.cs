// Stand-in for the Unity engine (no physics engine): 2D colliders as boxes, raycasts, and bodies that fall and land.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>(true);

        public bool OverlapPoint(Vector2 point) => Physics2D.Contains2D(bounds, point);

        internal bool Live => !destroyed && enabled && go.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds => Renderer.WorldBox(transform, offset, size);
    }

    // Stand-in: a box like BoxCollider2D. Its size is `size` if set, else its sprite's size, else 1x1;
    // `points`, if given, replace the box.
    public class PolygonCollider2D : Collider2D
    {
        public Vector2 size;
        public Vector2[] points;

        public override Bounds bounds
        {
            get
            {
                if (points != null && points.Length > 0) return EdgeCollider2D.PointsBounds(transform, offset, points);
                Vector2 s = size;
                if (s == Vector2.zero)
                {
                    var sr = GetComponent<SpriteRenderer>();
                    s = sr != null && sr.sprite != null ? sr.sprite.size : Vector2.one;
                }
                return Renderer.WorldBox(transform, offset, s);
            }
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public int pointCount => points.Length;

        public override Bounds bounds => PointsBounds(transform, offset, points);

        internal static Bounds PointsBounds(Transform t, Vector2 offset, Vector2[] pts)
        {
            var world = new Vector3[pts.Length];
            for (int i = 0; i < pts.Length; i++) world[i] = t.TransformPoint(pts[i] + offset);
            return world.Length == 0 ? new Bounds(t.position, Vector3.zero) : Bounds.FromPoints(world);
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool simulated = true;
        [NonSerialized] internal bool resting;
        [NonSerialized] internal Collider2D restingOn;
        [NonSerialized] internal Vector3 restPosition;

        public RigidbodyType2D bodyType
        {
            get => isKinematic ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
            set => isKinematic = value != RigidbodyType2D.Dynamic;
        }

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        // The body's own collider: the first enabled one on its object, else in its children.
        internal Collider2D OwnCollider()
        {
            foreach (var c in go.GetComponents<Collider2D>()) if (c.enabled) return c;
            foreach (var c in go.GetComponentsInChildren<Collider2D>()) if (c.enabled) return c;
            return null;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }      // the collider landed on
        public Collider2D otherCollider { get; internal set; } // the body's own collider
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public const int AllLayers = -1;
        const float Far = 1e6f;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = AllLayers)
        {
            var hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : default;
        }

        // distance 0 or a zero direction: the colliders containing the point. Otherwise the segment
        // against every collider's box, nearest first. Only enabled colliders on active objects in the mask.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = AllLayers)
        {
            var hits = new List<(RaycastHit2D hit, float z, int order)>();
            bool pointTest = distance == 0 || direction.sqrMagnitude == 0;
            Vector2 dir = direction.normalized;
            float len = float.IsInfinity(distance) || distance > Far ? Far : Math.Abs(distance);
            var cols = Engine.colliders.ToArray();
            for (int i = 0; i < cols.Length; i++)
            {
                var c = cols[i];
                if (!c.Live || (layerMask & (1 << c.go.layer)) == 0) continue;
                Bounds b = c.bounds;
                float t;
                if (pointTest) { if (!Contains2D(b, origin)) continue; t = 0; }
                else if (!SegmentHit(b, origin, dir, len, out t)) continue;
                Vector2 p = origin + dir * t;
                hits.Add((new RaycastHit2D { collider = c, point = p, distance = t, fraction = pointTest ? 0 : t / len, normal = -dir }, c.transform.position.z, i));
            }
            hits.Sort((a, b) => a.hit.distance != b.hit.distance ? a.hit.distance.CompareTo(b.hit.distance)
                              : a.z != b.z ? a.z.CompareTo(b.z) : a.order.CompareTo(b.order));
            return hits.ConvertAll(h => h.hit).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = AllLayers)
        {
            var hit = Raycast(point, Vector2.zero, 0, layerMask);
            return hit.collider;
        }

        internal static bool Contains2D(Bounds b, Vector2 p) =>
            p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;

        // Slab test of the segment origin + dir * [0, len] against the box.
        static bool SegmentHit(Bounds b, Vector2 o, Vector2 d, float len, out float t)
        {
            float t0 = 0, t1 = len;
            t = 0;
            if (!Slab(o.x, d.x, b.min.x, b.max.x, ref t0, ref t1)) return false;
            if (!Slab(o.y, d.y, b.min.y, b.max.y, ref t0, ref t1)) return false;
            t = t0;
            return true;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float a = (lo - o) / d, b = (hi - o) / d;
            if (a > b) (a, b) = (b, a);
            t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
            return t0 <= t1;
        }

        const float Floor = -1000f;

        // Each frame: non-kinematic bodies fall until their collider's bottom reaches the top of a solid collider below;
        // one that has sunk into such a collider (moved there by a script) is lifted onto its top, as Unity pushes it
        // out the shortest way.
        internal static void StepBodies()
        {
            float dt = Host.FrameStep;
            foreach (var rb in Engine.bodies.ToArray())
            {
                if (rb.destroyed || rb.isKinematic || !rb.simulated || !rb.go.activeInHierarchy) { rb.resting = false; continue; }
                var col = rb.OwnCollider();
                if (rb.resting && StillSupported(rb, col)) continue;
                bool moved = rb.resting && rb.transform.position != rb.restPosition; // by a script, while at rest
                rb.resting = false; rb.restingOn = null;

                rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y + gravity.y * rb.gravityScale * dt);
                Transform tr = rb.transform;
                Vector3 pos = tr.position;
                float dx = rb.velocity.x * dt, dy = rb.velocity.y * dt;
                Bounds b = col != null ? col.bounds : new Bounds(pos, Vector3.zero);
                float bottom = b.min.y, newBottom = bottom + dy;

                Collider2D ground = null;
                float top = float.NegativeInfinity;
                if (dy < 0 && col != null)
                    foreach (var c in Engine.colliders)
                    {
                        if (!c.Live || c.isTrigger || c.transform.IsChildOf(tr) || tr.IsChildOf(c.transform)) continue;
                        Bounds cb = c.bounds;
                        if (cb.min.x >= b.max.x || cb.max.x <= b.min.x) continue;
                        float ct = cb.max.y;
                        // Sunk into it: its top lies between the body's bottom and centre, or, for a body a script
                        // moved, anywhere up is the shortest way out (shorter than down, left or right).
                        bool sunk = ct > bottom && cb.min.y < bottom && (ct < b.center.y || moved
                            && ct - bottom < Math.Min(b.max.y - cb.min.y, Math.Min(b.max.x - cb.min.x, cb.max.x - b.min.x)));
                        if ((sunk || ct <= bottom + 1e-4f && ct >= newBottom) && ct > top) { top = ct; ground = c; }
                    }

                if (ground != null) dy = top - bottom;
                else if (newBottom < Floor) dy = Floor - bottom;
                tr.position = new Vector3(pos.x + dx, pos.y + dy, pos.z);
                if (ground == null && newBottom >= Floor) continue;

                rb.velocity = Vector2.zero;
                rb.resting = true;
                rb.restingOn = ground;
                rb.restPosition = tr.position;
                if (ground == null) continue;
                var hit = new Collision2D { collider = ground, otherCollider = col };
                foreach (var c in rb.go.comps.ToArray())
                    if (c is MonoBehaviour mb && mb.awakened && !mb.destroyed) Engine.Send(mb, Engine.Msg.OnCollisionEnter2D, hit);
            }
        }

        // A resting body stays put while it has not been moved and what it stands on is still there under it.
        static bool StillSupported(Rigidbody2D rb, Collider2D col)
        {
            if (rb.transform.position != rb.restPosition) return false;
            var s = rb.restingOn;
            if (s is null) return true; // resting on the floor of the world
            if (!s.Live || s.isTrigger || col == null) return false;
            Bounds sb = s.bounds, b = col.bounds;
            return Math.Abs(sb.max.y - b.min.y) < 1e-3f && sb.min.x < b.max.x && sb.max.x > b.min.x;
        }
    }
}
