// Stand-in for the Unity engine: colliders as axis-aligned boxes, a rigidbody with gravity that
// rests on colliders, raycasts, trigger and collision messages, renderers and the navmesh agent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        /// <summary>
        /// A unit mesh scaled by the transform.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Bounds bounds
        {
            // An axis-aligned box from size and localScale only. Rotation and parent scale are
            // ignored, while Unity's bounds enclose the rotated shape.
            get
            {
                Vector3 s = size;
                s.Scale(transform.localScale);
                return new Bounds(transform.position + center, s);
            }
        }
    }

    public class BoxCollider : Collider
    {
    }

    /// <summary>
    /// Treated as the same box as any Collider here, with no capsule shape.
    /// </summary>
    public class CapsuleCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collision
    {
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            return Engine.Components<Collider>().Where(c => c.enabled).ToList();
        }

        static bool Overlap(Bounds a, Bounds b, float margin)
        {
            return a.min.x < b.max.x + margin && b.min.x < a.max.x + margin
                && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin
                && a.min.z < b.max.z + margin && b.min.z < a.max.z + margin;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 dir = direction.normalized;
            foreach (Collider c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds b = c.bounds;
                if (Overlap(b, new Bounds(origin, Vector3.zero), 0))
                {
                    continue;
                }
                // Slab test: the ray's entry distance is the largest of the three near planes.
                float near = 0;
                float far = maxDistance;
                float[] o = { origin.x, origin.y, origin.z };
                float[] d = { dir.x, dir.y, dir.z };
                float[] lo = { b.min.x, b.min.y, b.min.z };
                float[] hi = { b.max.x, b.max.y, b.max.z };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-6f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i])
                        {
                            near = float.MaxValue;
                        }
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i];
                    float t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { collider = c, distance = near };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// One physics step: rigidbodies fall and rest on the colliders under them, agents walk,
        /// then triggers and collisions that begin send their Enter messages.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.Components<Rigidbody>())
            {
                Collider own = rb.GetComponent<Collider>();
                Bounds before = own.bounds;
                rb.velocity += gravity * dt;
                rb.transform.position += rb.velocity * dt;
                Bounds after = own.bounds;
                float top = float.MinValue;
                foreach (Collider c in Colliders().Where(c => c != own && !c.isTrigger))
                {
                    Bounds b = c.bounds;
                    bool under = b.max.y <= before.min.y + 1e-4f && b.max.y >= after.min.y;
                    if (under && Overlap(new Bounds(b.center, new Vector3(b.size.x, 1e6f, b.size.z)), after, 0))
                    {
                        top = Math.Max(top, b.max.y);
                    }
                }
                if (top > float.MinValue)
                {
                    rb.transform.position += new Vector3(0, top - after.min.y, 0);
                    rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                }
            }
            foreach (UnityEngine.AI.NavMeshAgent agent in Engine.Components<UnityEngine.AI.NavMeshAgent>().Where(a => a.enabled))
            {
                agent.Move(dt);
            }
            // Only Enter messages come from this stub; Unity also sends Stay and Exit messages for
            // ongoing and ended contacts.
            List<Collider> colliders = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // A trigger pair sends OnTriggerEnter here even when neither object has a
                    // Rigidbody, whereas Unity needs a Rigidbody on at least one side.
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool body = a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null;
                    if ((trigger || body) && a.gameObject != b.gameObject && Overlap(a.bounds, b.bounds, trigger ? 0 : 0.01f))
                    {
                        now.Add((a, b));
                        if (!contacts.Contains((a, b)))
                        {
                            Enter(a, b, trigger);
                            Enter(b, a, trigger);
                        }
                    }
                }
            }
            contacts = now;
        }

        static void Enter(Collider self, Collider other, bool trigger)
        {
            if (trigger)
            {
                Engine.SendToObject(self.gameObject, "OnTriggerEnter", other);
            }
            else
            {
                Engine.SendToObject(self.gameObject, "OnCollisionEnter", new Collision { collider = other });
            }
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public Vector3 velocity;
        [NonSerialized]
        Vector3? destination;

        /// <summary>
        /// Always returns true here and plans no path, while Unity's SetDestination can return
        /// false.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        /// <summary>
        /// Walks straight toward the destination on the ground plane, stopping at stoppingDistance.
        /// </summary>
        internal void Move(float dt)
        {
            velocity = Vector3.zero;
            if (destination == null)
            {
                return;
            }
            Vector3 gap = destination.Value - transform.position;
            gap.y = 0;
            float step = Math.Min(speed * dt, gap.magnitude - stoppingDistance);
            if (step > 0)
            {
                velocity = gap.normalized * speed;
                transform.position += gap.normalized * step;
                if (updateRotation)
                {
                    transform.forward = gap;
                }
            }
        }
    }
}
