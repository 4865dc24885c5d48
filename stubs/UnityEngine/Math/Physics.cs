// Stand-in for UnityEngine's Physics (Unity is not available here): queries against the enabled colliders of active objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        // Every layer but "Ignore Raycast" (2), as in Unity.
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        private static IEnumerable<Collider> Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        // All hits along the ray, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                if (c.Cast(ray, maxDistance, out float distance))
                    hits.Add(new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Colliders(layerMask).Where(c => c.OverlapsSphere(position, radius)).ToArray();
    }
}
