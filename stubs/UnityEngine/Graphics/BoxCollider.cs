// Stand-in for UnityEngine.BoxCollider: a box shape for ray casts.
namespace UnityEngine
{
    /// <summary>A box of size around center, in the object's local space.</summary>
    public class BoxCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }

        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override bool IntersectLocal(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.up;
            Vector3 min = m_Center - m_Size * 0.5f;
            Vector3 max = m_Center + m_Size * 0.5f;
            float tmin = 0f, tmax = float.PositiveInfinity;
            int axisHit = -1;
            float sign = -1f;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float inv = 1f / d[i];
                float t1 = (min[i] - o[i]) * inv;
                float t2 = (max[i] - o[i]) * inv;
                float s = -1f;
                if (t1 > t2)
                {
                    float tmp = t1; t1 = t2; t2 = tmp;
                    s = 1f;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    axisHit = i;
                    sign = s;
                }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            // A ray that starts inside the box hits at distance 0. Unity's Raycast never reports a
            // collider that contains the ray's origin.
            t = tmin;
            if (axisHit >= 0)
            {
                Vector3 n = Vector3.zero;
                n[axisHit] = sign;
                normal = n;
            }
            return true;
        }
    }
}
