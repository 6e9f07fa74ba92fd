// A stand-in for Unity's 2D physics, not Unity's: gravity, forces, circle and edge colliders, and the touch messages.
// Joints are only switched on and off; nothing simulates them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float gravityScale = 1;
        public Vector2 velocity;
        public float angularVelocity;
        public float rotation;
        Vector2 force;
        float torque;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        // Forces and torques act over the next step.
        public void AddForce(Vector2 force)
        {
            this.force += force;
        }

        public void AddTorque(float torque)
        {
            this.torque += torque;
        }

        /// <summary>
        /// The body moves at once here, unlike Unity, where MovePosition takes effect during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector2 position)
        {
            this.position = position;
        }

        internal void Step()
        {
            velocity += (new Vector2(0, -9.81f) * gravityScale + force * (1 / mass)) * Engine.dt;
            angularVelocity += torque * Engine.dt * 180 / MathF.PI; // an inertia of 1, in degrees
            position += velocity * Engine.dt;
            rotation += angularVelocity * Engine.dt;
            force = Vector2.zero;
            torque = 0;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>
        /// Only a Rigidbody2D on the collider's own object is found; Unity also uses a body on a
        /// parent.
        /// </summary>
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class TargetJoint2D : Behaviour
    {
        public Vector2 target;
    }

    public class HingeJoint2D : Behaviour
    {
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Moves the bodies, pushes them out of the colliders that have none, then tells both sides of each new touch.
        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.Step();
            }

            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
            var touches = new List<(Collider2D, Collider2D)>();
            foreach (var a in colliders.Where(c => c.attachedRigidbody != null).ToList())
            {
                var body = a.attachedRigidbody;
                foreach (var b in colliders)
                {
                    var other = b.attachedRigidbody;
                    if (other == body || (other != null && colliders.IndexOf(b) < colliders.IndexOf(a)))
                    {
                        continue;
                    }

                    var depth = Depth(a, b, out var normal);
                    if (depth <= 0)
                    {
                        touching.Remove((a, b));
                        continue;
                    }

                    // Only a body against a collider without a body is pushed out. Unlike Unity,
                    // two overlapping bodies are not separated.
                    if (other == null && !a.isTrigger && !b.isTrigger)
                    {
                        body.position += normal * depth;
                        body.velocity -= normal * Math.Min(0, Vector2.Dot(body.velocity, normal));
                    }

                    // Only the first step of a touch sends a message; unlike Unity, no Stay or
                    // Exit messages are sent.
                    if (touching.Add((a, b)))
                    {
                        touches.Add((a, b));
                    }
                }
            }

            foreach (var (a, b) in touches)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    // Collision2D here carries only the other object, with no contact points or
                    // relative velocity.
                    Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
        }

        static void Send(Component to, string message, object argument)
        {
            foreach (var behaviour in to.gameObject.components.OfType<MonoBehaviour>())
            {
                behaviour.Send(message, argument);
            }
        }

        // How far circle a reaches into b, and the way out of it.
        static float Depth(Collider2D a, Collider2D b, out Vector2 normal)
        {
            normal = Vector2.zero;
            Vector2 center = a.transform.position;
            Vector2 nearest = b.transform.position;
            float reach = ((CircleCollider2D)a).radius;
            if (b is CircleCollider2D circle)
            {
                reach += circle.radius;
            }
            else
            {
                var points = ((EdgeCollider2D)b).points.Select(p => p + nearest).ToArray();
                if (points.Length < 2)
                {
                    return 0;
                }

                var best = float.MaxValue;
                for (int i = 1; i < points.Length; i++)
                {
                    var side = points[i] - points[i - 1];
                    var along = Math.Clamp(Vector2.Dot(center - points[i - 1], side) / Vector2.Dot(side, side), 0, 1);
                    var point = points[i - 1] + side * along;
                    var away = (center - point).magnitude;
                    if (away < best)
                    {
                        best = away;
                        nearest = point;
                    }
                }
            }

            var distance = (center - nearest).magnitude;
            if (distance > 0)
            {
                normal = (center - nearest) * (1 / distance);
            }

            return reach - distance;
        }
    }
}
