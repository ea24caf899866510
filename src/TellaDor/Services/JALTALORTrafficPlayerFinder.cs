using System;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Where the user vehicle is on the traffic network: it rides with the vehicle and, a few times
    /// a second, finds the lane point nearest to it among the lanes that run its way (first along
    /// the lane it is on, then over the whole network), raising LaneChanged when the lane or the
    /// point changes.
    /// </summary>
    public class JALTALORTrafficPlayerFinder : MonoBehaviour
    {
        /// <summary>
        /// Seconds between two searches.
        /// </summary>
        public float searchInterval = 0.1f;
        /// <summary>
        /// Farthest a lane point may be to count as the vehicle's, in metres.
        /// </summary>
        public float maxDistance = 8f;
        /// <summary>
        /// Least alignment (cosine) between the vehicle and the lane for the lane to be its own.
        /// </summary>
        public float minAlignment = 0.3f;

        public int laneFound = -1;
        public int pointFound = -1;

        public event EventHandler<LaneChangedEventArgs> LaneChanged;

        private TSMainManager manager;
        private float nextSearch;

        /// <summary>
        /// Distance from the vehicle to the next point of its lane (to the found point at a lane's
        /// end); 0 off the network.
        /// </summary>
        public float CurrentDistanceToPoint { get; private set; }

        public bool IsOnNetwork => laneFound >= 0 && pointFound >= 0;

        public void Initialize(TSMainManager trafficManager)
        {
            manager = trafficManager;
            laneFound = -1;
            pointFound = -1;
            Search();
        }

        private void Update()
        {
            if (manager == null || Time.time < nextSearch)
                return;
            Search();
        }

        private void Search()
        {
            nextSearch = Time.time + searchInterval;
            if (manager == null || manager.lanes == null)
                return;

            int lane = -1, point = -1;
            float best = maxDistance * maxDistance;
            // The lane the vehicle is on is checked first: following it costs a few points.
            if (IsValid(laneFound))
                FindInLane(laneFound, Mathf.Max(0, pointFound - 1), pointFound + 4, ref lane, ref point, ref best);
            if (lane < 0)
            {
                for (int i = 0; i < manager.lanes.Length; i++)
                {
                    if (IsValid(i))
                        FindInLane(i, 0, manager.lanes[i].points.Length, ref lane, ref point, ref best);
                }
            }

            if (lane >= 0)
            {
                TSPoints[] points = manager.lanes[lane].points;
                Vector3 next = points[Mathf.Min(point + 1, points.Length - 1)].point;
                CurrentDistanceToPoint = Vector3.Distance(transform.position, next);
            }
            else
            {
                CurrentDistanceToPoint = 0f;
            }

            if (lane != laneFound || point != pointFound)
            {
                laneFound = lane;
                pointFound = point;
                if (lane >= 0)
                    LaneChanged?.Invoke(this, new LaneChangedEventArgs(lane, -1, point));
            }
        }

        /// <summary>
        /// Lanes for road vehicles with points.
        /// </summary>
        private bool IsValid(int lane)
        {
            if (lane < 0 || lane >= manager.lanes.Length)
                return false;
            TSLaneInfo info = manager.lanes[lane];
            return info != null && info.points != null && info.points.Length > 0
                   && info.vehicleType != TSLaneInfo.VehicleType.Pedestrians
                   && info.vehicleType != TSLaneInfo.VehicleType.Train
                   && info.vehicleType != TSLaneInfo.VehicleType.Railway;
        }

        private void FindInLane(int lane, int from, int to, ref int bestLane, ref int bestPoint, ref float bestSqrDistance)
        {
            TSPoints[] points = manager.lanes[lane].points;
            Vector3 position = transform.position;
            Vector3 forward = transform.forward;
            to = Mathf.Min(to, points.Length);
            for (int p = from; p < to; p++)
            {
                float sqrDistance = (points[p].point - position).sqrMagnitude;
                if (sqrDistance >= bestSqrDistance)
                    continue;
                Vector3 direction = p < points.Length - 1 ? points[p + 1].point - points[p].point : points[p].point - points[Mathf.Max(p - 1, 0)].point;
                if (direction.sqrMagnitude > 0f && Vector3.Dot(direction.normalized, forward) < minAlignment)
                    continue;
                bestSqrDistance = sqrDistance;
                bestLane = lane;
                bestPoint = p;
            }
        }
    }

    /// <summary>
    /// Where the user vehicle now is: the lane, the connector of that lane (-1 when on the lane
    /// itself) and the point.
    /// </summary>
    public class LaneChangedEventArgs : EventArgs
    {
        public int Lane { get; }
        public int Connector { get; }
        public int Point { get; }

        public LaneChangedEventArgs(int lane, int connector, int point)
        {
            Lane = lane;
            Connector = connector;
            Point = point;
        }
    }
}
