// Stand-in for Unity's UnityEngine.BoxCollider: a box (center, size) in the object's local space.
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center;
        [SerializeField]
        private Vector3 m_Size = new Vector3(1f, 1f, 1f);

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 half = m_Size * 0.5f;
                Bounds result = new Bounds(t.TransformPoint(m_Center), Vector3.zero);
                Vector3 min = result.center, max = result.center;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = t.TransformPoint(m_Center + new Vector3(
                        (i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z));
                    min = Vector3.Min(min, corner);
                    max = Vector3.Max(max, corner);
                }
                result.SetMinMax(min, max);
                return result;
            }
        }

        // The exact (rotated, scaled) box: the ray is taken into local space, where the box is axis-aligned.
        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            Transform t = transform;
            distance = 0f;
            normal = Vector3.zero;
            Vector3 origin = t.InverseTransformPoint(ray.origin);
            Vector3 direction = t.InverseTransformPoint(ray.origin + ray.direction) - origin;
            Vector3 half = m_Size * 0.5f;
            Vector3 lo = m_Center - half, hi = m_Center + half;
            double enter = double.NegativeInfinity, exit = double.PositiveInfinity;
            int enterAxis = -1;
            float enterSign = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                double o = origin[axis], d = direction[axis];
                if (Math.Abs(d) < 1e-12)
                {
                    if (o < lo[axis] || o > hi[axis])
                        return false;
                    continue;
                }
                double t1 = (lo[axis] - o) / d, t2 = (hi[axis] - o) / d;
                float sign = -1f;
                if (t1 > t2)
                {
                    double swap = t1;
                    t1 = t2;
                    t2 = swap;
                    sign = 1f;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = axis;
                    enterSign = sign;
                }
                if (t2 < exit)
                    exit = t2;
            }
            if (exit < enter || enter < 0.0 || enterAxis < 0)
                return false;
            distance = (float)enter;
            Vector3 localNormal = Vector3.zero;
            localNormal[enterAxis] = enterSign;
            Vector3 localHit = origin + direction * distance;
            normal = (t.TransformPoint(localHit + localNormal) - t.TransformPoint(localHit)).normalized;
            return true;
        }
    }
}
