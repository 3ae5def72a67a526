// Stand-in for Unity's UnityEngine.SphereCollider: a sphere (center, radius) in the object's local space.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center;
        [SerializeField]
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 center;
                float radius;
                GetWorldSphere(out center, out radius);
                return new Bounds(center, new Vector3(radius, radius, radius) * 2f);
            }
        }

        // As Unity: the radius scales with the largest axis of the object's scale.
        internal override bool GetWorldSphere(out Vector3 center, out float radius)
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            center = t.TransformPoint(m_Center);
            radius = m_Radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            return true;
        }

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 center;
            float radius;
            GetWorldSphere(out center, out radius);
            distance = 0f;
            normal = Vector3.zero;
            Vector3 offset = ray.origin - center;
            float b = Vector3.Dot(offset, ray.direction);
            float c = offset.sqrMagnitude - radius * radius;
            if (c <= 0f)
                return false;
            float discriminant = b * b - c;
            if (discriminant < 0f || b > 0f)
                return false;
            distance = -b - (float)Math.Sqrt(discriminant);
            normal = (ray.origin + ray.direction * distance - center).normalized;
            return true;
        }
    }
}
