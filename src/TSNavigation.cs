// Stand-in for the traffic-system asset's navigation component: the car's lane and waypoint, its queued path and reserved points; nothing steers.
using System.Collections.Generic;
using UnityEngine;

public class TSNavigation : MonoBehaviour
{
    public struct TSReservedPoints
    {
        public int point;
        public int lane;
        public int connector;
    }

    public class TSNextLaneSelection
    {
        public int lane;
        /// <summary>
        /// -1 marks "no connector", which is what the one-argument constructor leaves.
        /// </summary>
        public int connector = -1;
        public bool isConnector;

        public TSNextLaneSelection(int lane) { this.lane = lane; }
        public TSNextLaneSelection(int lane, int connector, bool isConnector) { this.lane = lane; this.connector = connector; this.isConnector = isConnector; }
    }

    public int currentLane;
    public int currentWaypoint;
    public Queue<TSReservedPoints> reservedPoints = new Queue<TSReservedPoints>();
    public List<TSNextLaneSelection> nextLanesPath = new List<TSNextLaneSelection>();

    public virtual void AddNextTrackToPath() { }

    /// <summary>
    /// Appends after any lanes already queued rather than replacing the path.
    /// </summary>
    public void AddNextTrackToPath(List<TSNextLaneSelection> path) { nextLanesPath.AddRange(path); }

    /// <summary>
    /// Clears every reserved point whatever the two flags say.
    /// </summary>
    public void UnreserveAll(bool points, bool connectors) { reservedPoints.Clear(); }
}
