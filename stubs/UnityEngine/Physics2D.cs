// Stand-in of Unity's 2D physics for running the game's scripts headless: bodies, box colliders, contact messages, Linecast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public RigidbodyConstraints2D constraints;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool simulated = true;

        internal bool hasMove;
        internal Vector2 moveTarget;
        internal int liveStep = -1;
        internal readonly List<Collider2D> stepColliders = new List<Collider2D>();

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        // The body reaches the position at the next physics step.
        public void MovePosition(Vector2 target)
        {
            hasMove = true;
            moveTarget = target;
        }

        internal bool Dynamic { get { return bodyType == RigidbodyType2D.Dynamic; } }
        internal bool Frozen(int axis) { return (constraints & (axis == 0 ? RigidbodyConstraints2D.FreezePositionX : RigidbodyConstraints2D.FreezePositionY)) != 0; }
        internal bool Movable(int axis) { return Dynamic && !Frozen(axis); }

        internal override void AfterClone()
        {
            hasMove = false;
            velocity = Vector2.zero;
            liveStep = -1;
            stepColliders.Clear();
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // World box of this step, and of the previous step (prevStep) to tell where a contact came from.
        internal float minX, minY, maxX, maxY;
        internal float pminX, pminY, pmaxX, pmaxY;
        internal int prevStep = -1, liveStep = -1, orderStep = -1;
        internal Rigidbody2D body;

        internal abstract Vector2 BoxSize { get; }

        internal Rigidbody2D FindBody()
        {
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.parent)
                foreach (Component c in t.gameObject.components)
                    if (c is Rigidbody2D rb && !rb.destroyed) return rb;
            return null;
        }

        // Empty when the collider is disabled or its object inactive, as Unity documents.
        public Bounds bounds
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return new Bounds();
                UpdateBox();
                return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, transform.position.z), new Vector3(maxX - minX, maxY - minY, 0f));
            }
        }

        internal void UpdateBox()
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            Vector2 size = BoxSize;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            // The box stays aligned with the axes and ignores the transform's rotation. Unity's
            // collider shapes and bounds turn with the object.
            float hx = Math.Abs(size.x * s.x) * 0.5f, hy = Math.Abs(size.y * s.y) * 0.5f;
            minX = cx - hx; maxX = cx + hx;
            minY = cy - hy; maxY = cy + hy;
        }

        internal void SavePrevious(int step)
        {
            pminX = minX; pminY = minY; pmaxX = maxX; pmaxY = maxY;
            prevStep = step;
        }

        internal override void AfterClone()
        {
            body = null;
            prevStep = liveStep = orderStep = -1;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 BoxSize { get { return size; } }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        /// <summary>
        /// For contacts and linecasts, the capsule is treated as a full box of this size. Unity
        /// gives the capsule rounded ends.
        /// </summary>
        internal override Vector2 BoxSize { get { return size; } }
    }

    // What a script's OnCollision*2D receives: the other collider and its body.
    public class Collision2D
    {
        /// <summary>
        /// Only the two colliders and the other body are filled in. Unity's Collision2D also
        /// reports contact points and relative velocity, which this stub lacks.
        /// </summary>
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>
        /// A hit here carries no normal, rigidbody or transform. Unity's RaycastHit2D also reports
        /// those.
        /// </summary>
        public float fraction { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        static readonly string[] names = BuildNames();

        static string[] BuildNames()
        {
            var n = new string[32];
            // The layer names are a fixed table in this stub. Unity reads them from the project's
            // layer settings, so a name that is not listed here gives -1.
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI"; n[8] = "Floor";
            return n;
        }

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
    }

    public static class Physics2D
    {
        const float ContactGap = 0.01f;    // solids this close still touch (Unity's default contact offset)
        const float TriggerDepth = 1e-4f;  // triggers need a real overlap
        const int Enter = 0, Stay = 1, Exit = 2;
        static readonly string[] triggerMessages = { "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D" };
        static readonly string[] collisionMessages = { "OnCollisionEnter2D", "OnCollisionStay2D", "OnCollisionExit2D" };

        // Every body and collider ever attached; the dead are dropped each step, prefabs skipped.
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static List<Collider2D> active = new List<Collider2D>(), lastActive = new List<Collider2D>();
        static readonly List<(Collider2D a, Collider2D b)> candidates = new List<(Collider2D, Collider2D)>();
        static readonly List<(Collider2D a, Collider2D b)> solids = new List<(Collider2D, Collider2D)>();
        static readonly Dictionary<PairKey, Contact> contacts = new Dictionary<PairKey, Contact>();
        static readonly List<(Contact c, int kind)> events = new List<(Contact, int)>();
        static readonly List<Contact> exits = new List<Contact>();
        static readonly List<PairKey> ended = new List<PairKey>();
        static readonly Predicate<Rigidbody2D> deadBody = b => b.destroyed || b.gameObject.destroyed;
        static readonly Predicate<Collider2D> deadCollider = c => c.destroyed || c.gameObject.destroyed;
        static int step;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        class Contact
        {
            public Collider2D a, b;
            public bool trigger;
            public int step;
        }

        readonly struct PairKey : IEquatable<PairKey>
        {
            readonly Collider2D a, b;
            public PairKey(Collider2D x, Collider2D y)
            {
                bool swap = x.GetInstanceID() > y.GetInstanceID();
                a = swap ? y : x;
                b = swap ? x : y;
            }
            public bool Equals(PairKey o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
            public override bool Equals(object o) { return o is PairKey k && Equals(k); }
            public override int GetHashCode() { return a.GetInstanceID() * 397 ^ b.GetInstanceID(); }
        }

        // One fixed step: bodies move, dynamic ones are pushed out of solids, then contact messages go out.
        internal static void Step(float dt)
        {
            step++;
            bodies.RemoveAll(deadBody);
            colliders.RemoveAll(deadCollider);
            foreach (Rigidbody2D rb in bodies)
            {
                rb.stepColliders.Clear();
                if (!rb.gameObject.inScene || !rb.simulated || !rb.gameObject.activeInHierarchy) continue;
                rb.liveStep = step;
                Integrate(rb, dt);
            }
            Gather();
            FindCandidates();
            // Against immovable colliders, between dynamic bodies, then against immovable ones again so that
            // nothing is left inside a floor.
            for (int pass = 0; pass < 3; pass++)
                foreach (var (a, b) in solids)
                    if ((Dynamic(a.body) && Dynamic(b.body)) == (pass == 1)) Resolve(a, b);
            foreach (Collider2D c in active) c.SavePrevious(step);
            Track();
            Dispatch();
        }

        static bool Live(Collider2D c)
        {
            return !c.destroyed && c.enabled && c.gameObject.inScene && c.gameObject.activeInHierarchy;
        }

        // The live colliders with their boxes, sorted on minX: last step's order first, then the new ones,
        // then an insertion sort, which is quick on a nearly sorted list.
        static void Gather()
        {
            foreach (Collider2D c in colliders)
            {
                if (!Live(c)) continue;
                Rigidbody2D rb = c.FindBody();
                if (rb != null && rb.liveStep != step) continue;
                c.body = rb;
                rb?.stepColliders.Add(c);
                c.UpdateBox();
                c.liveStep = step;
            }
            (lastActive, active) = (active, lastActive);
            active.Clear();
            foreach (Collider2D c in lastActive) Keep(c);
            foreach (Collider2D c in colliders) Keep(c);
            for (int i = 1; i < active.Count; i++)
            {
                Collider2D c = active[i];
                int j = i - 1;
                while (j >= 0 && Before(c, active[j]))
                {
                    active[j + 1] = active[j];
                    j--;
                }
                active[j + 1] = c;
            }
        }

        static void Keep(Collider2D c)
        {
            if (c.liveStep != step || c.orderStep == step) return;
            c.orderStep = step;
            active.Add(c);
        }

        static bool Before(Collider2D a, Collider2D b)
        {
            return a.minX < b.minX || a.minX == b.minX && a.GetInstanceID() < b.GetInstanceID();
        }

        static void Integrate(Rigidbody2D rb, float dt)
        {
            if (rb.bodyType == RigidbodyType2D.Static)
            {
                rb.hasMove = false;
                return;
            }
            // Only position is integrated. Bodies never rotate here and have no drag, both of
            // which Unity's Rigidbody2D simulates.
            bool fx = rb.Dynamic && rb.Frozen(0), fy = rb.Dynamic && rb.Frozen(1);
            Vector3 p = rb.transform.position;
            Vector2 to;
            if (rb.hasMove)
            {
                rb.hasMove = false;
                to = rb.moveTarget;
            }
            else
            {
                if (rb.Dynamic) rb.velocity += gravity * rb.gravityScale * dt;
                to = new Vector2(p.x + rb.velocity.x * dt, p.y + rb.velocity.y * dt);
            }
            if (fx) { rb.velocity.x = 0f; to.x = p.x; }
            if (fy) { rb.velocity.y = 0f; to.y = p.y; }
            if (to.x != p.x || to.y != p.y) rb.transform.position = new Vector3(to.x, to.y, p.z);
        }

        // Sort-and-sweep on x: pairs whose boxes come within the contact gap, at least one with a dynamic or
        // kinematic body, not the same body; two solids only when one is dynamic (Unity's default: kinematic
        // bodies touch kinematic or static colliders silently, except through triggers).
        static void FindCandidates()
        {
            candidates.Clear();
            solids.Clear();
            for (int i = 0; i < active.Count; i++)
            {
                Collider2D a = active[i];
                for (int j = i + 1; j < active.Count; j++)
                {
                    Collider2D b = active[j];
                    if (b.minX > a.maxX + ContactGap) break;
                    if (b.minY > a.maxY + ContactGap || a.minY > b.maxY + ContactGap) continue;
                    Rigidbody2D ra = a.body, rb = b.body;
                    if (!Moving(ra) && !Moving(rb) || ReferenceEquals(ra, rb)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    candidates.Add((a, b));
                    if (!trigger) solids.Add((a, b));
                }
            }
        }

        static bool Dynamic(Rigidbody2D rb) { return rb != null && rb.Dynamic; }
        static bool Moving(Rigidbody2D rb) { return rb != null && rb.bodyType != RigidbodyType2D.Static; }

        static float Overlap(float minA, float maxA, float minB, float maxB) { return Math.Min(maxA, maxB) - Math.Max(minA, minB); }

        // Pushes the dynamic side(s) out along the axis the contact came from (else the least penetration),
        // limited to free axes, and stops the motion into the other collider.
        static void Resolve(Collider2D a, Collider2D b)
        {
            // All overlap is removed at once by moving positions. Motion toward the other collider
            // is then merged along that single axis. There is no friction, bounce or rotation,
            // unlike Unity's iterative solver, which applies the colliders' friction and
            // bounciness.
            float ox = Overlap(a.minX, a.maxX, b.minX, b.maxX), oy = Overlap(a.minY, a.maxY, b.minY, b.maxY);
            if (ox <= 0f || oy <= 0f) return;
            Rigidbody2D ra = a.body, rb = b.body;
            bool canX = Movable(ra, 0) || Movable(rb, 0), canY = Movable(ra, 1) || Movable(rb, 1);
            if (!canX && !canY) return;
            bool prev = a.prevStep == step - 1 && b.prevStep == step - 1;
            float pox = prev ? Overlap(a.pminX, a.pmaxX, b.pminX, b.pmaxX) : 0f;
            float poy = prev ? Overlap(a.pminY, a.pmaxY, b.pminY, b.pmaxY) : 0f;
            int axis;
            if (prev && pox > 0f && poy <= 0f) axis = 1;
            else if (prev && poy > 0f && pox <= 0f) axis = 0;
            else axis = ox < oy ? 0 : 1;
            if (axis == 0 && !canX) axis = 1;
            else if (axis == 1 && !canY) axis = 0;

            bool fromBefore = prev && (axis == 0 ? pox : poy) <= 0f;
            float ca = axis == 0 ? (fromBefore ? a.pminX + a.pmaxX : a.minX + a.maxX) : (fromBefore ? a.pminY + a.pmaxY : a.minY + a.maxY);
            float cb = axis == 0 ? (fromBefore ? b.pminX + b.pmaxX : b.minX + b.maxX) : (fromBefore ? b.pminY + b.pmaxY : b.minY + b.maxY);
            float s = ca < cb ? -1f : 1f;
            float depth = axis == 0 ? (s > 0f ? b.maxX - a.minX : a.maxX - b.minX) : (s > 0f ? b.maxY - a.minY : a.maxY - b.minY);

            float wa = Movable(ra, axis) ? 1f / Math.Max(ra.mass, 1e-4f) : 0f;
            float wb = Movable(rb, axis) ? 1f / Math.Max(rb.mass, 1e-4f) : 0f;
            Shift(ra, axis, s * depth * wa / (wa + wb));
            Shift(rb, axis, -s * depth * wb / (wa + wb));

            float va = Velocity(ra, axis), vb = Velocity(rb, axis);
            if ((va - vb) * s >= 0f) return;
            if (wa > 0f && wb > 0f)
            {
                float v = (va / wa + vb / wb) / (1f / wa + 1f / wb);
                SetVelocity(ra, axis, v);
                SetVelocity(rb, axis, v);
            }
            else if (wa > 0f) SetVelocity(ra, axis, vb);
            else SetVelocity(rb, axis, va);
        }

        static bool Movable(Rigidbody2D rb, int axis) { return rb != null && rb.Movable(axis); }

        static float Velocity(Rigidbody2D rb, int axis)
        {
            if (rb == null || rb.bodyType == RigidbodyType2D.Static) return 0f;
            return axis == 0 ? rb.velocity.x : rb.velocity.y;
        }

        static void SetVelocity(Rigidbody2D rb, int axis, float v)
        {
            if (axis == 0) rb.velocity.x = v; else rb.velocity.y = v;
        }

        static void Shift(Rigidbody2D rb, int axis, float d)
        {
            if (d == 0f || rb == null) return;
            Vector3 p = rb.transform.position;
            if (axis == 0) p.x += d; else p.y += d;
            rb.transform.position = p;
            foreach (Collider2D c in rb.stepColliders) c.UpdateBox();
        }

        // Compares this step's touching pairs with the last step's: Exit events first, then Enter and Stay.
        static void Track()
        {
            events.Clear();
            exits.Clear();
            foreach (var (a, b) in candidates)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                float ox = Overlap(a.minX, a.maxX, b.minX, b.maxX), oy = Overlap(a.minY, a.maxY, b.minY, b.maxY);
                bool touching = trigger ? ox > TriggerDepth && oy > TriggerDepth : ox >= -ContactGap && oy >= -ContactGap;
                if (!touching) continue;
                var key = new PairKey(a, b);
                if (contacts.TryGetValue(key, out Contact c))
                {
                    if (c.trigger == trigger)
                    {
                        c.step = step;
                        events.Add((c, Stay));
                        continue;
                    }
                    exits.Add(c);
                }
                c = new Contact { a = a, b = b, trigger = trigger, step = step };
                contacts[key] = c;
                events.Add((c, Enter));
            }
            ended.Clear();
            foreach (var pair in contacts)
                if (pair.Value.step != step)
                {
                    ended.Add(pair.Key);
                    exits.Add(pair.Value);
                }
            foreach (PairKey k in ended) contacts.Remove(k);
        }

        static void Dispatch()
        {
            foreach (Contact c in exits.ToArray()) Send(c, Exit);
            foreach (var (c, kind) in events.ToArray()) Send(c, kind);
        }

        static void Send(Contact c, int kind)
        {
            if (c.trigger)
            {
                SendTo(c.a, c.b, triggerMessages[kind]);
                SendTo(c.b, c.a, triggerMessages[kind]);
            }
            else
            {
                SendTo(c.a, new Collision2D { collider = c.b, otherCollider = c.a, rigidbody = c.b.body }, collisionMessages[kind]);
                SendTo(c.b, new Collision2D { collider = c.a, otherCollider = c.b, rigidbody = c.a.body }, collisionMessages[kind]);
            }
        }

        // To the collider's object and, when its body is on a parent, to the body's object; never to a
        // destroyed or inactive side.
        static void SendTo(Collider2D self, object arg, string message)
        {
            if (self.destroyed) return;
            GameObject go = self.gameObject;
            if (!go.inScene || !go.activeInHierarchy) return;
            go.SendToScripts(message, arg);
            Rigidbody2D rb = self.body;
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject.activeInHierarchy) rb.gameObject.SendToScripts(message, arg);
        }

        // Hits triggers too and reports a start inside a collider at distance 0 (Unity's defaults).
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestT = float.MaxValue;
            Vector2 d = end - start;
            foreach (Collider2D c in colliders)
            {
                if (!Live(c)) continue;
                int layer = c.gameObject.layer;
                if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) continue;
                Rigidbody2D rb = c.FindBody();
                if (rb != null && !rb.simulated) continue;
                c.UpdateBox();
                float t0 = 0f, t1 = 1f;
                if (!Clip(start.x, d.x, c.minX, c.maxX, ref t0, ref t1) || !Clip(start.y, d.y, c.minY, c.maxY, ref t0, ref t1)) continue;
                if (t0 >= bestT) continue;
                bestT = t0;
                best = new RaycastHit2D { collider = c, point = start + d * t0, fraction = t0, distance = d.magnitude * t0 };
            }
            return best;
        }

        static bool Clip(float s, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return s >= min && s <= max;
            float a = (min - s) / d, b = (max - s) / d;
            if (a > b) (a, b) = (b, a);
            t0 = Math.Max(t0, a);
            t1 = Math.Min(t1, b);
            return t0 <= t1;
        }
    }
}
