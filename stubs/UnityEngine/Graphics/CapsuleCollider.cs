// Stand-in for UnityEngine.CapsuleCollider: a capsule shape for ray casts.
namespace UnityEngine
{
    /// <summary>A capsule around center along an axis (0 = X, 1 = Y, 2 = Z), in the object's local space.</summary>
    public class CapsuleCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        float m_Radius = 0.5f;
        float m_Height = 2f;
        int m_Direction = 1;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        /// <summary>Total height, end caps included.</summary>
        public float height { get { return m_Height; } set { m_Height = value; } }

        public int direction { get { return m_Direction; } set { m_Direction = value; } }

        internal override bool IntersectLocal(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.up;
            Vector3 axis = Vector3.zero;
            axis[m_Direction < 0 || m_Direction > 2 ? 1 : m_Direction] = 1f;
            float half = System.Math.Max(0f, m_Height * 0.5f - m_Radius);
            Vector3 a = m_Center - axis * half;
            Vector3 b = m_Center + axis * half;
            // The nearest hit over the two end spheres and the cylinder between them.
            bool hit = false;
            float best = float.PositiveInfinity;
            float ts;
            if (RaySphere(o, d, a, m_Radius, out ts) && ts < best) { best = ts; hit = true; }
            if (RaySphere(o, d, b, m_Radius, out ts) && ts < best) { best = ts; hit = true; }
            Vector3 od = o - a;
            Vector3 dPerp = d - axis * Vector3.Dot(d, axis);
            Vector3 oPerp = od - axis * Vector3.Dot(od, axis);
            float qa = Vector3.Dot(dPerp, dPerp);
            float qb = Vector3.Dot(oPerp, dPerp);
            float qc = Vector3.Dot(oPerp, oPerp) - m_Radius * m_Radius;
            if (qa > 1e-12f)
            {
                float disc = qb * qb - qa * qc;
                if (disc >= 0f)
                {
                    float sq = (float)System.Math.Sqrt(disc);
                    float t0 = (-qb - sq) / qa;
                    float t1 = (-qb + sq) / qa;
                    // A ray that starts inside the cylinder counts as a hit at t = 0 in this stub,
                    // unlike Unity, whose ray casts do not detect a collider that the ray starts
                    // inside.
                    float tc = t0 >= 0f ? t0 : (t1 >= 0f ? 0f : -1f);
                    if (tc >= 0f)
                    {
                        float h = Vector3.Dot(od + d * tc, axis);
                        if (h >= 0f && h <= 2f * half && tc < best) { best = tc; hit = true; }
                    }
                }
            }
            if (!hit) return false;
            t = best;
            Vector3 p = o + d * t;
            float along = Mathf.Clamp(Vector3.Dot(p - a, axis), 0f, 2f * half);
            normal = (p - (a + axis * along)).normalized;
            return true;
        }
    }
}
