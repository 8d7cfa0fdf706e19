// Stand-in for Unity's 2D physics (UnityEngine: Rigidbody2D, Collider2D, BoxCollider2D, ForceMode2D):
// top-down, no gravity; boxes taken as axis-aligned in world space; trigger enters only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float mass = 1f;

        public Rigidbody2D() { Physics2D.bodies.Add(this); }

        /// <summary>
        /// Turns the force into velocity at once over a fixed 0.02 s step. Unity gathers forces and
        /// applies them in its next physics step.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force / mass * 0.02f; }
    }

    public class Collider2D : Behaviour
    {
        internal readonly int id;
        static int ids;
        public Collider2D() { id = ++ids; Physics2D.colliders.Add(this); }
        internal virtual bool Bounds(out Vector2 min, out Vector2 max) { min = max = Vector2.zero; return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1f, 1f);

        internal override bool Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale, p = transform.position;
            Vector2 c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            Vector2 h = new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            min = c - h;
            max = c + h;
            return true;
        }
    }

    static class Physics2D
    {
        internal static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static List<Collider2D> colliders = new List<Collider2D>();
        static Dictionary<long, long> touching = new Dictionary<long, long>();

        internal static void Clear() { bodies.Clear(); colliders.Clear(); touching.Clear(); }

        internal static void Simulate()
        {
            // Moves bodies by the frame's deltaTime, where Unity steps physics by fixedDeltaTime.
            float dt = Time.deltaTime;
            bodies.RemoveAll(b => b.destroyed);
            foreach (Rigidbody2D b in bodies)
            {
                if (!b.gameObject.activeH) continue;
                Transform t = b.transform;
                if (b.velocity != Vector2.zero) t.position += (Vector3)(b.velocity * dt);
                if (b.angularVelocity != 0) t.rotation = t.rotation * Quaternion.Euler(0, 0, b.angularVelocity * dt);
                if (b.drag > 0) b.velocity *= 1f / (1f + b.drag * dt);
            }

            colliders.RemoveAll(c => c.destroyed);
            List<Box> boxes = new List<Box>();
            foreach (Collider2D c in colliders)
            {
                Box box = new Box { collider = c };
                if (c.live && c.Bounds(out box.min, out box.max)) boxes.Add(box);
            }
            boxes.Sort((a, b) => a.min.x.CompareTo(b.min.x));
            Dictionary<long, long> now = new Dictionary<long, long>();
            List<Box[]> entered = new List<Box[]>();
            for (int i = 0; i < boxes.Count; i++)
            {
                Box a = boxes[i];
                for (int j = i + 1; j < boxes.Count && boxes[j].min.x <= a.max.x; j++)
                {
                    Box b = boxes[j];
                    if (b.min.y > a.max.y || b.max.y < a.min.y) continue;
                    Collider2D p = a.collider.id < b.collider.id ? a.collider : b.collider, q = p == a.collider ? b.collider : a.collider;
                    long key = (long)p.id << 32 | (uint)q.id, state = (long)p.offCount << 32 | (uint)q.offCount;
                    long was;
                    if (!touching.TryGetValue(key, out was) || was != state) entered.Add(new[] { a, b });
                    now[key] = state;
                }
            }
            touching = now;
            foreach (Box[] pair in entered)
            {
                Tell(pair[0].collider, pair[1].collider);
                Tell(pair[1].collider, pair[0].collider);
            }
        }

        static void Tell(Collider2D to, Collider2D other)
        {
            if (to.destroyed || !to.gameObject.activeH) return;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour) Engine.Send(c, "OnTriggerEnter2D", other);
        }

        struct Box
        {
            public Collider2D collider;
            public Vector2 min, max;
        }
    }
}
