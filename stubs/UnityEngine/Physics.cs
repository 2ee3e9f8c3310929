// Stand-in for the Unity engine's physics (not the engine): each collider is an axis-aligned box;
// triggers send OnTriggerEnter when an overlap begins, the character controller stands on solid
// tops, and rays and spheres are tested against the boxes. No rigid-body dynamics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;
        public Bounds(Vector3 center, Vector3 extents) { min = center - extents; max = center + extents; }
        public Vector3 center { get { return (min + max) / 2; } }
        public bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }
        internal bool OverlapsXZ(Bounds o) { return min.x < o.max.x && max.x > o.min.x && min.z < o.max.z && max.z > o.min.z; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        /// <summary>Half the size of the collider's own box, before scale and rotation.</summary>
        protected virtual Vector3 Extents { get { return Vector3.one * 0.5f; } }
        protected virtual bool Upright { get { return false; } }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, e = Vector3.Scale(Extents, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                if (Upright) return new Bounds(transform.position + Vector3.Scale(center, s), e);
                Quaternion q = transform.rotation;
                Vector3 ax = q * new Vector3(e.x, 0, 0), ay = q * new Vector3(0, e.y, 0), az = q * new Vector3(0, 0, e.z);
                var ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), ext);
            }
        }
        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 Extents { get { return size / 2; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        protected override Vector3 Extents { get { return Vector3.one * radius; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        /// <summary>The capsule's axis: 0 x, 1 y, 2 z.</summary>
        public int direction = 1;
        protected override Vector3 Extents
        {
            get
            {
                float h = Math.Max(height / 2, radius);
                return new Vector3(direction == 0 ? h : radius, direction == 1 ? h : radius, direction == 2 ? h : radius);
            }
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 point, moveDirection;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2;
        public bool isGrounded { get; private set; }
        protected override Vector3 Extents { get { return new Vector3(radius, height / 2, radius); } }
        protected override bool Upright { get { return true; } }

        /// <summary>Moves by motion, comes to rest on a solid top it comes down onto, and reports each solid collider it touches.</summary>
        public void Move(Vector3 motion)
        {
            // Only tops stop the motion: a side or underside overlap is reported but never pushed
            // out of, where Unity's controller blocks and slides along such surfaces; nothing is
            // returned, unlike Unity's collision flags.
            Bounds before = bounds;
            transform.position += motion;
            isGrounded = false;
            var hits = new List<Collider>();
            foreach (Collider c in Physics.Colliders().Where(c => !c.isTrigger && c != this))
            {
                Bounds b = bounds, o = c.bounds;
                if (motion.y <= 0 && b.OverlapsXZ(o) && before.min.y >= o.max.y - 0.05f && b.min.y <= o.max.y + 0.01f)
                {
                    transform.position += new Vector3(0, o.max.y - b.min.y, 0);
                    isGrounded = true;
                    hits.Add(c);
                }
                else if (b.Intersects(o)) hits.Add(c);
            }
            foreach (Collider c in hits)
                if (c && this)
                    Engine.SendUpwards(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = c, point = c.bounds.center, moveDirection = motion.normalized });
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        internal static readonly HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        internal static List<Collider> Colliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
        }

        /// <summary>The physics step: OnTriggerEnter to both sides of each overlap with a trigger that has just begun.</summary>
        internal static void Step()
        {
            // No Rigidbody is needed on either side here, whereas Unity sends trigger events only
            // when one side has a Rigidbody or character controller; OnTriggerStay and
            // OnTriggerExit are never sent.
            List<Collider> all = Colliders();
            Bounds[] boxes = all.Select(c => c.bounds).ToArray();
            var now = new HashSet<(int, int)>();
            var enters = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !boxes[i].Intersects(boxes[j])) continue;
                    var key = (Math.Min(a.id, b.id), Math.Max(a.id, b.id));
                    now.Add(key);
                    if (!contacts.Contains(key)) enters.Add((a, b));
                }
            contacts.Clear();
            contacts.UnionWith(now);
            foreach ((Collider a, Collider b) in enters)
            {
                if (!a.Live || !b.Live) continue;
                Engine.SendUpwards(a.gameObject, "OnTriggerEnter", b);
                Engine.SendUpwards(b.gameObject, "OnTriggerEnter", a);
            }
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            // Every layer is tested, including Ignore Raycast, which Unity's default mask skips;
            // spheres and capsules are hit as their boxes, so a ray passing a sphere's corner
            // region still hits.
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z, v = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                    float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z, hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                    if (Math.Abs(v) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (!miss && enter >= 0 && enter <= exit && enter <= maxDistance)
                    hits.Add(new RaycastHit { point = origin + d * enter, distance = enter, collider = c });
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c =>
            {
                Bounds b = c.bounds;
                // The nearest point is taken on the box, so the corner region of a sphere or
                // capsule collider counts as inside, where Unity would miss it.
                var p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
                return Vector3.Distance(p, position) <= radius;
            }).ToArray();
        }
    }
}
