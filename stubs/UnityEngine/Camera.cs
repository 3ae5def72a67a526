// Stand-in for Unity's UnityEngine.Camera: keeps its settings and does the perspective projection maths; renders nothing.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private float m_FieldOfView = 60f;
        [SerializeField]
        private RenderTexture m_TargetTexture;

        private float m_Aspect;
        private bool m_AspectSet;

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        // The size of what it renders to: its target texture, else the screen.
        public int pixelWidth
        {
            get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; }
        }

        // As Unity: width / height of what it renders to, until set (ResetAspect goes back to that).
        public float aspect
        {
            get
            {
                if (m_AspectSet)
                    return m_Aspect;
                int height = pixelHeight;
                return height > 0 ? (float)pixelWidth / height : 1f;
            }
            set
            {
                m_Aspect = value;
                m_AspectSet = true;
            }
        }

        // x, y in 0..1 across the view (0,0 bottom left); z is the distance in front of the camera along its forward.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = local.z;
            float divisor = Math.Abs(depth) < 1e-6f ? (depth < 0f ? -1e-6f : 1e-6f) : depth;
            float tan = (float)Math.Tan(m_FieldOfView * 0.5f * Math.PI / 180.0);
            float x = local.x / (divisor * tan * aspect);
            float y = local.y / (divisor * tan);
            return new Vector3(0.5f + 0.5f * x, 0.5f + 0.5f * y, depth);
        }
    }
}
