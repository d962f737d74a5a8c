// Stand-in for the engine's physics, plain: bodies move by their velocities each step, colliders
// are boxes around their objects, and two that begin to overlap get OnTriggerEnter (if either is a
// trigger) or OnCollisionEnter. No gravity, no forces on kinematic bodies, no resolution.
using System;
using System.Collections.Generic;
using SceneEngine = StandIn.Engine;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        /// <summary>
        /// Kept but never read: bodies here gain no downward speed, unlike Unity, where a
        /// non-kinematic body with useGravity falls.
        /// </summary>
        public bool useGravity = true;
        public float mass = 1f;
        public Vector3 linearVelocity;
        /// <summary>Radians per second about each world axis.</summary>
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;

        public Vector3 velocity
        {
            get { return linearVelocity; }
            set { linearVelocity = value; }
        }

        /// <summary>
        /// Sets the rotation at once; Unity applies MoveRotation during the next physics step.
        /// </summary>
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;

        public void AddRelativeForce(Vector3 force)
        {
            if (!isKinematic)
            {
                linearVelocity += transform.rotation * force / mass * Time.fixedDeltaTime;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The body this collider moves with: its own or a parent's.</summary>
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Vector3 Extents => Vector3.zero;
        internal virtual Vector3 Center => transform.position;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;

        internal override Vector3 Extents
        {
            get
            {
                // The box follows the world axes whatever the transform's rotation, so a rotated
                // box is tested as if unrotated, unlike Unity's oriented box.
                Vector3 s = Vector3.Scale(size, transform.lossyScale) / 2f;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }

        internal override Vector3 Center => transform.TransformPoint(center);
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        /// <summary>The object whose collider was hit.</summary>
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => gameObject.transform;
        public ContactPoint[] contacts { get; internal set; }
    }

    internal static class PhysicsWorld
    {
        private static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Clear() => touching.Clear();

        internal static void Simulate(List<GameObject> active)
        {
            float dt = SceneEngine.FixedStep;
            List<(Collider c, Vector3 min, Vector3 max, Rigidbody body)> boxes = new List<(Collider, Vector3, Vector3, Rigidbody)>();
            foreach (GameObject go in active)
            {
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody rb && !rb.isKinematic)
                    {
                        Transform t = rb.transform;
                        t.position += rb.linearVelocity * dt;
                        float speed = rb.angularVelocity.magnitude;
                        if (speed > 0f)
                        {
                            t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, rb.angularVelocity) * t.rotation;
                        }
                    }
                }
            }
            foreach (GameObject go in active)
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.enabled)
                    {
                        Vector3 center = col.Center;
                        Vector3 extents = col.Extents;
                        boxes.Add((col, center - extents, center + extents, col.attachedRigidbody));
                    }
                }
            }
            boxes.Sort((a, b) => a.min.x.CompareTo(b.min.x));
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            List<(Collider, Collider)> begun = new List<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                var a = boxes[i];
                for (int j = i + 1; j < boxes.Count && boxes[j].min.x <= a.max.x; j++)
                {
                    var b = boxes[j];
                    // Colliders of one body, or of one object, do not meet each other.
                    if (a.c.gameObject == b.c.gameObject || (a.body != null && ReferenceEquals(a.body, b.body)))
                    {
                        continue;
                    }
                    if (a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z)
                    {
                        (int, int) key = a.c.id < b.c.id ? (a.c.id, b.c.id) : (b.c.id, a.c.id);
                        now.Add(key);
                        if (!touching.Contains(key))
                        {
                            begun.Add((a.c, b.c));
                        }
                    }
                }
            }
            // Only beginnings are reported: no Stay or Exit messages are sent, unlike Unity.
            touching = now;
            // Overlapping bodies are never pushed apart and pass through each other, unlike Unity,
            // which separates non-trigger colliders.
            foreach ((Collider a, Collider b) in begun)
            {
                if (a.destroyed || b.destroyed || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (a.isTrigger || b.isTrigger)
                {
                    Deliver(a, "OnTriggerEnter", b);
                    Deliver(b, "OnTriggerEnter", a);
                }
                else
                {
                    Vector3 point = Overlap(a, b);
                    Deliver(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject, collider = b, contacts = new[] { new ContactPoint { point = point } } });
                    Deliver(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject, collider = a, contacts = new[] { new ContactPoint { point = point } } });
                }
            }
        }

        // The centre of the region where the two boxes overlap.
        private static Vector3 Overlap(Collider a, Collider b)
        {
            Vector3 aMin = a.Center - a.Extents, aMax = a.Center + a.Extents;
            Vector3 bMin = b.Center - b.Extents, bMax = b.Center + b.Extents;
            return new Vector3(
                (Math.Max(aMin.x, bMin.x) + Math.Min(aMax.x, bMax.x)) / 2f,
                (Math.Max(aMin.y, bMin.y) + Math.Min(aMax.y, bMax.y)) / 2f,
                (Math.Max(aMin.z, bMin.z) + Math.Min(aMax.z, bMax.z)) / 2f);
        }

        // The message goes to the collider's object and, if another, to its body's object.
        private static void Deliver(Collider to, string message, object argument)
        {
            SceneEngine.SendToObject(to.gameObject, message, argument);
            Rigidbody body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject)
            {
                SceneEngine.SendToObject(body.gameObject, message, argument);
            }
        }
    }
}
