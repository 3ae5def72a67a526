// Stand-in for Unity's UnityEngine.Collider: a shape for ray casts and trigger overlaps (see Physics); no dynamics.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private bool m_IsTrigger;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // The Rigidbody on this object or the nearest one above it, as Unity attaches colliders to bodies.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        // The world-space box around the shape.
        public abstract Bounds bounds { get; }

        // As Unity: a ray that starts inside the shape does not hit it.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 direction = ray.direction;
            if (direction.sqrMagnitude <= 0f)
                return false;
            float distance;
            Vector3 normal;
            if (!IntersectRay(new Ray(ray.origin, direction.normalized), out distance, out normal) || distance > maxDistance)
                return false;
            hitInfo = new RaycastHit(ray.origin + direction.normalized * distance, normal, distance, this);
            return true;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }

        // Not Unity's: distance along a unit ray to where it enters the shape, and the surface normal there.
        internal abstract bool IntersectRay(Ray ray, out float distance, out Vector3 normal);

        // Not Unity's: the world-space sphere this shape is, if it is one (for overlap tests).
        internal virtual bool GetWorldSphere(out Vector3 center, out float radius)
        {
            center = Vector3.zero;
            radius = 0f;
            return false;
        }

        // Not Unity's: whether this shape and a world-space sphere overlap (a box counts as its world bounds).
        internal bool OverlapsSphere(Vector3 center, float radius)
        {
            Vector3 ownCenter;
            float ownRadius;
            if (GetWorldSphere(out ownCenter, out ownRadius))
                return (ownCenter - center).sqrMagnitude <= (radius + ownRadius) * (radius + ownRadius);
            return bounds.SqrDistance(center) <= radius * radius;
        }

        // Not Unity's: whether the two shapes overlap (boxes by their world bounds, spheres exactly).
        internal bool Overlaps(Collider other)
        {
            Vector3 center;
            float radius;
            if (GetWorldSphere(out center, out radius))
                return other.OverlapsSphere(center, radius);
            if (other.GetWorldSphere(out center, out radius))
                return OverlapsSphere(center, radius);
            Bounds a = bounds, b = other.bounds;
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        // Not Unity's: enabled and on an object that is active in the hierarchy.
        internal bool IsLive()
        {
            return this != null && m_Enabled && gameObject.activeInHierarchy;
        }
    }
}
