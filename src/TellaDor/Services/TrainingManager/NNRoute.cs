using RouteCreator;
using UnityEngine;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Nearest-neighbour search on a route: FindNearest finds the point of the route's polyline
    /// closest to a position, and Distance, NearestPoint and SegmentIndex then describe it.
    /// </summary>
    public class NNRoute
    {
        readonly Route route;

        /// <summary>
        /// Distance from the last searched position to the route; infinity for a route without
        /// points.
        /// </summary>
        public float Distance { get; private set; } = float.PositiveInfinity;

        public Vector3 NearestPoint { get; private set; }

        /// <summary>
        /// Index of the first point of the nearest segment, or -1 before a search or without points.
        /// </summary>
        public int SegmentIndex { get; private set; } = -1;

        public NNRoute(Route route)
        {
            this.route = route;
        }

        public void FindNearest(Vector3 position)
        {
            Distance = float.PositiveInfinity;
            SegmentIndex = -1;
            if (route.Count == 1)
            {
                SetNearest(position, route[0].position, 0);
            }
            for (int i = 0; i + 1 < route.Count; i++)
            {
                SetNearest(position, ClosestOnSegment(position, route[i].position, route[i + 1].position), i);
            }
        }

        void SetNearest(Vector3 position, Vector3 candidate, int index)
        {
            float distance = Vector3.Distance(position, candidate);
            if (distance < Distance)
            {
                Distance = distance;
                NearestPoint = candidate;
                SegmentIndex = index;
            }
        }

        static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float lengthSquared = Vector3.Dot(ab, ab);
            if (lengthSquared <= 0f)
            {
                return a;
            }
            float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / lengthSquared);
            return a + ab * t;
        }
    }
}
