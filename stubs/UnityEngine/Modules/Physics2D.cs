// Stand-in for Unity's 2D physics (Collider2D, Box/PolygonCollider2D, Physics2D, RaycastHit2D):
// no simulation; real point and ray hit-tests of the collider shapes in world space, using the
// object's transform (position, rotation, scale).
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        static Collider2D() { MouseEvents.Hook(); }

        // True when the point, in the collider's local space (offset included), is inside the shape.
        internal abstract bool ContainsLocal(Vector2 local);

        // Points of the outline in local space, for the bounds.
        internal abstract Vector2[] LocalOutline();

        internal bool InPhysics { get { return this != null && isActiveAndEnabled; } }

        internal Vector2 ToLocal(Vector2 world)
        {
            Vector3 p = transform.InverseTransformPoint(new Vector3(world.x, world.y, transform.position.z));
            return new Vector2(p.x, p.y);
        }

        public Bounds bounds { get { return ComputeBounds(); } }

        internal virtual Bounds ComputeBounds()
        {
            Vector2[] outline = LocalOutline();
            float z = transform.position.z;
            if (outline.Length == 0)
                return new Bounds(new Vector3(transform.position.x, transform.position.y, z), Vector3.zero);
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (Vector2 p in outline)
            {
                Vector3 w = transform.TransformPoint(new Vector3(p.x, p.y, 0f));
                minX = Mathf.Min(minX, w.x); maxX = Mathf.Max(maxX, w.x);
                minY = Mathf.Min(minY, w.y); maxY = Mathf.Max(maxY, w.y);
            }
            return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, z),
                              new Vector3(maxX - minX, maxY - minY, 0f));
        }

        // The point is in world space; a disabled collider or an inactive object is never hit.
        public bool OverlapPoint(Vector2 point)
        {
            if (!InPhysics)
                return false;
            Vector2 local = ToLocal(point);
            if (float.IsNaN(local.x) || float.IsNaN(local.y) || float.IsInfinity(local.x) || float.IsInfinity(local.y))
                return false;
            return ContainsLocal(local);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool ContainsLocal(Vector2 p)
        {
            float dx = p.x - offset.x, dy = p.y - offset.y;
            return Mathf.Abs(dx) <= size.x * 0.5f && Mathf.Abs(dy) <= size.y * 0.5f;
        }

        internal override Vector2[] LocalOutline()
        {
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            return new[]
            {
                new Vector2(offset.x - hx, offset.y - hy), new Vector2(offset.x + hx, offset.y - hy),
                new Vector2(offset.x + hx, offset.y + hy), new Vector2(offset.x - hx, offset.y + hy)
            };
        }
    }

    /// <summary>
    /// Holds a single outline. Unity's polygon collider can hold several paths (pathCount,
    /// SetPath).
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
        // Local-space outline.
        public Vector2[] points =
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f)
        };

        Vector2[] m_Points { get { return points ?? new Vector2[0]; } }

        internal override bool ContainsLocal(Vector2 p)
        {
            float x = p.x - offset.x, y = p.y - offset.y;
            bool inside = false;
            for (int i = 0, j = m_Points.Length - 1; i < m_Points.Length; j = i++)
            {
                Vector2 a = m_Points[i], b = m_Points[j];
                if ((a.y > y) != (b.y > y) && x < (b.x - a.x) * (y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }

        internal override Vector2[] LocalOutline()
        {
            var res = new Vector2[m_Points.Length];
            for (int i = 0; i < res.Length; i++)
                res[i] = m_Points[i] + offset;
            return res;
        }
    }

    /// <summary>
    /// Holds only the collider and the distance. Unity's hit also gives the point, normal and
    /// fraction, and converts to bool to show whether anything was hit.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static List<Collider2D> Candidates(int layerMask)
        {
            var res = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.InPhysics) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                res.Add(c);
            }
            return res;
        }

        // Hits ordered front to back (smallest z first).
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            var res = new List<Collider2D>();
            foreach (Collider2D c in Candidates(layerMask))
                if (c.OverlapPoint(point))
                    res.Add(c);
            res.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
            return res.ToArray();
        }

        // A 3D ray against the 2D colliders: each collider is cut at the plane z of its transform.
        // Hits are ordered by distance along the ray.
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var res = new List<RaycastHit2D>();
            Vector3 dir = ray.direction;
            foreach (Collider2D c in Candidates(layerMask))
            {
                float z = c.transform.position.z;
                float t;
                if (Mathf.Abs(dir.z) < 1e-6f)
                {
                    if (Mathf.Abs(ray.origin.z - z) > 1e-4f) continue;
                    t = 0f;
                }
                else
                    t = (z - ray.origin.z) / dir.z;
                if (t < 0f || t > distance) continue;
                Vector3 p = ray.origin + dir * t;
                if (!c.OverlapPoint(new Vector2(p.x, p.y))) continue;
                res.Add(new RaycastHit2D { collider = c, distance = t });
            }
            res.Sort((a, b) => a.distance.CompareTo(b.distance));
            return res.ToArray();
        }

        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] all = GetRayIntersectionAll(ray, distance, layerMask);
            return all.Length > 0 ? all[0] : default(RaycastHit2D);
        }
    }
}
