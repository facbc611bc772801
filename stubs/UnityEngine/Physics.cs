// Stand-in for the Unity engine (not Unity): plain 2D physics. Bodies integrate velocity, gravity, drag, forces
// and torque; bodies joined by fixed joints move as one; box and circle colliders send trigger and collision
// messages; a dynamic body does not pass into a solid collider that has no dynamic body. Nothing more: no bounce,
// friction or stacking.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1;
        public bool isKinematic;
        public bool freezeRotation;
        Vector2 force;
        float torque;

        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        internal bool Dynamic { get { return !isKinematic; } }

        public void AddForce(Vector2 f)
        {
            if (isKinematic) return;
            force += f;
        }
        public void AddTorque(float t) { if (!isKinematic) torque += t; }
        /// <summary>
        /// The body moves at once here, while Unity moves it during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) { position = p; }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
                velocity *= 1f / (1f + drag * dt);
                // Torque is divided by mass here, while Unity divides it by the body's rotational
                // inertia.
                angularVelocity += torque / mass * Mathf.Rad2Deg * dt;
                angularVelocity *= 1f / (1f + angularDrag * dt);
            }
            force = Vector2.zero; torque = 0;
            if (freezeRotation) angularVelocity = 0;
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            if (angularVelocity != 0) transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
        }
    }

    /// <summary>Joins its body to the connected body at the offset they had when joined (see Physics2D.HoldJoints).</summary>
    public class FixedJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public Vector2 anchor;
        public bool autoConfigureConnectedAnchor = true;
        internal bool configured;
        internal Vector3 offset;

        internal void Configure()
        {
            if (configured || !connectedBody) return;
            configured = true;
            Transform other = connectedBody.transform;
            offset = Quaternion.Inverse(other.rotation) * (transform.position - other.position);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
        internal virtual bool IsCircle { get { return false; } }
        internal float Radius { get { return HalfSize.x; } }

        public bool OverlapPoint(Vector2 p)
        {
            Vector2 d = p - Center;
            if (IsCircle) return d.magnitude <= Radius;
            return Math.Abs(d.x) <= HalfSize.x && Math.Abs(d.y) <= HalfSize.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// Boxes stay axis-aligned here whatever the rotation, while in Unity a box turns with its
        /// transform.
        /// </summary>
        internal override Vector2 HalfSize { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) * 0.5f; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool IsCircle { get { return true; } }
        internal override Vector2 HalfSize { get { Vector3 s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); return new Vector2(r, r); } }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit2D
    {
        /// <summary>
        /// A hit holds only the collider here, while Unity also gives the point, normal, distance
        /// and fraction.
        /// </summary>
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> pairs = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
        static readonly Dictionary<Collider2D, long> ids = new Dictionary<Collider2D, long>();
        static long nextId;

        static List<Collider2D> Colliders()
        {
            List<Collider2D> l = new List<Collider2D>();
            foreach (Object o in Engine.FindAll(typeof(Collider2D))) if (((Collider2D)o).enabled) l.Add((Collider2D)o);
            return l;
        }

        static long Id(Collider2D c) { long id; if (!ids.TryGetValue(c, out id)) { id = ++nextId; ids[c] = id; } return id; }

        internal static void Step(float dt)
        {
            List<FixedJoint2D> joints = new List<FixedJoint2D>();
            foreach (Object o in Engine.FindAll(typeof(FixedJoint2D))) if (((FixedJoint2D)o).enabled) joints.Add((FixedJoint2D)o);
            foreach (FixedJoint2D j in joints) j.Configure();
            foreach (Object o in Engine.FindAll(typeof(Rigidbody2D))) ((Rigidbody2D)o).Integrate(dt);
            HoldJoints(joints);

            List<Collider2D> cols = Colliders();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Collider2D c in cols) bodies.Add(c.attachedRigidbody);

            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = 0; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == null || (rb != null && j <= i)) continue; // each pair once, with a body in it
                    if (ra == rb) continue;
                    Vector2 push;
                    if (!Overlap(a, b, out push)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynA = ra != null && ra.Dynamic, dynB = rb != null && rb.Dynamic;
                    if (!trigger && !dynA && !dynB) continue;
                    long key = Id(a) < Id(b) ? Id(a) * 1000003 + Id(b) : Id(b) * 1000003 + Id(a);
                    now.Add(key);
                    bool entered = !touching.Contains(key);
                    pairs[key] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    if (trigger)
                    {
                        Send(a, b, entered ? "OnTriggerEnter2D" : "OnTriggerStay2D");
                        continue;
                    }
                    // Two dynamic bodies are not pushed apart here, and solid contacts send only
                    // the enter message. Unity separates both bodies and also sends
                    // OnCollisionStay2D and OnCollisionExit2D.
                    if (dynA && !dynB) Resolve(ra, -push);
                    else if (dynB && !dynA) Resolve(rb, push);
                    if (entered)
                    {
                        SendCollision(a, b);
                        SendCollision(b, a);
                    }
                }
            foreach (long key in touching)
            {
                if (now.Contains(key)) continue;
                KeyValuePair<Collider2D, Collider2D> p = pairs[key];
                pairs.Remove(key);
                if (p.Key.isTrigger || p.Value.isTrigger) Send(p.Key, p.Value, "OnTriggerExit2D");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        // Bodies joined by fixed joints move as one, each at its joint's offset: led by a kinematic body among them, else the first
        static void HoldJoints(List<FixedJoint2D> joints)
        {
            Dictionary<Rigidbody2D, List<FixedJoint2D>> links = new Dictionary<Rigidbody2D, List<FixedJoint2D>>();
            foreach (FixedJoint2D j in joints)
            {
                Rigidbody2D a = j.GetComponent<Rigidbody2D>(), b = j.connectedBody;
                if (!a || !b) continue;
                foreach (Rigidbody2D r in new[] { a, b })
                {
                    if (!links.ContainsKey(r)) links[r] = new List<FixedJoint2D>();
                    links[r].Add(j);
                }
            }
            HashSet<Rigidbody2D> placed = new HashSet<Rigidbody2D>();
            List<Rigidbody2D> leaders = new List<Rigidbody2D>(links.Keys);
            leaders.Sort((x, y) => (x.isKinematic ? 0 : 1).CompareTo(y.isKinematic ? 0 : 1));
            foreach (Rigidbody2D lead in leaders)
            {
                if (!placed.Add(lead)) continue;
                Queue<Rigidbody2D> queue = new Queue<Rigidbody2D>();
                queue.Enqueue(lead);
                while (queue.Count > 0)
                {
                    Rigidbody2D r = queue.Dequeue();
                    foreach (FixedJoint2D j in links[r])
                    {
                        Rigidbody2D a = j.GetComponent<Rigidbody2D>(), b = j.connectedBody, other = r == a ? b : a;
                        if (!placed.Add(other)) continue;
                        queue.Enqueue(other);
                        if (other.isKinematic) continue;
                        if (other == a) other.transform.position = r.transform.position + r.transform.rotation * j.offset;
                        else other.transform.position = r.transform.position - other.transform.rotation * j.offset;
                        other.velocity = lead.velocity;
                    }
                }
            }
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            if (a && b) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (a && b) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }

        static void SendCollision(Collider2D self, Collider2D other)
        {
            if (self && other) self.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = other }, SendMessageOptions.DontRequireReceiver);
        }

        // Pushes the dynamic body out the shortest way and zeroes its velocity into the collider
        static void Resolve(Rigidbody2D body, Vector2 push)
        {
            body.position = body.position + push;
            Vector2 n = push.normalized;
            float into = Vector2.Dot(body.velocity, n);
            if (into < 0) body.velocity -= n * into;
        }

        // push: how far b must move to leave a (from a to b)
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 push)
        {
            push = Vector2.zero;
            Vector2 ca = a.Center, cb = b.Center, d = cb - ca;
            if (a.IsCircle && b.IsCircle)
            {
                float r = a.Radius + b.Radius, m = d.magnitude;
                if (m >= r) return false;
                push = (m > 1e-6f ? d / m : Vector2.up) * (r - m);
                return true;
            }
            if (!a.IsCircle && !b.IsCircle)
            {
                Vector2 h = a.HalfSize + b.HalfSize;
                float ox = h.x - Math.Abs(d.x), oy = h.y - Math.Abs(d.y);
                if (ox <= 0 || oy <= 0) return false;
                push = ox < oy ? new Vector2(d.x < 0 ? -ox : ox, 0) : new Vector2(0, d.y < 0 ? -oy : oy);
                return true;
            }
            Collider2D box = a.IsCircle ? b : a, circle = a.IsCircle ? a : b;
            Vector2 bc = box.Center, hs = box.HalfSize, cc = circle.Center;
            Vector2 closest = new Vector2(Mathf.Clamp(cc.x, bc.x - hs.x, bc.x + hs.x), Mathf.Clamp(cc.y, bc.y - hs.y, bc.y + hs.y));
            Vector2 out_;
            if (closest == cc)
            {
                float ox = hs.x - Math.Abs(cc.x - bc.x), oy = hs.y - Math.Abs(cc.y - bc.y);
                out_ = ox < oy ? new Vector2(cc.x < bc.x ? -(ox + circle.Radius) : ox + circle.Radius, 0) : new Vector2(0, cc.y < bc.y ? -(oy + circle.Radius) : oy + circle.Radius);
            }
            else
            {
                Vector2 dd = cc - closest;
                float m = dd.magnitude;
                if (m >= circle.Radius) return false;
                out_ = dd / m * (circle.Radius - m);
            }
            push = a.IsCircle ? -out_ : out_;
            return true;
        }

        static bool Hits(Collider2D c, Vector2 p, float r)
        {
            if (c.IsCircle) return (p - c.Center).magnitude < c.Radius + r;
            Vector2 bc = c.Center, hs = c.HalfSize;
            Vector2 closest = new Vector2(Mathf.Clamp(p.x, bc.x - hs.x, bc.x + hs.x), Mathf.Clamp(p.y, bc.y - hs.y, bc.y + hs.y));
            return (p - closest).magnitude < r || (r == 0 && c.OverlapPoint(p));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius)
        {
            foreach (Collider2D c in Colliders()) if (Hits(c, point, radius)) return c;
            return null;
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB)
        {
            Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            foreach (Collider2D c in Colliders())
            {
                // Circles are tested by their square bounds here, so an area near a circle's
                // corner can match. Unity tests the real shape.
                Vector2 cc = c.Center, h = c.HalfSize;
                if (cc.x + h.x >= min.x && cc.x - h.x <= max.x && cc.y + h.y >= min.y && cc.y - h.y <= max.y) return c;
            }
            return null;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D best = new RaycastHit2D();
            Vector2 dir = direction.normalized;
            float bestT = distance;
            foreach (Collider2D c in Colliders())
            {
                float t = RayDistance(c, origin, dir);
                if (t >= 0 && t <= bestT) { bestT = t; best = new RaycastHit2D { collider = c }; }
            }
            return best;
        }

        static float RayDistance(Collider2D c, Vector2 o, Vector2 d)
        {
            if (c.OverlapPoint(o)) return 0;
            Vector2 cc = c.Center, h = c.HalfSize;
            if (c.IsCircle)
            {
                Vector2 m = o - cc;
                float b = Vector2.Dot(m, d), q = m.sqrMagnitude - c.Radius * c.Radius, disc = b * b - q;
                if (disc < 0) return -1;
                float t = -b - (float)Math.Sqrt(disc);
                return t >= 0 ? t : -1;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y }, ds = { d.x, d.y }, lo = { cc.x - h.x, cc.y - h.y }, hi = { cc.x + h.x, cc.y + h.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f) { if (os[i] < lo[i] || os[i] > hi[i]) return -1; continue; }
                float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmax >= tmin && tmin >= 0 ? tmin : -1;
        }

        internal static void Reset() { touching.Clear(); pairs.Clear(); ids.Clear(); }
    }
}
