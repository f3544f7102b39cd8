// Stand-in for the Unity engine (UnityEngine): colliders and physics; nothing is simulated, colliders keep their shape, and a raycast hits the boxes of the enabled colliders on the mask's layers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public bool isTrigger { get; set; }
        [field: SerializeField] public PhysicMaterial sharedMaterial { get; set; }
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
    }

    public class MeshCollider : Collider
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }
    }

    public class PhysicMaterial : Object { }

    public class PhysicsMaterial2D : Object { }

    // What OnCollisionEnter/Stay/Exit receive; with nothing simulated none is ever sent.
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray, out RaycastHit hit, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = default(RaycastHit);
            foreach (RaycastHit h in hits)
                if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
            return hits.Length > 0;
        }

        // Every enabled collider in the scene on the mask's layers whose box the ray meets within maxDistance
        // (a mesh collider counts as its mesh's bounds, or a unit box).
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in GameObject.sLive)
            {
                if (go.m_Destroyed || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (!c.enabled) continue;
                    Bounds box = c is BoxCollider b ? new Bounds(b.center, b.size) : c is MeshCollider m && m.sharedMesh != null ? m.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                    Transform t = c.transform;
                    Vector3 origin = t.InverseTransformPoint(ray.origin);
                    Vector3 dir = t.InverseTransformPoint(ray.origin + ray.direction) - origin;
                    if (!Slab(box, origin, dir, out float enter)) continue;
                    Vector3 point = t.TransformPoint(origin + dir * enter);
                    float distance = Vector3.Distance(ray.origin, point);
                    if (distance <= maxDistance) hits.Add(new RaycastHit { point = point, distance = distance, collider = c, normal = -ray.direction });
                }
            }
            return hits.ToArray();
        }

        // Where a ray (in the box's space) first enters the box, as a multiple of dir; false when it misses it.
        static bool Slab(Bounds box, Vector3 origin, Vector3 dir, out float enter)
        {
            float near = 0f, far = float.PositiveInfinity;
            Vector3 min = box.min, max = box.max;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(dir[i]) < 1e-9f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) { enter = 0f; return false; }
                    continue;
                }
                float a = (min[i] - origin[i]) / dir[i], b = (max[i] - origin[i]) / dir[i];
                near = Mathf.Max(near, Mathf.Min(a, b));
                far = Mathf.Min(far, Mathf.Max(a, b));
            }
            enter = near;
            return near <= far;
        }
    }
}
