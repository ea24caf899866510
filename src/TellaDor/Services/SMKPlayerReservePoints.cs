using System;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Reserves lane points for the user vehicle under its own Id (the reservation ID written into
    /// the points, so traffic keeps off them) and reports the stops and traffic lights it finds on
    /// the way.
    /// </summary>
    public class SMKPlayerReservePoints : MonoBehaviour
    {
        /// <summary>
        /// The reservation ID of the user vehicle, unique like the traffic cars' own (their
        /// navigator's instance ID).
        /// </summary>
        public int Id => GetInstanceID();

        public event EventHandler<StopConnectorEventArgs> StopConnectorFound;
        public event EventHandler<TrafficLightEventArgs> TrafficLightFound;
    }

    /// <summary>
    /// A stop found ahead: the point where the user vehicle has to stop.
    /// </summary>
    public class StopConnectorEventArgs : EventArgs
    {
        public TSPoints Point { get; }

        public StopConnectorEventArgs(TSPoints point)
        {
            Point = point;
        }
    }

    /// <summary>
    /// A traffic light found ahead and the node of the lane where it stands.
    /// </summary>
    public class TrafficLightEventArgs : EventArgs
    {
        public TSTrafficLight TrafficLight { get; }
        public int node { get; }

        public TrafficLightEventArgs(TSTrafficLight trafficLight, int node)
        {
            TrafficLight = trafficLight;
            this.node = node;
        }
    }

    /// <summary>
    /// A yield found ahead: the lane and the index of its connector that has to give way.
    /// </summary>
    public class YieldConnectorEventArgs : EventArgs
    {
        public TSLaneInfo LaneInfo { get; }
        public int ConnectorIndex { get; }

        public YieldConnectorEventArgs(TSLaneInfo laneInfo, int connectorIndex)
        {
            LaneInfo = laneInfo;
            ConnectorIndex = connectorIndex;
        }
    }
}
