// Stand-in for Unity's Camera: settings kept, perspective/orthographic projection through its transform.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn. The projection follows Unity: the camera looks along its transform's
    /// forward, viewport (0,0) is bottom-left and (1,1) top-right, z is the distance along forward
    /// in world units, and the aspect is the pixel width over height (targetTexture, else Screen).
    /// </summary>
    public class Camera : Behaviour
    {
        private float m_FieldOfView = 60f;
        private bool m_Orthographic;
        private float m_OrthographicSize = 5f;
        private float m_NearClipPlane = 0.3f;
        private int m_CullingMask = -1;
        private RenderTexture m_TargetTexture;

        internal Camera()
        {
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView
        {
            get { return m_FieldOfView; }
            internal set { m_FieldOfView = Mathf.Clamp(value, 0.00001f, 179f); }
        }

        internal bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        /// <summary>Half the vertical size of the view in orthographic mode.</summary>
        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            internal set { m_OrthographicSize = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            internal set { m_NearClipPlane = value; }
        }

        public int cullingMask
        {
            internal get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public RenderTexture targetTexture
        {
            internal get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        internal int pixelWidth
        {
            get { return m_TargetTexture ? m_TargetTexture.width : Screen.width; }
        }

        internal int pixelHeight
        {
            get { return m_TargetTexture ? m_TargetTexture.height : Screen.height; }
        }

        internal float aspect
        {
            get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; }
        }

        /// <summary>Half width and half height of the view at distance z along forward.</summary>
        private void HalfExtentsAt(float z, out float halfWidth, out float halfHeight)
        {
            halfHeight = m_Orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            halfWidth = halfHeight * aspect;
        }

        private Vector3 ToCameraSpace(Vector3 world)
        {
            Transform t = transform;
            return Quaternion.Inverse(t.rotation) * (world - t.position);
        }

        private Vector3 FromCameraSpace(Vector3 local)
        {
            Transform t = transform;
            return t.rotation * local + t.position;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = ToCameraSpace(position);
            HalfExtentsAt(local.z, out float halfWidth, out float halfHeight);
            return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }

        internal Vector3 ViewportToWorldPoint(Vector3 position)
        {
            HalfExtentsAt(position.z, out float halfWidth, out float halfHeight);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return FromCameraSpace(local);
        }

        /// <summary>z is the distance from the camera along its forward.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float width = pixelWidth, height = pixelHeight;
            Vector3 viewport = new Vector3(width == 0f ? 0f : position.x / width, height == 0f ? 0f : position.y / height, position.z);
            return ViewportToWorldPoint(viewport);
        }

        /// <summary>
        /// The ray through a screen point, starting on the near plane (as Unity's ScreenPointToRay);
        /// direction is normalised.
        /// </summary>
        internal void ScreenPointToRay(Vector3 position, out Vector3 origin, out Vector3 direction)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            if (m_Orthographic)
            {
                origin = near;
                direction = transform.forward;
            }
            else
            {
                Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane + 1f));
                origin = near;
                direction = Vector3.Normalize(far - near);
            }
        }
    }
}
