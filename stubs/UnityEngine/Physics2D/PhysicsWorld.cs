// Part of the Unity engine stand-in: the 2D physics step. Each fixed step moves the bodies (a
// dynamic body axis by axis, stopping where it would move into a static solid collider), then
// finds the overlapping collider pairs and sends OnTriggerEnter2D/Stay2D/Exit2D and
// OnCollisionEnter2D/Stay2D/Exit2D as Unity does (no friction, bounce or rotation solving).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        private class Contact
        {
            public Collider2D A;
            public Collider2D B;
            public Rigidbody2D BodyA;
            public Rigidbody2D BodyB;
            public bool Trigger;
        }

        private static readonly Dictionary<(int, int), Contact> _contacts = new Dictionary<(int, int), Contact>();
        private static readonly HashSet<(int, int)> _ignored = new HashSet<(int, int)>();

        static PhysicsWorld()
        {
            PlayerLoop.FixedStep += Step;
            PlayerLoop.Resetting += Clear;
        }

        /// <summary>Called by every collider and body, so the step is hooked into the player loop
        /// once the first of them exists.</summary>
        public static void Hook()
        {
        }

        private static void Clear()
        {
            _contacts.Clear();
            _ignored.Clear();
        }

        private static (int, int) Key(Collider2D a, Collider2D b)
        {
            int ia = a.GetInstanceID(), ib = b.GetInstanceID();
            return ia < ib ? (ia, ib) : (ib, ia);
        }

        public static void SetIgnored(Collider2D a, Collider2D b, bool ignore)
        {
            if (ignore) _ignored.Add(Key(a, b));
            else _ignored.Remove(Key(a, b));
        }

        /// <summary>Enabled colliders on active objects of the scene, whose body (if any) is
        /// simulated, in scene order.</summary>
        public static IEnumerable<Collider2D> LiveColliders()
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.IsLive) continue;
                var body = c.attachedRigidbody;
                if (body != null && !body.simulated) continue;
                yield return c;
            }
        }

        private static void Step()
        {
            var dt = Time.fixedDeltaTime;
            var statics = LiveColliders().Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!body._destroyed && body.simulated) body.Step(dt, statics);
            }
            UpdateContacts();
        }

        /// <summary>How far along one axis (0 x, 1 y) the solid colliders can move by delta before
        /// one meets a static solid collider that it collides with. A collider already overlapping
        /// a static one is not held by it, so it can move out.</summary>
        public static float Sweep(List<Collider2D> own, List<Collider2D> statics, int axis, float delta)
        {
            const float skin = 1e-4f;
            var move = Math.Abs(delta);
            foreach (var a in own)
            {
                Vector2 ac = a.Center, ah = a.HalfExtents;
                foreach (var b in statics)
                {
                    if (Ignored(a, b)) continue;
                    Vector2 bc = b.Center, bh = b.HalfExtents;
                    var side = axis == 0 ? Math.Abs(ac.y - bc.y) - ah.y - bh.y : Math.Abs(ac.x - bc.x) - ah.x - bh.x;
                    float from = axis == 0 ? ac.x : ac.y, to = axis == 0 ? bc.x : bc.y, reach = axis == 0 ? bh.x + ah.x : bh.y + ah.y;
                    // The free distance up to the touching position (computed from that position,
                    // so a body comes to rest exactly on it).
                    var free = delta > 0f ? (to - reach) - from : from - (to + reach);
                    if (side > -skin || free < -skin || free >= move) continue;
                    move = Math.Max(free, 0f);
                }
            }
            return delta < 0f ? -move : move;
        }

        /// <summary>A pair kept apart by IgnoreCollision or the layer collision matrix.</summary>
        private static bool Ignored(Collider2D a, Collider2D b)
        {
            return _ignored.Contains(Key(a, b)) || Physics2D.IgnoresLayers(a.gameObject.layer, b.gameObject.layer);
        }

        private static void UpdateContacts()
        {
            var colliders = LiveColliders().ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var current = new List<Contact>();
            for (var i = 0; i < colliders.Count; i++)
            {
                // Only pairs with a body can touch: each one is visited from its body side.
                if (bodies[i] == null) continue;
                for (var j = 0; j < colliders.Count; j++)
                {
                    if (j == i || (j < i && bodies[j] != null)) continue;
                    var first = Math.Min(i, j);
                    var second = Math.Max(i, j);
                    var contact = Touching(colliders[first], colliders[second], bodies[first], bodies[second]);
                    if (contact != null) current.Add(contact);
                }
            }

            var ended = new List<Contact>();
            var seen = new HashSet<(int, int)>(current.Select(c => Key(c.A, c.B)));
            foreach (var pair in _contacts.ToArray())
            {
                if (seen.Contains(pair.Key)) continue;
                _contacts.Remove(pair.Key);
                ended.Add(pair.Value);
            }
            foreach (var contact in ended) Send(contact, "Exit");

            foreach (var contact in current)
            {
                var key = Key(contact.A, contact.B);
                if (_contacts.TryGetValue(key, out var previous))
                {
                    _contacts[key] = contact;
                    // A collider switched between trigger and solid ends its old contact first.
                    if (previous.Trigger == contact.Trigger)
                    {
                        Send(contact, "Stay");
                        continue;
                    }
                    Send(previous, "Exit");
                }
                _contacts[key] = contact;
                Send(contact, "Enter");
            }
        }

        /// <summary>The pair's contact when the shapes overlap and Unity would report it: a
        /// trigger pair needs a body on either side, a solid pair a dynamic (non-kinematic) body
        /// on either side; colliders of one body, ignored pairs and ignored layers never
        /// touch.</summary>
        private static Contact Touching(Collider2D a, Collider2D b, Rigidbody2D bodyA, Rigidbody2D bodyB)
        {
            if (bodyA == null && bodyB == null) return null;
            if (bodyA != null && bodyA == bodyB) return null;
            var trigger = a.isTrigger || b.isTrigger;
            if (!trigger && !IsDynamic(bodyA) && !IsDynamic(bodyB)) return null;
            if (Ignored(a, b) || !Shapes.Overlaps(a, b)) return null;
            return new Contact { A = a, B = b, BodyA = bodyA, BodyB = bodyB, Trigger = trigger };
        }

        private static bool IsDynamic(Rigidbody2D body)
        {
            return body != null && !body.isKinematic;
        }

        private static void Send(Contact contact, string phase)
        {
            if (contact.Trigger)
            {
                Deliver(contact.A, contact.BodyA, "OnTrigger" + phase + "2D", contact.B);
                Deliver(contact.B, contact.BodyB, "OnTrigger" + phase + "2D", contact.A);
                return;
            }
            Deliver(contact.A, contact.BodyA, "OnCollision" + phase + "2D", Describe(contact.B, contact.BodyB, contact.A, contact.BodyA));
            Deliver(contact.B, contact.BodyB, "OnCollision" + phase + "2D", Describe(contact.A, contact.BodyA, contact.B, contact.BodyB));
        }

        private static Collision2D Describe(Collider2D other, Rigidbody2D otherBody, Collider2D own, Rigidbody2D ownBody)
        {
            var otherVelocity = otherBody != null ? otherBody.velocity : Vector2.zero;
            var ownVelocity = ownBody != null ? ownBody.velocity : Vector2.zero;
            return new Collision2D(other, own, otherBody, ownBody, otherVelocity - ownVelocity);
        }

        /// <summary>Sends the message to every behaviour of the collider's object and of its
        /// body's object, disabled ones included (as Unity does); objects destroyed or inactive
        /// get nothing.</summary>
        private static void Deliver(Collider2D own, Rigidbody2D body, string message, object arg)
        {
            var targets = new List<GameObject>();
            if (!ReferenceEquals(own, null)) targets.Add(own.gameObject);
            if (!ReferenceEquals(body, null) && !targets.Contains(body.gameObject)) targets.Add(body.gameObject);
            foreach (var go in targets)
            {
                if (go == null || !go.activeInHierarchy) continue;
                foreach (var component in go.ComponentList.ToArray())
                {
                    if (component is MonoBehaviour mb && !mb._destroyed) Messages.Send(mb, message, arg);
                }
            }
        }
    }
}
