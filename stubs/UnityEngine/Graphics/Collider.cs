// Stand-in for UnityEngine.Collider: the base of the shapes Physics.Raycast tests.
namespace UnityEngine
{
    /// <summary>Base of the collision shapes. Shapes are tested in the collider's local space.</summary>
    public class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        /// <summary>
        /// Where a world ray (unit direction) first meets the shape: distance along the ray and world normal.
        /// The ray is taken into local space, tested against the local shape, and the hit taken back.
        /// </summary>
        internal bool IntersectRay(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.up;
            Transform t = transform;
            if (t == null) return false;
            Vector3 lo = t.InverseTransformPoint(origin);
            Vector3 ld = t.InverseTransformVector(dir);
            float lt;
            Vector3 ln;
            if (!IntersectLocal(lo, ld, out lt, out ln)) return false;
            Vector3 worldHit = t.TransformPoint(lo + ld * lt);
            distance = Vector3.Dot(worldHit - origin, dir);
            normal = t.TransformDirection(ln).normalized;
            return distance >= 0f;
        }

        /// <summary>Ray parameter t (point = o + d*t, t ≥ 0) of the first hit with the local shape.</summary>
        internal virtual bool IntersectLocal(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.up;
            return false;
        }

        /// <summary>First t ≥ 0 where o + d*t meets the sphere (c, r).</summary>
        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            t = 0f;
            Vector3 m = o - c;
            float a = Vector3.Dot(d, d);
            float b = Vector3.Dot(m, d);
            float cc = Vector3.Dot(m, m) - r * r;
            if (a <= 0f) return false;
            float disc = b * b - a * cc;
            if (disc < 0f) return false;
            float sq = (float)System.Math.Sqrt(disc);
            float t0 = (-b - sq) / a;
            float t1 = (-b + sq) / a;
            if (t1 < 0f) return false;
            t = t0 >= 0f ? t0 : 0f;
            return true;
        }
    }
}
