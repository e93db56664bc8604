// Stand-in for UnityEngine.Camera: its settings, Camera.main and the viewport/screen/world maths.
namespace UnityEngine
{
    /// <summary>
    /// A camera. Nothing is rendered headless, but the projection maths between world, viewport and screen
    /// follow the camera's transform and its perspective or orthographic settings.
    /// </summary>
    public class Camera : Behaviour
    {
        bool m_Orthographic;
        float m_OrthographicSize = 5f;
        float m_FieldOfView = 60f;
        float m_NearClipPlane = 0.3f;
        float m_FarClipPlane = 1000f;
        float m_Depth;
        int m_CullingMask = -1;
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera" in the live scene (else on an active
        /// object named "MainCamera" or "Main Camera"); null when there is none.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera byName = null;
                foreach (GameObject go in Engine.LiveSceneObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    bool tagged = go.CompareTag("MainCamera");
                    if (!tagged && (byName != null || (go.name != "MainCamera" && go.name != "Main Camera"))) continue;
                    foreach (Component c in go.m_Components)
                    {
                        Camera cam = c as Camera;
                        if (cam == null || cam.m_Destroyed || !cam.enabled) continue;
                        if (tagged) return cam;
                        byName = cam;
                        break;
                    }
                }
                return byName;
            }
        }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }

        /// <summary>Half the viewport height in world units, for an orthographic camera.</summary>
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        /// <summary>Vertical field of view in degrees, for a perspective camera.</summary>
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }

        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }

        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }

        /// <summary>Drawing order among cameras.</summary>
        public float depth { get { return m_Depth; } set { m_Depth = value; } }

        /// <summary>Bit mask of the layers the camera draws.</summary>
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }

        /// <summary>The part of the screen the camera draws to, in viewport units.</summary>
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

        public int pixelWidth { get { return System.Math.Max(1, (int)(Screen.width * m_Rect.width)); } }

        public int pixelHeight { get { return System.Math.Max(1, (int)(Screen.height * m_Rect.height)); } }

        /// <summary>Width divided by height.</summary>
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        /// <summary>Half extents of the view at distance z in front of the camera.</summary>
        void HalfExtents(float z, out float halfW, out float halfH)
        {
            halfH = m_Orthographic ? m_OrthographicSize : (float)System.Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f) * z;
            halfW = halfH * aspect;
        }

        /// <summary>Viewport point (0..1 across the view, z = distance in front of the camera) of a world position.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float halfW, halfH;
            HalfExtents(local.z, out halfW, out halfH);
            if (halfW == 0f || halfH == 0f)
                return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * halfW) + 0.5f, local.y / (2f * halfH) + 0.5f, local.z);
        }

        /// <summary>World position of a viewport point whose z is the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float halfW, halfH;
            HalfExtents(position.z, out halfW, out halfH);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
            return t.position + t.rotation * local;
        }

        Vector3 ScreenToViewport(Vector3 p)
        {
            return new Vector3((p.x / Screen.width - m_Rect.x) / m_Rect.width, (p.y / Screen.height - m_Rect.y) / m_Rect.height, p.z);
        }

        /// <summary>The ray from the camera through a viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Transform t = transform;
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            if (m_Orthographic)
                return new Ray(near, t.forward);
            return new Ray(near, near - t.position);
        }

        /// <summary>The ray from the camera through a screen point (pixels).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewport(position));
        }
    }
}
