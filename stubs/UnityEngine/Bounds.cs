// Stand-in for Unity's UnityEngine.Bounds, written for this project.
using System;

namespace UnityEngine
{
    // An axis-aligned box.
    public struct Bounds : IEquatable<Bounds>
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Extents * 2f; }
            set { m_Extents = value * 0.5f; }
        }

        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public Vector3 min
        {
            get { return m_Center - m_Extents; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return m_Center + m_Extents; }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        // Points on the surface count as inside.
        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x
                && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }

        // The point of the box nearest to point (point itself when inside).
        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(
                Mathf.Clamp(point.x, lo.x, hi.x),
                Mathf.Clamp(point.y, lo.y, hi.y),
                Mathf.Clamp(point.z, lo.z, hi.z));
        }

        public float SqrDistance(Vector3 point)
        {
            return (ClosestPoint(point) - point).sqrMagnitude;
        }

        public bool IntersectRay(Ray ray)
        {
            float distance;
            return IntersectRay(ray, out distance);
        }

        // Slab test. distance is where the ray enters the box: negative when the origin is inside.
        public bool IntersectRay(Ray ray, out float distance)
        {
            double tMin = double.NegativeInfinity;
            double tMax = double.PositiveInfinity;
            Vector3 lo = min, hi = max;
            Vector3 o = ray.origin, d = ray.direction;
            for (int axis = 0; axis < 3; axis++)
            {
                double oa = o[axis], da = d[axis];
                if (Math.Abs(da) < 1e-12)
                {
                    if (oa < lo[axis] || oa > hi[axis])
                    {
                        distance = 0f;
                        return false;
                    }
                }
                else
                {
                    double t1 = (lo[axis] - oa) / da;
                    double t2 = (hi[axis] - oa) / da;
                    if (t1 > t2)
                    {
                        double t = t1;
                        t1 = t2;
                        t2 = t;
                    }
                    if (t1 > tMin)
                        tMin = t1;
                    if (t2 < tMax)
                        tMax = t2;
                }
            }
            if (tMax < tMin || tMax < 0.0)
            {
                distance = 0f;
                return false;
            }
            distance = (float)tMin;
            return true;
        }

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.center - bounds.extents);
            Encapsulate(bounds.center + bounds.extents);
        }

        public bool Intersects(Bounds bounds)
        {
            Vector3 aLo = min, aHi = max, bLo = bounds.min, bHi = bounds.max;
            return aLo.x <= bHi.x && aHi.x >= bLo.x
                && aLo.y <= bHi.y && aHi.y >= bLo.y
                && aLo.z <= bHi.z && aHi.z >= bLo.z;
        }

        public static bool operator ==(Bounds lhs, Bounds rhs)
        {
            return lhs.center == rhs.center && lhs.extents == rhs.extents;
        }

        public static bool operator !=(Bounds lhs, Bounds rhs)
        {
            return !(lhs == rhs);
        }

        public bool Equals(Bounds other)
        {
            return m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents);
        }

        public override bool Equals(object other)
        {
            return other is Bounds && Equals((Bounds)other);
        }

        public override int GetHashCode()
        {
            return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return "Center: " + m_Center.ToString() + ", Extents: " + m_Extents.ToString();
        }
    }
}
