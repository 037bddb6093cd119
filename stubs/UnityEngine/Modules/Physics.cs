// Stand-in for Unity's 3D physics (Collider, BoxCollider, MeshCollider, Physics, RaycastHit, Rigidbody,
// CharacterController): no simulation; real ray hit-tests of boxes in world space (a mesh collider
// counts as the box of its mesh bounds).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>
    /// Holds only the collider and the distance. Unity's hit also gives the point, the normal and
    /// other details.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;

        static Collider() { MouseEvents.Hook(); }

        internal bool InPhysics { get { return this != null && enabled && gameObject.activeInHierarchy; } }

        // The collider's box in local space.
        internal abstract void LocalBox(out Vector3 center, out Vector3 size);

        // World-space axis-aligned box around the collider.
        public Bounds bounds
        {
            get
            {
                Vector3 c, s;
                LocalBox(out c, out s);
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3(c.x + ((i & 1) != 0 ? 0.5f : -0.5f) * s.x,
                                             c.y + ((i & 2) != 0 ? 0.5f : -0.5f) * s.y,
                                             c.z + ((i & 4) != 0 ? 0.5f : -0.5f) * s.z);
                    Vector3 w = transform.TransformPoint(corner);
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!InPhysics)
                return false;
            Vector3 c, s;
            LocalBox(out c, out s);
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            // Starting tMin at 0 makes a ray whose origin is inside the box hit at distance 0.
            // Unity's Physics raycasts do not report a collider that contains the ray's origin.
            float tMin = 0f, tMax = maxDistance;
            for (int axis = 0; axis < 3; axis++)
            {
                float lo = c[axis] - s[axis] * 0.5f, hi = c[axis] + s[axis] * 0.5f;
                if (float.IsNaN(o[axis]) || float.IsNaN(d[axis]) || float.IsInfinity(o[axis]))
                    return false;
                if (Mathf.Abs(d[axis]) < 1e-9f)
                {
                    if (o[axis] < lo || o[axis] > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o[axis]) / d[axis], t2 = (hi - o[axis]) / d[axis];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tMin = Mathf.Max(tMin, t1);
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax)
                    return false;
            }
            // the ray's direction is unit length, so the parameter is the world distance
            hitInfo = new RaycastHit { collider = this, distance = tMin };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            Mesh mesh = sharedMesh;
            if (mesh == null)
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                if (mf != null) mesh = mf.sharedMesh;
            }
            Bounds b = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            c = b.center; s = b.size;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        // Every hit of the ray, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var res = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.InPhysics || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance))
                    res.Add(hit);
            }
            res.Sort((a, b) => a.distance.CompareTo(b.distance));
            return res.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }
    }

    // No simulation: forces change the velocity the code reads back.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            const float step = 0.02f; // Unity's default fixed time step
            // The velocity changes at once. Unity stores the force and applies it in the next
            // physics step.
            switch (mode)
            {
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.Acceleration: velocity += force * step; break;
                default: velocity += force / mass * step; break;
            }
        }
    }

    // Moves the transform by the given offset; no collision.
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;

        /// <summary>
        /// A box as wide as the capsule and as tall as height. Unity's controller is a capsule.
        /// </summary>
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(radius * 2f, height, radius * 2f); }

        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
        }
    }
}
