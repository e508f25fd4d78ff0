// Stand-in for Unity's 2D physics (UnityEngine): plain boxes, gravity and trigger messages; not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    // A box: size and offset around its object's position.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new(1, 1);
        public Vector2 offset;
        public bool isTrigger;

        internal bool On => enabled && !destroyed && go.live && go.activeInHierarchy;
        /// <summary>
        /// Box bounds ignore the transform's scale and rotation, both of which Unity applies to a
        /// collider.
        /// </summary>
        internal Vector2 Min => (Vector2)transform.position + offset + size * -0.5f;
        internal Vector2 Max => (Vector2)transform.position + offset + size * 0.5f;
        internal bool HasBody => go.GetComponent<Rigidbody2D>() != null;

        internal bool Overlaps(Collider2D o) =>
            Min.x < o.Max.x && o.Min.x < Max.x && Min.y < o.Max.y && o.Min.y < Max.y;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1;
        public float mass = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force * ((mode == ForceMode2D.Force ? Engine.Step : 1) / mass);
    }

    public static class Physics2D
    {
        private const float Gravity = -9.81f;
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders().Where(c => (layerMask & (1 << c.go.layer)) != 0).Where(c =>
            {
                float dx = point.x - Math.Clamp(point.x, c.Min.x, c.Max.x), dy = point.y - Math.Clamp(point.y, c.Min.y, c.Max.y);
                return dx * dx + dy * dy < radius * radius;
            }).ToArray();

        private static List<Collider2D> Colliders() => Engine.Objects.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.On).ToList();

        // Bodies fall and move by their velocity; a moving body is pushed out of solid colliders that have no body,
        // along the shorter way. Then trigger pairs that start or stop overlapping get their messages.
        internal static void Simulate()
        {
            var colliders = Colliders();
            // Bodies are only pushed out of colliders without a body, never out of each other, and
            // no OnCollision messages are sent, unlike Unity.
            var walls = colliders.Where(c => !c.isTrigger && !c.HasBody).ToList();
            foreach (var rb in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
            {
                if (!rb.isKinematic) rb.velocity += Vector2.up * (Gravity * rb.gravityScale * Engine.Step);
                rb.transform.position += (Vector3)(rb.velocity * Engine.Step);
                if (rb.isKinematic) continue;
                foreach (var own in rb.go.GetComponents<Collider2D>().Where(c => c.On && !c.isTrigger))
                    foreach (var wall in walls.Where(own.Overlaps))
                        PushOut(rb, own, wall);
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.go != b.go && (a.isTrigger || b.isTrigger) && (a.HasBody || b.HasBody) && a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList()) Message(a, b, "OnTriggerEnter2D");
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList()) Message(a, b, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Message(Collider2D a, Collider2D b, string name)
        {
            if (!a.destroyed) Engine.SendToAll(a.go, name, b);
            if (!b.destroyed) Engine.SendToAll(b.go, name, a);
        }

        private static void PushOut(Rigidbody2D rb, Collider2D own, Collider2D wall)
        {
            float up = wall.Max.y - own.Min.y, down = own.Max.y - wall.Min.y;
            float right = wall.Max.x - own.Min.x, left = own.Max.x - wall.Min.x;
            float dy = up < down ? up : -down, dx = right < left ? right : -left;
            Vector3 p = rb.transform.position;
            if (Math.Abs(dy) <= Math.Abs(dx))
            {
                rb.transform.position = new Vector3(p.x, p.y + dy, p.z);
                if (rb.velocity.y * dy < 0) rb.velocity.y = 0;
            }
            else
            {
                rb.transform.position = new Vector3(p.x + dx, p.y, p.z);
                if (rb.velocity.x * dx < 0) rb.velocity.x = 0;
            }
        }
    }
}
