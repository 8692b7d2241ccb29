// Stand-in for Unity's UnityEngine.Physics: rays and spheres against the world bounds of the enabled colliders in the scene, nearest first.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which tests each collider's real shape, every query here runs against the
    /// collider's axis-aligned world bounds. A ray is clipped by that box, and a sphere or capsule
    /// cast widens the box by the radius (and the capsule's half length) and casts a single ray
    /// from the centre. CheckCapsule tests only nine evenly spaced points along the segment. A
    /// hit's normal is the box face on the axis where the hit point lies farthest out relative to
    /// the box's extent, or the reversed ray direction for a hit at distance zero.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        internal static List<Collider> Colliders(int layerMask)
        {
            List<Collider> all = new List<Collider>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                    if (c is Collider && ((Collider)c).enabled && !c.destroyed) all.Add((Collider)c);
            }
            return all;
        }

        internal static RaycastHit MakeHit(Collider c, Ray ray, float distance)
        {
            RaycastHit hit = new RaycastHit();
            hit.collider = c;
            hit.distance = distance;
            hit.point = ray.GetPoint(distance);
            Bounds b = c.bounds;
            Vector3 local = hit.point - b.center, e = b.extents;
            Vector3 n = Vector3.zero;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float f = e[i] > 0f ? Mathf.Abs(local[i]) / e[i] : 1f;
                if (f > best)
                {
                    best = f;
                    n = Vector3.zero;
                    n[i] = local[i] >= 0f ? 1f : -1f;
                }
            }
            hit.normal = distance == 0f ? -ray.direction : n;
            return hit;
        }

        static RaycastHit[] Cast(Ray ray, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                if (radius > 0f) b.Expand(radius * 2f);
                // As in Unity, a ray does not meet a collider it starts inside.
                else if (b.Contains(ray.origin)) continue;
                float d;
                if (b.IntersectRay(ray, out d) && d <= maxDistance) hits.Add(MakeHit(c, ray, d));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = Cast(ray, 0f, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return Cast(ray, 0f, maxDistance, layerMask); }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Linecast(start, end, out hitInfo, DefaultRaycastLayers); }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask); }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = Cast(ray, radius, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 half = (point2 - point1) * 0.5f;
            Ray ray = new Ray(point1 + half, direction);
            Vector3 ext = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z)) + new Vector3(radius, radius, radius);
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                b.extents += ext;
                float d;
                if (b.IntersectRay(ray, out d) && d <= maxDistance) hits.Add(MakeHit(c, ray, d));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<KeyValuePair<float, Collider>> found = new List<KeyValuePair<float, Collider>>();
            foreach (Collider c in Colliders(layerMask))
            {
                float d = c.bounds.SqrDistance(position);
                if (d <= radius * radius) found.Add(new KeyValuePair<float, Collider>(d, c));
            }
            found.Sort((a, b) => a.Key.CompareTo(b.Key));
            return found.ConvertAll(p => p.Value).ToArray();
        }

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
        {
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                for (int i = 0; i <= 8; i++)
                {
                    Vector3 p = Vector3.Lerp(start, end, i / 8f);
                    if (b.SqrDistance(p) <= radius * radius) return true;
                }
            }
            return false;
        }
    }
}
