// Stand-in for the Unity engine's physics (no engine here): Rigidbody moved by its velocity each fixed step,
// gravity, landing on top of colliders (OnCollisionStay), colliders' axis-aligned bounds and Raycast against them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    // bodies never turn here, so rotation constraints and freezeRotation always hold
    public sealed class Rigidbody : Component
    {
        internal Vector3 force;

        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            // Setting moves the transform at once here, whereas in Unity a change to
            // Rigidbody.position reaches the transform only after the next physics step.
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force)
        {
            this.force += force;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal abstract Vector3 LocalCenter { get; }
        internal abstract Vector3 LocalSize { get; }

        // world axis-aligned box around the collider's eight turned corners
        public Bounds bounds
        {
            // This box is worked out even for a disabled collider or an inactive object, whereas
            // Unity gives an empty box in those cases.
            get
            {
                Vector3 half = LocalSize / 2f;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = LocalCenter + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                    var p = transform.TransformPoint(corner);
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) / 2f, max - min);
            }
        }

        internal bool Live
        {
            get { return !destroyed && enabled && gameObject.activeInHierarchy; }
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Vector3 LocalCenter => center;

        internal override Vector3 LocalSize
        {
            get
            {
                float d = radius * 2f, length = Math.Max(height, d);
                return new Vector3(direction == 0 ? length : d, direction == 1 ? length : d, direction == 2 ? length : d);
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(origin, direction, out _, maxDistance);
        }

        // the nearest active, enabled collider whose bounds the ray enters (not those it starts inside)
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool hit = false;
            foreach (var c in Colliders())
            {
                Bounds b = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = Axis(origin, axis), v = Axis(d, axis), lo = Axis(b.min, axis), hi = Axis(b.max, axis);
                    if (Math.Abs(v) < 1e-9f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // Only the axis-aligned boxes are tested, not the real shapes, so a capsule is hit
                // anywhere in its box, corners included, unlike Unity.
                if (!miss && near >= 0f && near <= far && near <= best)
                {
                    best = near;
                    hit = true;
                    hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = c };
                }
            }
            return hit;
        }

        static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (var c in Host.comps)
            {
                if (c is Collider col && col.Live)
                {
                    list.Add(col);
                }
            }
            return list;
        }

        // one fixed step: bodies move by their velocity; one coming down onto a solid collider stops on its top
        internal static void Step(float dt)
        {
            var colliders = Colliders();
            var contacts = new List<(Rigidbody body, Collider own, Collider other)>();
            foreach (var c in Host.comps.ToArray())
            {
                if (!(c is Rigidbody rb) || rb.destroyed || rb.isKinematic || !rb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Vector3 v = rb.velocity + rb.force / rb.mass * dt;
                rb.force = Vector3.zero;
                if (rb.useGravity)
                {
                    v += gravity * dt;
                }
                var k = rb.constraints;
                v = new Vector3((k & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : v.x,
                    (k & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : v.y,
                    (k & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : v.z);
                var own = rb.GetComponent<Collider>();
                bool solid = own != null && own.Live && !own.isTrigger;
                Bounds before = solid ? own.bounds : default(Bounds);
                rb.transform.position += v * dt;
                // Only downward landings are handled, so sideways or upward motion passes through
                // colliders here, where Unity's solver would block it.
                if (solid && v.y <= 0f)
                {
                    Bounds after = own.bounds;
                    Collider ground = null;
                    float top = float.NegativeInfinity;
                    foreach (var other in colliders)
                    {
                        if (other.isTrigger || other.transform.IsChildOf(rb.transform))
                        {
                            continue;
                        }
                        Bounds b = other.bounds;
                        bool over = after.min.x < b.max.x && after.max.x > b.min.x && after.min.z < b.max.z && after.max.z > b.min.z;
                        if (over && before.min.y >= b.max.y - 0.01f && after.min.y <= b.max.y && b.max.y > top)
                        {
                            ground = other;
                            top = b.max.y;
                        }
                    }
                    if (ground != null)
                    {
                        rb.transform.position += new Vector3(0f, top - after.min.y, 0f);
                        v = new Vector3(v.x, 0f, v.z);
                        contacts.Add((rb, own, ground));
                    }
                }
                rb.velocity = v;
            }
            // Only OnCollisionStay is sent, and only for landings, whereas Unity also sends
            // OnCollisionEnter and OnCollisionExit and reports contacts on every side.
            foreach (var (body, own, other) in contacts)
            {
                Host.SendAll(body.gameObject, "OnCollisionStay", new Collision { collider = other, rigidbody = other.GetComponent<Rigidbody>() });
                Host.SendAll(other.gameObject, "OnCollisionStay", new Collision { collider = own, rigidbody = body });
            }
        }
    }
}
