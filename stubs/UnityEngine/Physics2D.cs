// Stand-in for the game engine's 2D physics: bodies moved each fixed step by their forces,
// velocity and drag; circle colliders; trigger and collision messages; solid bodies pushed apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        float bodyMass = 1;
        public bool useAutoMass;
        public float density = 1;
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal float torque;

        // With auto mass, density times the area of the body's colliders at their current scale.
        public float mass
        {
            get
            {
                if (!useAutoMass)
                {
                    return bodyMass;
                }
                float area = Physics2D.CollidersOf(this).Sum(c => c.Area());
                return Math.Max(area * density, 0.0001f);
            }
            set { bodyMass = value; }
        }

        float inertia
        {
            get
            {
                float r = Physics2D.CollidersOf(this).Select(c => c.WorldRadius()).DefaultIfEmpty(1).Max();
                return Math.Max(0.5f * mass * r * r, 0.0001f);
            }
        }

        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += f / mass;
            }
            else
            {
                force += f;
            }
        }

        public void AddTorque(float t)
        {
            AddTorque(t, ForceMode2D.Force);
        }

        public void AddTorque(float t, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                angularVelocity += t / inertia * Mathf.Rad2Deg;
            }
            else
            {
                torque += t;
            }
        }

        public void AddForceAtPosition(Vector2 f, Vector2 position)
        {
            force += f;
            Vector2 arm = position - (Vector2)transform.position;
            torque += arm.x * f.y - arm.y * f.x;
        }

        internal void Integrate(float dt)
        {
            velocity += force / mass * dt;
            angularVelocity += torque / inertia * Mathf.Rad2Deg * dt;
            force = Vector2.zero;
            torque = 0;
            velocity *= 1 / (1 + dt * drag);
            angularVelocity *= 1 / (1 + dt * angularDrag);
            transform.position = transform.position + (Vector3)(velocity * dt);
            if (angularVelocity != 0)
            {
                transform.rotation = Quaternion.Euler(0, 0, transform.rotation.zAngle + angularVelocity * dt);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Rigidbody2D body
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        internal virtual float WorldRadius()
        {
            return 0;
        }

        internal float Area()
        {
            float r = WorldRadius();
            return (float)Math.PI * r * r;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Only Enter messages for collisions and Enter and Exit messages for triggers are sent
        /// here; Unity also sends OnTriggerStay2D, OnCollisionStay2D and OnCollisionExit2D.
        /// </summary>
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            touching.Clear();
        }

        internal static IEnumerable<Collider2D> CollidersOf(Rigidbody2D body)
        {
            return body.gameObject.GetComponents<Collider2D>().Where(c => c.enabled);
        }

        internal static void Step(float dt)
        {
            var live = EngineLoop.all.Where(g => g.activeInHierarchy).ToList();
            foreach (Rigidbody2D b in live.SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
            {
                b.Integrate(dt);
            }
            var colliders = live.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled)
                .Select(c => (c: c, body: c.body, pos: (Vector2)c.transform.position, r: c.WorldRadius())).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if ((a.body == null && b.body == null) || a.body == b.body)
                    {
                        continue;
                    }
                    Vector2 d = b.pos - a.pos;
                    if (d.magnitude >= a.r + b.r)
                    {
                        continue;
                    }
                    var key = (a.c, b.c);
                    now.Add(key);
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    if (!touching.Contains(key))
                    {
                        if (trigger)
                        {
                            Notify(a.c, b.c, "OnTriggerEnter2D");
                        }
                        else
                        {
                            Collide(a.c, a.body, b.c, b.body);
                        }
                    }
                    if (!trigger)
                    {
                        Separate(a.body, b.body, a.pos, b.pos, a.r + b.r);
                    }
                }
            }
            foreach (var key in touching)
            {
                // Pairs that stop overlapping; a collider that is gone or disabled takes no part.
                if (!now.Contains(key) && Present(key.Item1) && Present(key.Item2) && (key.Item1.isTrigger || key.Item2.isTrigger))
                {
                    Notify(key.Item1, key.Item2, "OnTriggerExit2D");
                }
            }
            touching = now;
        }

        static bool Present(Collider2D c)
        {
            return c && c.enabled && c.gameObject.activeInHierarchy;
        }

        // To the collider's object and its body's object, each with the other side's collider.
        static void Notify(Collider2D a, Collider2D b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                EngineLoop.SendToObject(self.gameObject, message, other);
                Rigidbody2D body = self.body;
                if (body != null && body.gameObject != self.gameObject)
                {
                    EngineLoop.SendToObject(body.gameObject, message, other);
                }
            }
        }

        static void Collide(Collider2D a, Rigidbody2D ba, Collider2D b, Rigidbody2D bb)
        {
            Vector2 va = ba == null ? Vector2.zero : ba.velocity;
            Vector2 vb = bb == null ? Vector2.zero : bb.velocity;
            Vector2 pa = a.transform.position;
            Vector2 pb = b.transform.position;
            float ra = a.WorldRadius();
            Vector2 point = pa + (pb - pa).normalized * ra;
            var contacts = new[] { new ContactPoint2D { point = point } };
            var toA = new Collision2D { gameObject = b.gameObject, relativeVelocity = vb - va, contacts = contacts };
            var toB = new Collision2D { gameObject = a.gameObject, relativeVelocity = va - vb, contacts = contacts };
            Bounce(ba, bb, pb - pa);
            EngineLoop.SendToObject(a.gameObject, "OnCollisionEnter2D", toA);
            EngineLoop.SendToObject(b.gameObject, "OnCollisionEnter2D", toB);
        }

        static float InverseMass(Rigidbody2D b)
        {
            return b == null ? 0 : 1 / b.mass;
        }

        // Takes away the approaching part of the velocities along the line between the centres.
        static void Bounce(Rigidbody2D a, Rigidbody2D b, Vector2 between)
        {
            Vector2 n = between.normalized;
            float ia = InverseMass(a);
            float ib = InverseMass(b);
            Vector2 va = a == null ? Vector2.zero : a.velocity;
            Vector2 vb = b == null ? Vector2.zero : b.velocity;
            float approach = Vector2.Dot(vb - va, n);
            if (approach >= 0 || ia + ib == 0)
            {
                return;
            }
            // The factor 1.2 gives every contact a fixed restitution of 0.2, whereas in Unity
            // bounciness comes from physics materials and is 0 by default.
            float j = -1.2f * approach / (ia + ib);
            if (a != null)
            {
                a.velocity -= n * (j * ia);
            }
            if (b != null)
            {
                b.velocity += n * (j * ib);
            }
        }

        static void Separate(Rigidbody2D a, Rigidbody2D b, Vector2 pa, Vector2 pb, float reach)
        {
            Vector2 between = pb - pa;
            float depth = reach - between.magnitude;
            float ia = InverseMass(a);
            float ib = InverseMass(b);
            if (depth <= 0 || ia + ib == 0)
            {
                return;
            }
            Vector2 n = between.magnitude > 1e-5f ? between.normalized : new Vector2(0, 1);
            if (a != null)
            {
                // Overlap is removed in full in one step by moving transforms directly and sharing
                // the depth by inverse mass. Between a body of mass 1 and a static collider, the
                // body moves the whole depth.
                a.transform.position = a.transform.position - (Vector3)(n * (depth * ia / (ia + ib)));
            }
            if (b != null)
            {
                b.transform.position = b.transform.position + (Vector3)(n * (depth * ib / (ia + ib)));
            }
        }
    }
}
