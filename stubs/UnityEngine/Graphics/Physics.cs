// Stand-in for UnityEngine.Physics: ray casts against the colliders of the live scene.
namespace UnityEngine
{
    /// <summary>Scene queries against box and capsule colliders (no simulation headless).</summary>
    public class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(ray.origin, ray.direction, out hit, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>
        /// The nearest enabled, non-trigger collider on an active object of the layers in layerMask that the
        /// ray meets within maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            bool found = false;
            float best = maxDistance;
            foreach (GameObject go in Engine.LiveSceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.m_Components)
                {
                    Collider col = c as Collider;
                    // This stub always skips trigger colliders, unlike Unity, where a ray cast
                    // hits triggers by default because Physics.queriesHitTriggers starts out true.
                    if (col == null || !col.enabled || col.isTrigger) continue;
                    float d;
                    Vector3 n;
                    if (col.IntersectRay(origin, dir, out d, out n) && d <= best)
                    {
                        best = d;
                        found = true;
                        hitInfo.m_Distance = d;
                        hitInfo.m_Point = origin + dir * d;
                        hitInfo.m_Normal = n;
                        hitInfo.m_Collider = col;
                    }
                }
            }
            return found;
        }
    }
}
