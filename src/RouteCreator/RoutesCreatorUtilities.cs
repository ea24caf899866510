using System;
using System.Linq;
using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// Path math of free routes and circuit lines. A path is the polyline through its points (the
    /// node transforms or the floor points) and a percent is a fraction 0..1 of its length, so that
    /// PointOnPath, getPartialPathLength and getPathPointPercent agree with one another.
    /// </summary>
    public static class RoutesCreatorUtilities
    {
        /// <summary>
        /// The world positions of the path's transforms.
        /// </summary>
        public static Vector3[] getPathPoints(Transform[] path)
        {
            if (path == null)
            {
                return new Vector3[0];
            }
            return path.Select(element => element.position).ToArray();
        }

        /// <summary>
        /// Total length of the polyline.
        /// </summary>
        public static float PathLength(Transform[] path)
        {
            return PathLength(getPathPoints(path));
        }

        public static float PathLength(Vector3[] path)
        {
            float length = 0;
            if (path == null)
            {
                return length;
            }
            for (int i = 1; i < path.Length; i++)
            {
                length += Vector3.Distance(path[i - 1], path[i]);
            }
            return length;
        }

        /// <summary>
        /// Sum of the straight distances from each control point to the next one.
        /// </summary>
        public static float PathStraightRouteLength(Transform[] path)
        {
            return PathPartialLengths(path).Sum();
        }

        /// <summary>
        /// Straight length of each segment between consecutive control points (one less than the
        /// points).
        /// </summary>
        public static float[] PathPartialLengths(Transform[] controlPath)
        {
            Vector3[] points = getPathPoints(controlPath);
            if (points.Length < 2)
            {
                return new float[0];
            }
            float[] lengths = new float[points.Length - 1];
            for (int i = 1; i < points.Length; i++)
            {
                lengths[i - 1] = Vector3.Distance(points[i - 1], points[i]);
            }
            return lengths;
        }

        /// <summary>
        /// Length of each segment between consecutive control points measured along another path
        /// (the floor path), where the control points lie.
        /// </summary>
        public static float[] PathPartialLengths(Transform[] controlPath, Vector3[] path)
        {
            Vector3[] points = getPathPoints(controlPath);
            if (points.Length < 2)
            {
                return new float[0];
            }
            float[] lengths = new float[points.Length - 1];
            float previous = getPartialPathLength(path, points[0]);
            for (int i = 1; i < points.Length; i++)
            {
                float current = getPartialPathLength(path, points[i]);
                lengths[i - 1] = current - previous;
                previous = current;
            }
            return lengths;
        }

        /// <summary>
        /// Each control segment's share of the control path's length.
        /// </summary>
        public static float[] PathPartialPercents(Transform[] controlPath)
        {
            return ToPercents(PathPartialLengths(controlPath), PathLength(controlPath));
        }

        /// <summary>
        /// Each control segment's share of the other path's length, measured along it.
        /// </summary>
        public static float[] PathPartialPercents(Transform[] controlPath, Vector3[] path)
        {
            return ToPercents(PathPartialLengths(controlPath, path), PathLength(path));
        }

        static float[] ToPercents(float[] lengths, float total)
        {
            return lengths.Select(length => total > 0 ? length / total : 0).ToArray();
        }

        /// <summary>
        /// The point at the given fraction (clamped to 0..1) of the path's length.
        /// </summary>
        public static Vector3 PointOnPath(Transform[] path, float percent)
        {
            return PointOnPath(getPathPoints(path), percent);
        }

        public static Vector3 PointOnPath(Vector3[] path, float percent)
        {
            if (path == null || path.Length == 0)
            {
                return Vector3.zero;
            }
            if (path.Length == 1)
            {
                return path[0];
            }
            float total = PathLength(path);
            if (total <= 0)
            {
                return path[0];
            }
            float target = Mathf.Clamp01(percent) * total;
            float walked = 0;
            for (int i = 1; i < path.Length; i++)
            {
                float segment = Vector3.Distance(path[i - 1], path[i]);
                if (segment > 0 && walked + segment >= target)
                {
                    return Vector3.Lerp(path[i - 1], path[i], (target - walked) / segment);
                }
                walked += segment;
            }
            return path[path.Length - 1];
        }

        /// <summary>
        /// Length along the path up to the fraction given.
        /// </summary>
        public static float getPartialPathLength(Vector3[] path, float percent)
        {
            return Mathf.Clamp01(percent) * PathLength(path);
        }

        /// <summary>
        /// Length along the path up to the path point nearest to the given point.
        /// </summary>
        public static float getPartialPathLength(Transform[] path, Vector3 point)
        {
            return getPartialPathLength(getPathPoints(path), point);
        }

        public static float getPartialPathLength(Vector3[] path, Vector3 point)
        {
            if (path == null || path.Length < 2)
            {
                return 0;
            }
            float bestSqrDistance = float.MaxValue;
            float bestLength = 0;
            float walked = 0;
            for (int i = 1; i < path.Length; i++)
            {
                Vector3 from = path[i - 1];
                Vector3 segment = path[i] - from;
                float segmentLength = segment.magnitude;
                float along = 0;
                if (segmentLength > 0)
                {
                    along = Mathf.Clamp(Vector3.Dot(point - from, segment / segmentLength), 0, segmentLength);
                }
                Vector3 projected = segmentLength > 0 ? from + segment / segmentLength * along : from;
                float sqrDistance = Vector3.SqrMagnitude(point - projected);
                if (sqrDistance < bestSqrDistance)
                {
                    bestSqrDistance = sqrDistance;
                    bestLength = walked + along;
                }
                walked += segmentLength;
            }
            return bestLength;
        }

        /// <summary>
        /// Fraction 0..1 of the path's length at which the path comes nearest to the point.
        /// </summary>
        public static float getPathPointPercent(Transform[] path, Vector3 point)
        {
            return getPathPointPercent(getPathPoints(path), point);
        }

        public static float getPathPointPercent(Vector3[] path, Vector3 point)
        {
            float total = PathLength(path);
            return total > 0 ? getPartialPathLength(path, point) / total : 0;
        }

        /// <summary>
        /// Draws the polyline in the scene view.
        /// </summary>
        public static void DrawPath(Transform[] path, Color color)
        {
            DrawPath(getPathPoints(path), color);
        }

        public static void DrawPath(Vector3[] path, Color color)
        {
            if (path == null)
            {
                return;
            }
            for (int i = 1; i < path.Length; i++)
            {
                Debug.DrawLine(path[i - 1], path[i], color);
            }
        }

        public static bool nearlyEqualFloats(float a, float b, float epsilon = 0.0001f)
        {
            return Math.Abs(a - b) <= epsilon;
        }
    }
}
