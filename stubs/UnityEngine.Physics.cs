// Stand-in for the Unity engine's physics: gravity, rigid bodies and box colliders as axis-aligned
// boxes. Each frame a body that is neither kinematic nor asleep falls, moves and turns, then is pushed
// out of each solid box it overlaps and stops there; touching pairs get the collision and trigger
// messages, disabled behaviours too.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        private Vector3 currentVelocity;
        /// <summary>
        /// Only Sleep sets this, and setting velocity or adding torque clears it; Unity also puts a
        /// slow body to sleep on its own.
        /// </summary>
        internal bool sleeping;

        public float mass = 1f;
        public bool isKinematic;
        public Vector3 angularVelocity;

        public Vector3 velocity
        {
            get => currentVelocity;
            set
            {
                currentVelocity = value;
                sleeping = false;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float scale = mode == ForceMode.Force ? Time.deltaTime / mass
                : mode == ForceMode.Impulse ? 1f / mass : 1f;
            velocity += force * scale;
        }

        /// <summary>Turns as a body of unit inertia.</summary>
        public void AddTorque(Vector3 torque)
        {
            angularVelocity += torque * Time.deltaTime;
            sleeping = false;
        }

        public void Sleep()
        {
            currentVelocity = Vector3.zero;
            angularVelocity = Vector3.zero;
            sleeping = true;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 Min => transform.position;

        internal virtual Vector3 Max => transform.position;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// Rotation and scale are ignored, so the box stays aligned with the world axes however the
        /// object turns, unlike Unity's box collider.
        /// </summary>
        internal override Vector3 Min => transform.position + center - size / 2;

        internal override Vector3 Max => transform.position + center + size / 2;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics
    {
        private const float touchMargin = 0.01f;
        private static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static void Step()
        {
            List<Collider> colliders = Host.Active().SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToList();
            Rigidbody[] bodies = Host.Active().SelectMany(go => go.GetComponents<Rigidbody>()).ToArray();
            foreach (Rigidbody body in bodies)
            {
                if (!body.isKinematic && !body.sleeping)
                {
                    Move(body, colliders);
                }
            }

            var touching = new Dictionary<(Collider, Collider), bool>();
            // Kinematic bodies are checked too, so a kinematic body touching a collider that has
            // no body gets collision messages; Unity sends only trigger messages for that pair.
            foreach (Rigidbody body in bodies)
            {
                foreach (Collider own in colliders.Where(c => c.gameObject == body.gameObject))
                {
                    foreach (Collider other in colliders)
                    {
                        if (other.gameObject != body.gameObject && Overlap(own, other, touchMargin))
                        {
                            touching[own.id < other.id ? (own, other) : (other, own)] = own.isTrigger || other.isTrigger;
                        }
                    }
                }
            }

            foreach (KeyValuePair<(Collider, Collider), bool> pair in touching)
            {
                if (pair.Value)
                {
                    if (!contacts.ContainsKey(pair.Key))
                    {
                        Tell(pair.Key, "OnTriggerEnter", true);
                    }

                    Tell(pair.Key, "OnTriggerStay", true);
                }
                else if (!contacts.ContainsKey(pair.Key))
                {
                    // Only Enter is sent while solid boxes keep touching; Unity also sends
                    // OnCollisionStay on each physics step.
                    Tell(pair.Key, "OnCollisionEnter", false);
                }
            }

            foreach (KeyValuePair<(Collider, Collider), bool> pair in contacts)
            {
                if (!touching.ContainsKey(pair.Key))
                {
                    Tell(pair.Key, pair.Value ? "OnTriggerExit" : "OnCollisionExit", pair.Value);
                }
            }

            contacts = touching;
        }

        private static void Tell((Collider, Collider) pair, string message, bool trigger)
        {
            Send(pair.Item1, pair.Item2, message, trigger);
            Send(pair.Item2, pair.Item1, message, trigger);
        }

        private static void Send(Collider receiver, Collider other, string message, bool trigger)
        {
            if (receiver && other)
            {
                receiver.gameObject.SendMessage(message, trigger ? other : new Collision { gameObject = other.gameObject });
            }
        }

        private static void Move(Rigidbody body, List<Collider> colliders)
        {
            // Bodies step once a frame with the frame's delta time, while Unity moves them on its
            // fixed time step.
            float dt = Time.deltaTime;
            Transform transform = body.transform;
            Vector3 before = transform.position;
            body.velocity += gravity * dt;
            transform.position += body.velocity * dt;
            if (body.angularVelocity.magnitude > 0)
            {
                transform.rotation = Quaternion.Euler(body.angularVelocity * (Mathf.Rad2Deg * dt)) * transform.rotation;
            }

            Collider own = colliders.FirstOrDefault(c => c.gameObject == body.gameObject && !c.isTrigger);
            if (own == null)
            {
                return;
            }

            foreach (Collider other in colliders)
            {
                if (other.gameObject == body.gameObject || other.isTrigger || !Overlap(own, other, 0))
                {
                    continue;
                }

                // Pushed back along the axis it came in by, else the one of least overlap.
                Vector3 min = own.Min, max = own.Max, otherMin = other.Min, otherMax = other.Max;
                Vector3 offset = before - transform.position;
                int axis = -1;
                float best = float.MaxValue;
                for (int pass = 0; pass < 2 && axis < 0; pass++)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        bool cameFrom = max[i] + offset[i] <= otherMin[i] + 1e-4f || min[i] + offset[i] >= otherMax[i] - 1e-4f;
                        float depth = System.Math.Min(max[i], otherMax[i]) - System.Math.Max(min[i], otherMin[i]);
                        if ((pass == 1 || cameFrom) && depth < best)
                        {
                            best = depth;
                            axis = i;
                        }
                    }
                }

                Vector3 push = Vector3.zero;
                push[axis] = min[axis] + max[axis] + 2 * offset[axis] < otherMin[axis] + otherMax[axis] ? -best : best;
                transform.position += push;
                body.velocity = Vector3.zero;
                body.angularVelocity = Vector3.zero;
            }
        }

        private static bool Overlap(Collider a, Collider b, float margin)
        {
            Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
            for (int i = 0; i < 3; i++)
            {
                if (aMin[i] >= bMax[i] + margin || bMin[i] >= aMax[i] + margin)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
