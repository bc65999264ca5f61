// Part of a plain stand-in for the Unity engine (not Unity's code): 2D physics on axis-aligned boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private float m_GravityScale = 1f;
        private Vector2 vel;

        public Vector2 velocity { get { return vel; } set { vel = value; } }
        /// <summary>
        /// Read-only here and taken from the transform, whereas Unity's Rigidbody2D.position can
        /// also be set.
        /// </summary>
        public Vector2 position { get { return transform.position; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;
        internal readonly List<ContactPoint2D> contacts = new List<ContactPoint2D>();

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        // The Rigidbody2D on this object or the nearest parent.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds { get { return ComputeBounds(); } }

        internal virtual Bounds ComputeBounds()
        {
            return new Bounds(transform.TransformPoint(offset), Vector3.zero);
        }

        // Fills results with the contacts of the last physics step that pass the filter.
        public int GetContacts(ContactFilter2D filter, ContactPoint2D[] results)
        {
            int n = 0;
            foreach (ContactPoint2D cp in contacts)
            {
                if (n >= results.Length) break;
                if (Object.IsNull(cp.collider)) continue;
                if (filter.useLayerMask && (filter.layerMask.value & (1 << cp.collider.gameObject.layer)) == 0) continue;
                results[n++] = cp;
            }
            return n;
        }

        internal override void EngineDisable()
        {
            contacts.Clear();
            Physics2D.Forget(this);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        // World box: the offset follows the transform (mirrored when flipped), the size is scaled by
        // |lossyScale| and, for a rotated object, replaced by the box around the rotated rectangle.
        internal override Bounds ComputeBounds()
        {
            Transform t = transform;
            Vector3 c = t.TransformPoint(offset);
            Vector3 ls = t.lossyScale;
            float hx = Math.Abs(m_Size.x * ls.x) / 2f, hy = Math.Abs(m_Size.y * ls.y) / 2f;
            Quaternion q = t.rotation;
            Vector3 r = q * new Vector3(1f, 0f, 0f), u = q * new Vector3(0f, 1f, 0f);
            float ex = Math.Abs(r.x) * hx + Math.Abs(u.x) * hy;
            float ey = Math.Abs(r.y) * hx + Math.Abs(u.y) * hy;
            return new Bounds(c, new Vector3(2f * ex, 2f * ey, 0f));
        }
    }

    public struct RaycastHit2D
    {
        private Collider2D col;
        private Rigidbody2D body;
        private Vector2 hitPoint;
        private float dist;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            col = collider;
            body = collider.attachedRigidbody;
            hitPoint = point;
            dist = distance;
        }

        public Collider2D collider { get { return col; } }
        public Vector2 point { get { return hitPoint; } }
        public float distance { get { return dist; } }
        // The rigidbody's transform when the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                if (!Object.IsNull(body)) return body.transform;
                return Object.IsNull(col) ? null : col.transform;
            }
        }

        public static implicit operator bool(RaycastHit2D hit) { return !Object.IsNull(hit.col); }
    }

    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;
    }

    public struct ContactPoint2D
    {
        private Collider2D other;
        private Vector2 n, relVel;

        internal ContactPoint2D(Collider2D other, Vector2 normal, Vector2 relativeVelocity)
        {
            this.other = other;
            n = normal;
            relVel = relativeVelocity;
        }

        public Collider2D collider { get { return other; } }
        public Vector2 normal { get { return n; } }
        // Velocity of the other body minus this body's (before the step zeroed it).
        public Vector2 relativeVelocity { get { return relVel; } }
        public bool enabled { get { return !Object.IsNull(other); } }
    }

    public struct LayerMask
    {
        private static readonly string[] names = new string[32];
        private int mask;

        static LayerMask()
        {
            // The layer names come from this fixed table rather than from the project settings as
            // in Unity. Unnamed slots stay null, and NameToLayer gives -1 for a name not listed,
            // as Unity does.
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water";
            names[5] = "UI"; names[8] = "Player"; names[9] = "Platform"; names[10] = "Debug";
            names[11] = "Release"; names[13] = "Enemy";
        }

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            if (layerNames == null) return 0;
            foreach (string s in layerNames)
            {
                int l = NameToLayer(s);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }

    public static class Physics2D
    {
        private const float Skin = 0.01f;
        private static readonly HashSet<(long, long)> ignored = new HashSet<(long, long)>();
        private static HashSet<(long, long)> overlapping = new HashSet<(long, long)>();

        private static (long, long) Key(Collider2D a, Collider2D b)
        {
            return a.id < b.id ? (a.id, b.id) : (b.id, a.id);
        }

        internal static void Reset()
        {
            ignored.Clear();
            overlapping.Clear();
        }

        // A collider that goes away ends its overlaps, so a later return counts as a new enter.
        internal static void Forget(Collider2D c)
        {
            overlapping.RemoveWhere(k => k.Item1 == c.id || k.Item2 == c.id);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (Object.IsNull(collider1) || Object.IsNull(collider2)) return;
            if (ignore) ignored.Add(Key(collider1, collider2));
            else ignored.Remove(Key(collider1, collider2));
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return Raycast(origin, direction, distance, ~(1 << 2));
        }

        // Nearest collider on the mask (triggers too); a ray starting inside a box hits it at distance 0.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            Collider2D best = null;
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                Vector3 min = b.min, max = b.max;
                float t;
                if (origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y) t = 0f;
                else
                {
                    float t0 = 0f, t1 = float.PositiveInfinity;
                    if (!Slab(origin.x, d.x, min.x, max.x, ref t0, ref t1) || !Slab(origin.y, d.y, min.y, max.y, ref t0, ref t1)) continue;
                    if (t1 - t0 <= 1e-6f) continue; // only touches the box (e.g. leaves it from its edge)
                    t = t0;
                }
                if (t <= distance && t < bestT)
                {
                    bestT = t;
                    best = c;
                }
            }
            return best == null ? new RaycastHit2D() : new RaycastHit2D(best, origin + d * bestT, bestT);
        }

        // Clips [t0, t1] to the part of the ray inside [min, max] on one axis.
        private static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            // A ray along a face does not hit the box (in Unity a body rests a contact offset away from it)
            if (Math.Abs(d) < 1e-12f) return o > min && o < max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) { float s = a; a = b; b = s; }
            if (a > t0) t0 = a;
            if (b < t1) t1 = b;
            return t0 <= t1;
        }

        private static List<Collider2D> LiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Component c in Engine.components)
                if (c is Collider2D col && col.enableCalled && !col.destroyed) list.Add(col);
            return list;
        }

        private static float Overlap(float minA, float maxA, float minB, float maxB)
        {
            return Math.Min(maxA, maxB) - Math.Max(minA, minB);
        }

        // One fixed step: trigger overlaps, gravity and moves, push-out of dynamic bodies, resting contacts, trigger enters.
        internal static void Step(float dt)
        {
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Component c in Engine.components)
                if (c is Rigidbody2D rb && !rb.destroyed && rb.gameObject.ActiveAndLive) bodies.Add(rb);
            List<Collider2D> colliders = LiveColliders();
            Dictionary<Collider2D, Rigidbody2D> owner = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (Collider2D c in colliders)
            {
                c.contacts.Clear();
                owner[c] = c.attachedRigidbody;
            }

            // Trigger enters: pairs with a trigger, a rigidbody on one side, that start to overlap, found at
            // the positions the bodies start the step from (as Unity); sent once the bodies have moved.
            HashSet<(long, long)> now = new HashSet<(long, long)>();
            List<(Collider2D, Collider2D)> enters = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ra = owner[a], rbB = owner[b];
                    if ((ra == null && rbB == null) || ra == rbB) continue;
                    var key = Key(a, b);
                    if (ignored.Contains(key)) continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    if (Overlap(ba.min.x, ba.max.x, bb.min.x, bb.max.x) <= -Skin || Overlap(ba.min.y, ba.max.y, bb.min.y, bb.max.y) <= -Skin) continue;
                    now.Add(key);
                    if (!overlapping.Contains(key)) enters.Add((a, b));
                }
            }

            // Gravity, then kinematic bodies move; dynamic bodies move one axis at a time and back out
            // of what they run into (so a body sliding over joined boxes does not catch on the seam).
            Dictionary<Rigidbody2D, Vector2> pre = new Dictionary<Rigidbody2D, Vector2>();
            foreach (Rigidbody2D rb in bodies)
            {
                Vector2 v = rb.velocity;
                // Gravity is fixed at 9.81 downward, scaled by gravityScale. Unity takes it from
                // the configurable Physics2D.gravity setting.
                if (!rb.isKinematic) v.y -= 9.81f * rb.gravityScale * dt;
                rb.velocity = v;
                pre[rb] = v;
                if (rb.isKinematic) rb.transform.position = rb.transform.position + (Vector3)(v * dt);
            }
            foreach (Rigidbody2D rb in bodies)
            {
                if (rb.isKinematic) continue;
                List<Collider2D> own = colliders.FindAll(c => !c.isTrigger && owner[c] == rb);
                Vector2 delta = rb.velocity * dt;
                MoveAxis(rb, own, colliders, owner, new Vector3(delta.x, 0f, 0f));
                MoveAxis(rb, own, colliders, owner, new Vector3(0f, delta.y, 0f));
                PushOut(rb, own, colliders, owner);
            }

            // Resting contacts, recorded on both colliders of a pair.
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                Rigidbody2D ra = owner[a];
                if (a.isTrigger) continue;
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    Rigidbody2D rbB = owner[b];
                    if (b.isTrigger || ra == rbB) continue;
                    bool dynA = ra != null && !ra.isKinematic, dynB = rbB != null && !rbB.isKinematic;
                    if (!dynA && !dynB) continue;
                    if (ignored.Contains(Key(a, b))) continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    float ox = Overlap(ba.min.x, ba.max.x, bb.min.x, bb.max.x);
                    float oy = Overlap(ba.min.y, ba.max.y, bb.min.y, bb.max.y);
                    if (ox <= -Skin || oy <= -Skin) continue;
                    Vector2 n;
                    if (ox < oy)
                    {
                        if (oy <= 1e-4f) continue;
                        n = new Vector2(ba.center.x >= bb.center.x ? 1f : -1f, 0f);
                    }
                    else
                    {
                        if (ox <= 1e-4f) continue;
                        n = new Vector2(0f, ba.center.y >= bb.center.y ? 1f : -1f);
                    }
                    Vector2 va = ra != null && pre.ContainsKey(ra) ? pre[ra] : Vector2.zero;
                    Vector2 vb = rbB != null && pre.ContainsKey(rbB) ? pre[rbB] : Vector2.zero;
                    a.contacts.Add(new ContactPoint2D(b, n, vb - va));
                    b.contacts.Add(new ContactPoint2D(a, new Vector2(-n.x, -n.y), va - vb));
                }
            }

            overlapping = now;
            // Only OnTriggerEnter2D is sent. Unity also sends OnTriggerStay2D, OnTriggerExit2D and
            // the OnCollision2D messages, which this step never raises.
            foreach ((Collider2D a, Collider2D b) in enters)
            {
                if (!a.enableCalled || !b.enableCalled) continue;
                SendTrigger(a, b);
                if (!a.enableCalled || !b.enableCalled) continue;
                SendTrigger(b, a);
            }
        }

        private static bool Solid(Collider2D a, Collider2D b, Rigidbody2D rb, Dictionary<Collider2D, Rigidbody2D> owner)
        {
            return !b.isTrigger && owner[b] != rb && !ignored.Contains(Key(a, b));
        }

        private static bool Overlapping(Bounds a, Bounds b)
        {
            return Overlap(a.min.x, a.max.x, b.min.x, b.max.x) > 1e-5f && Overlap(a.min.y, a.max.y, b.min.y, b.max.y) > 1e-5f;
        }

        // Moves the body along one axis; a solid box it runs into stops it at its face and zeroes
        // that velocity component (boxes it was already inside are left to PushOut).
        private static void MoveAxis(Rigidbody2D rb, List<Collider2D> own, List<Collider2D> colliders,
            Dictionary<Collider2D, Rigidbody2D> owner, Vector3 delta)
        {
            if (delta.x == 0f && delta.y == 0f) return;
            HashSet<(Collider2D, Collider2D)> inside = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in own)
                foreach (Collider2D b in colliders)
                    if (Solid(a, b, rb, owner) && Overlapping(a.bounds, b.bounds)) inside.Add((a, b));
            rb.transform.position = rb.transform.position + delta;
            foreach (Collider2D a in own)
            {
                foreach (Collider2D b in colliders)
                {
                    if (!Solid(a, b, rb, owner) || inside.Contains((a, b))) continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    if (!Overlapping(ba, bb)) continue;
                    Vector2 v = rb.velocity;
                    Vector3 back;
                    if (delta.x != 0f)
                    {
                        back = new Vector3(delta.x > 0f ? bb.min.x - ba.max.x : bb.max.x - ba.min.x, 0f, 0f);
                        // Whatever the body hits, even another dynamic body, stays put, and the
                        // moving body loses its velocity on that axis. Unity's solver instead
                        // shares the impulse by mass and applies friction and bounciness.
                        v.x = 0f;
                    }
                    else
                    {
                        back = new Vector3(0f, delta.y > 0f ? bb.min.y - ba.max.y : bb.max.y - ba.min.y, 0f);
                        v.y = 0f;
                    }
                    rb.transform.position = rb.transform.position + back;
                    rb.velocity = v;
                }
            }
        }

        // Pushes the body out of boxes it is inside (spawned or moved into), the shortest way, and
        // zeroes the velocity component pointing into them.
        private static void PushOut(Rigidbody2D rb, List<Collider2D> own, List<Collider2D> colliders, Dictionary<Collider2D, Rigidbody2D> owner)
        {
            for (int pass = 0; pass < 4; pass++)
            {
                bool moved = false;
                foreach (Collider2D a in own)
                {
                    foreach (Collider2D b in colliders)
                    {
                        if (!Solid(a, b, rb, owner)) continue;
                        Bounds ba = a.bounds, bb = b.bounds;
                        if (!Overlapping(ba, bb)) continue;
                        float right = bb.max.x - ba.min.x, left = ba.max.x - bb.min.x;
                        float up = bb.max.y - ba.min.y, down = ba.max.y - bb.min.y;
                        float m = Math.Min(Math.Min(right, left), Math.Min(up, down));
                        Vector3 push = m == up ? new Vector3(0f, up, 0f) : m == down ? new Vector3(0f, -down, 0f)
                            : m == right ? new Vector3(right, 0f, 0f) : new Vector3(-left, 0f, 0f);
                        rb.transform.position = rb.transform.position + push;
                        Vector2 v = rb.velocity;
                        if (v.x * push.x < 0f) v.x = 0f;
                        if (v.y * push.y < 0f) v.y = 0f;
                        rb.velocity = v;
                        moved = true;
                    }
                }
                if (!moved) return;
            }
        }

        // OnTriggerEnter2D(other) to the collider's object and to its rigidbody's object when different.
        private static void SendTrigger(Collider2D self, Collider2D other)
        {
            GameObject go = self.gameObject;
            Rigidbody2D rb = self.attachedRigidbody;
            SendTo(go, other);
            if (rb != null && rb.gameObject != go) SendTo(rb.gameObject, other);
        }

        private static void SendTo(GameObject go, Collider2D other)
        {
            if (go.destroyed || !go.ActiveAndLive) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Engine.Send(mb, "OnTriggerEnter2D", other);
        }
    }
}
