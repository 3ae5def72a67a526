using System;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{

    [Serializable]
    public struct MissionCompleteData
    {
        public int levelIndex;
        public float score;
        public int bonus;
        public int badgeLevel;
        public float goldScore;
        public MissionType type;
    }

    public enum MissionType
    {
        Accuracy,
        Formation,
        Checkpoints,
        Stealth,
        Tutorial,
        FreePlay,
        None,
        /// <summary>
        /// Waypoint is an alias with Accuracy's value, so the two cannot be told apart once stored
        /// or compared.
        /// </summary>
        Waypoint = Accuracy
    }

    /// <summary>
    ///     The flight path of a mission: cubic Bezier segments sharing their end points
    ///     (points.Length = 3 * segments + 1), in the local space of this transform.
    ///     t runs from 0 (first point) to 1 (last point) over all segments.
    /// </summary>
    public class BezierCurve : MonoBehaviour
    {
        const int LengthSamplesPerSegment = 64;

        public Vector3[] points;

        // The last point joins the first: the path is flown as a circuit (races).
        public bool loop;

        public int CurveCount
        {
            // Segments share end points, so 7 points give 2 segments. Fewer than 4 points give 0,
            // and the lookups below go out of range.
            get { return (points.Length - 1) / 3; }
        }

        public Vector3 GetPoint(float t)
        {
            int i = Segment(ref t);
            return transform.TransformPoint(Point(points[i], points[i + 1], points[i + 2], points[i + 3], t));
        }

        // World units per unit of t.
        public Vector3 GetVelocity(float t)
        {
            int i = Segment(ref t);
            // Local t runs CurveCount times faster than global t, so the derivative is scaled by
            // it; with 2 segments the factor is 2.
            Vector3 derivative = FirstDerivative(points[i], points[i + 1], points[i + 2], points[i + 3], t) * CurveCount;
            // Subtracting the origin removes translation, leaving only rotation and scale applied.
            return transform.TransformPoint(derivative) - transform.position;
        }

        public Vector3 GetDirection(float t)
        {
            // A zero velocity normalizes to the zero vector.
            return GetVelocity(t).normalized;
        }

        // Length in world units, measured along a polyline of samples.
        public float CurveLength()
        {
            // With 2 segments this gives 128 chords. Chords never exceed the arc, so the result
            // runs slightly short.
            int samples = CurveCount * LengthSamplesPerSegment;
            float length = 0f;
            Vector3 previous = GetPoint(0f);
            for (int s = 1; s <= samples; s++)
            {
                Vector3 point = GetPoint((float)s / samples);
                length += Vector3.Distance(previous, point);
                previous = point;
            }
            return length;
        }

        // Clamps t to [0,1] and turns it into the first point index of its segment and the t within it.
        int Segment(ref float t)
        {
            // Without this branch, t = 1 would index one segment past the end. Instead it maps to
            // the last segment at its end.
            if (t >= 1f)
            {
                t = 1f;
                return points.Length - 4;
            }
            // With 2 segments, t = 0.75 becomes 1.5, which selects segment 1 starting at point
            // index 3 with local t 0.5.
            t = Mathf.Clamp01(t) * CurveCount;
            int i = (int)t;
            t -= i;
            return i * 3;
        }

        static Vector3 Point(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float u = 1f - t;
            return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
        }

        static Vector3 FirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float u = 1f - t;
            return 3f * u * u * (p1 - p0) + 6f * u * t * (p2 - p1) + 3f * t * t * (p3 - p2);
        }
    }
}
