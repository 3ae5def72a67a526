/*
 * Tracks what a moving object overlaps by sorting colliders, by lowercase name, into trigger
 * volumes, an inner and an outer perimeter, and plain colliders. Perimeters move currentPerimeter,
 * plain colliders fill collidingWith, which drives isColliding, and the first contact with each
 * records a normal. Update raycasts back along the path since the previous frame and feeds hits
 * into OnTriggerEnter. Reset clears this state and resyncs the stored position.
 */
using UnityEngine;
using System.Collections.Generic;
using RenvaTra;
using RenvaTra.InCommon;
using RenvaTra.StoryTellers;
using RenvaTra.ProgrammableValidation;

namespace RenvaTra.Modules.CysatecGames
{
    public class CollisionTrigger : MonoBehaviour
    {
        public bool isColliding { get; private set; }
        public Vector3 lastCollisionNormal { get; private set; }
        
        /// <summary>
        /// 0 is inside the inner perimeter, 1 is between the perimeters, and 2 is outside the outer
        /// one.
        /// </summary>
        public int currentPerimeter { get; private set; } // From inside to outside.

        Vector3 lastPosition;

        public LayerMask raycastLayers;

        public List<Collider> collidingWith = new List<Collider>();

        void OnTriggerEnter(Collider other)
        {
            string name = other.name.ToLower();

            var isTrigger = name.Contains("trigger");
            var isInnerPerimeter = name == "inner perimeter";
            var isOuterPerimeter = name == "outer perimeter";
            var isCollider = !isTrigger && !isInnerPerimeter && !isOuterPerimeter;

            // Repeated enters for a tracked collider, including repeats from the Update raycast,
            // change nothing.
            if (isCollider && collidingWith.Contains(other))
                return;

            // Entering only moves inward: at 2, entering inner gives 0; at 0, entering outer
            // leaves 0.
            if (isInnerPerimeter && currentPerimeter > 0)
            {
                currentPerimeter = 0;
            }
            else if (isOuterPerimeter && currentPerimeter > 1)
            {
                currentPerimeter = 1;
            }

            if (isCollider)
            {
                lastCollisionNormal = GetCollisionNormal(other);

                collidingWith.Add(other);
                isColliding = true;
            }
        }

        void OnTriggerExit(Collider other)
        {
            string name = other.name.ToLower();

            var isTrigger = name.Contains("trigger");
            var isInnerPerimeter = name == "inner perimeter";
            var isOuterPerimeter = name == "outer perimeter";
            var isCollider = !isTrigger && !isInnerPerimeter && !isOuterPerimeter;

            if (isCollider && !collidingWith.Contains(other))
                return;
 
            // Exiting only moves outward: at 0, leaving inner gives 1, and leaving outer then
            // gives 2.
            if (isInnerPerimeter && currentPerimeter < 1)
            {
                currentPerimeter = 1;
            }
            else if (isOuterPerimeter && currentPerimeter < 2)
            {
                currentPerimeter = 2;
            }

            if (isCollider)
            {
                collidingWith.Remove(other);
                isColliding = collidingWith.Count > 0;
            }
        }

        public void Update()
        {
            Vector3 p = transform.position;
            Vector3 direction = lastPosition - p;
            Vector3 n = direction.normalized;

            var ray = new Ray(p, n);
            // Any collider in raycastLayers crossed since the last frame counts as entered, even
            // if no trigger callback fired for it.
            if (Physics.Raycast(ray, out RaycastHit hit, direction.magnitude, raycastLayers))
            {
                Debug.DrawLine(ray.origin, ray.origin + ray.direction * direction.magnitude, Color.red, 10);
                OnTriggerEnter(hit.collider);
            }

            lastPosition = p;
        }

        public void Reset()
        {
            currentPerimeter = 0;
            lastPosition = transform.position;
            collidingWith.Clear();
            isColliding = false;
        }

        Vector3 GetCollisionNormal(Collider other)
        {
            Vector3 p = transform.position;
            Vector3 other_p = other.transform.position;
            Vector3 normalized = Vector3.Normalize(other_p - p);
            Debug.DrawRay(p, normalized, Color.yellow, 100000f);

            var ray = new Ray(p, normalized);
            // The ray aims at the other's pivot; if it misses that collider, transform.up is the
            // fallback normal.
            if (other.Raycast(ray, out RaycastHit hit, float.MaxValue))
                return hit.normal;

            return transform.up;
        }
    }
}
