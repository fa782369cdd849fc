// Stand-in for the engine's 2D physics (UnityEngine): bodies keep velocity and move by it each fixed
// step; simulated dynamic bodies gain gravity (0, -9.81) times their gravityScale and are pushed out
// of the solid colliders they overlap (along the axis of least overlap of the bounds, their velocity
// into it zeroed), with OnCollisionEnter2D/OnCollisionExit2D sent to both sides when such a contact
// begins or ends. Dynamic bodies do not push each other (the game never needs it). Colliders have
// bounds that the Physics2D queries test. Trigger contacts (OnTriggerEnter2D...) are sent by the host
// or a test.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();
        Vector2 v;
        /// <summary>
        /// angularVelocity is kept but never applied, since Step only moves bodies, so a body never
        /// rotates, unlike in Unity.
        /// </summary>
        public float gravityScale = 1, mass = 1, angularVelocity;
        public bool simulated = true;
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
        public Rigidbody2D() { all.Add(this); }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 velocity
        {
            get => v;
            set => v = new Vector2((constraints & RigidbodyConstraints2D.FreezePositionX) != 0 ? 0 : value.x,
                                   (constraints & RigidbodyConstraints2D.FreezePositionY) != 0 ? 0 : value.y);
        }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        public bool isTrigger;
        public Vector2 offset;
        public Collider2D() { all.Add(this); }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2 Extents => Vector2.zero;
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, e = Extents;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(e.x * s.x), Math.Abs(e.y * s.y), 0) * 2);
            }
        }
        /// <summary>
        /// True when the bounds overlap right now, while Unity answers from the contacts found in
        /// the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D other) => isActiveAndEnabled && other != null && other.isActiveAndEnabled && Physics2D.Overlaps(bounds, other.bounds);
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extents => size / 2;
    }
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extents => size / 2;
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Extents => new Vector2(radius, radius);
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        /// <summary>
        /// Queries here default to every layer, including Ignore Raycast, while Unity's default
        /// layer masks leave that layer out.
        /// </summary>
        public const int AllLayers = -1;

        public static void IgnoreCollision(Collider2D a, Collider2D b) => IgnoreCollision(a, b, true);
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }
        public static bool GetIgnoreCollision(Collider2D a, Collider2D b) => ignored.Contains((a, b));

        static IEnumerable<Collider2D> Live(int layerMask)
        {
            Collider2D.all.RemoveAll(c => c.destroyed);
            return Collider2D.all.Where(c => c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();
        }
        internal static bool Overlaps(Bounds a, Bounds b) => a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;

        /// <summary>
        /// Tests the circle against each collider's bounds box, so circle and capsule colliders are
        /// matched by their box corners, unlike Unity, which tests the real shapes.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers)
            => Live(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                float dx = point.x - Mathf.Clamp(point.x, b.min.x, b.max.x), dy = point.y - Mathf.Clamp(point.y, b.min.y, b.max.y);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = AllLayers) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        /// <summary>
        /// angle is ignored and the box stays axis-aligned, while Unity rotates it by angle
        /// degrees.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = AllLayers)
        {
            var box = new Bounds(point, size);
            return Live(layerMask).Where(c => Overlaps(box, c.bounds)).ToArray();
        }
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = AllLayers) => OverlapBoxAll(point, size, angle, layerMask).FirstOrDefault();

        // the ray against each collider's box (slab test), nearest first
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Live(layerMask))
            {
                Bounds b = c.bounds;
                float tMin = 0, tMax = distance;
                bool miss = false;
                for (int i = 0; i < 2 && !miss; i++)
                {
                    float o = origin[i], dir = d[i], lo = b.min[i], hi = b.max[i];
                    if (Math.Abs(dir) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                    tMin = Math.Max(tMin, Math.Min(t1, t2)); tMax = Math.Min(tMax, Math.Max(t1, t2));
                    miss = tMin > tMax;
                }
                // normal is the reversed ray direction, while Unity gives the surface normal of
                // the face that was hit.
                if (!miss) hits.Add(new RaycastHit2D { collider = c, point = origin + d * tMin, distance = tMin, normal = -d });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
            => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        // one fixed step: dynamic bodies fall, bodies move by their velocity, dynamic ones are pushed out of solids
        internal static void Step(float dt)
        {
            Rigidbody2D.all.RemoveAll(b => b.destroyed);
            var solids = Live(AllLayers).Where(c => !c.isTrigger).ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var b in Rigidbody2D.all.ToArray())
            {
                if (!b.simulated || b.bodyType == RigidbodyType2D.Static || !b.gameObject.activeInHierarchy) continue;
                bool dynamic = b.bodyType == RigidbodyType2D.Dynamic;
                if (dynamic) b.velocity += gravity * b.gravityScale * dt;
                if (b.velocity != Vector2.zero) b.position += b.velocity * dt;
                if (!dynamic) continue;
                foreach (var own in solids.Where(s => s.Value == b).Select(s => s.Key).ToArray())
                    foreach (var other in solids)
                        if (other.Value != b && (other.Value == null || other.Value.bodyType != RigidbodyType2D.Dynamic || !other.Value.simulated)
                            && !GetIgnoreCollision(own, other.Key) && PushOut(b, own, other.Key))
                            now.Add((own, other.Key));
            }
            // Only enter and exit are sent; Unity also sends OnCollisionStay2D on each step that a
            // contact lasts.
            foreach (var pair in now) if (!contacts.Contains(pair)) Collide(pair, "OnCollisionEnter2D");
            foreach (var pair in contacts) if (!now.Contains(pair)) Collide(pair, "OnCollisionExit2D");
            contacts = now;
        }

        // true while the two touch; an overlap moves the body out along the shorter axis
        static bool PushOut(Rigidbody2D b, Collider2D own, Collider2D other)
        {
            Bounds a = own.bounds, o = other.bounds;
            float dx = Math.Min(a.max.x, o.max.x) - Math.Max(a.min.x, o.min.x), dy = Math.Min(a.max.y, o.max.y) - Math.Max(a.min.y, o.min.y);
            if (dx < -1e-4f || dy < -1e-4f) return false;
            if (dx <= 0 || dy <= 0) return true;
            int axis = dx < dy ? 0 : 1;
            float dir = a.center[axis] >= o.center[axis] ? 1 : -1;
            Vector2 move = Vector2.zero, v = b.velocity;
            move[axis] = dir * (axis == 0 ? dx : dy);
            b.position += move;
            if (v[axis] * dir < 0) { v[axis] = 0; b.velocity = v; }
            return true;
        }

        static void Collide((Collider2D, Collider2D) pair, string message)
        {
            var (a, b) = pair;
            if (a == null || b == null) return;
            a.gameObject.SendMessage(message, new Collision2D { collider = b });
            b.gameObject.SendMessage(message, new Collision2D { collider = a });
        }
    }
}
