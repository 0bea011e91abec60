// Stand-in for the Unity engine's physics: rigidbodies with gravity, box colliders, contacts and raycasts.
// A plain replacement written from the game's callers, not Unity itself: no real solver, only what the scripts rest on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        /// <summary>One step of force away from the point, raised by upwardsModifier, fading to nothing at radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            var center = explosionPosition - Vector3.up * upwardsModifier;
            var away = transform.position - center;
            float falloff = Math.Max(0, 1 - away.magnitude / explosionRadius);
            // No mass is used, so the change in velocity matches Unity's default force mode only
            // for a body of mass 1.
            velocity += away.normalized * (explosionForce * falloff * Time.deltaTime);
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        /// <summary>
        /// Every collider kind here, mesh and capsule too, is a box of this size around center,
        /// while in Unity only BoxCollider has size, and mesh and capsule colliders take their
        /// shape from a mesh or from radius and height.
        /// </summary>
        public Vector3 size = Vector3.one;

        /// <summary>The world box around the collider's local box.</summary>
        public Bounds bounds
        {
            get
            {
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var max = -min;
                for (int corner = 0; corner < 8; corner++)
                {
                    var local = center + Vector3.Scale(size / 2, new Vector3((corner & 1) == 0 ? -1 : 1, (corner & 2) == 0 ? -1 : 1, (corner & 4) == 0 ? -1 : 1));
                    var world = transform.TransformPoint(local);
                    min = Vector3.Min(min, world);
                    max = Vector3.Max(max, world);
                }
                return new Bounds((min + max) / 2, max - min);
            }
        }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        /// <summary>
        /// A fixed read-only value here, while Unity's Physics.gravity can be set; the value itself
        /// matches Unity's default.
        /// </summary>
        public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        private const float Contact = 0.01f;
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            _touching.Clear();
        }

        internal static List<Collider> Colliders()
        {
            return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToList();
        }

        /// <summary>Moves the bodies, stops falling ones on the first solid static collider under them, then reports new contacts.</summary>
        internal static void Step()
        {
            var colliders = Colliders();
            foreach (var body in Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null).ToList())
            {
                if (body.constraints == RigidbodyConstraints.FreezeAll)
                {
                    continue;
                }
                if (body.useGravity)
                {
                    body.velocity += gravity * Time.deltaTime;
                }
                var move = body.velocity * Time.deltaTime;
                if (move.y < 0 && Land(body, colliders, ref move))
                {
                    body.velocity = Vector3.zero;
                }
                body.transform.position += move;
            }
            var now = new HashSet<(Collider, Collider)>();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var boxes = colliders.Select(c => c.bounds).ToList();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if ((bodies[i] is null && bodies[j] is null) || ReferenceEquals(bodies[i], bodies[j]) || !boxes[i].Intersects(boxes[j], Contact))
                    {
                        continue;
                    }
                    var a = colliders[i];
                    var b = colliders[j];
                    now.Add((a, b));
                    if (!_touching.Contains((a, b)))
                    {
                        Report(a, b);
                        Report(b, a);
                    }
                }
            }
            _touching = now;
        }

        private static bool Land(Rigidbody body, List<Collider> colliders, ref Vector3 move)
        {
            var own = colliders.Where(c => c.attachedRigidbody == body).Select(c => c.bounds).ToList();
            float bottom = own.Count > 0 ? own.Min(b => b.min.y) : body.transform.position.y;
            var footprint = own.Count > 0 ? own[0] : new Bounds(body.transform.position, Vector3.zero);
            float? floor = null;
            foreach (var other in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null))
            {
                var box = other.bounds;
                bool under = box.max.y <= bottom + Contact && footprint.min.x + move.x <= box.max.x && footprint.max.x + move.x >= box.min.x
                    && footprint.min.z + move.z <= box.max.z && footprint.max.z + move.z >= box.min.z;
                if (under && bottom + move.y < box.max.y && (floor == null || box.max.y > floor))
                {
                    floor = box.max.y;
                }
            }
            if (floor != null)
            {
                move.y = floor.Value - bottom;
            }
            return floor != null;
        }

        private static void Report(Collider self, Collider other)
        {
            bool trigger = self.isTrigger || other.isTrigger;
            foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(behaviour, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)other : new Collision { collider = other });
            }
        }

        /// <summary>
        /// Whether a ray from origin meets a solid collider that starts ahead of it, within the contact skin, and within
        /// maxDistance. A collider holding the origin, like a body's own collider above its pivot, is passed over.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            var dir = direction.normalized;
            foreach (var collider in Colliders().Where(c => !c.isTrigger))
            {
                // Each collider is tested through its world bounds, an axis-aligned box, so a
                // rotated box is hit anywhere in the larger box around it, unlike Unity, which
                // tests the collider's real shape.
                var box = collider.bounds;
                float near = float.NegativeInfinity;
                float far = float.PositiveInfinity;
                bool hit = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                    float lo = axis == 0 ? box.min.x : axis == 1 ? box.min.y : box.min.z;
                    float hi = axis == 0 ? box.max.x : axis == 1 ? box.max.y : box.max.z;
                    if (Math.Abs(d) < 1e-8f)
                    {
                        hit = o >= lo && o <= hi;
                        continue;
                    }
                    float t1 = (lo - o) / d;
                    float t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit && near >= -Contact && near <= maxDistance)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
