using Perception.Awareness;
using TellaDor.Services;
using UnityEngine;

namespace Perception.Stimulus
{
    /// <summary>
    /// A traffic vehicle reported around the user's vehicle (behind it, for emergency vehicles).
    /// One per awareness: each new report refreshes it.
    /// </summary>
    public class TrafficVehicleStimulus : StimulusBase
    {
        private readonly IAwareness source;

        public GameObject Vehicle { get; private set; }
        public TVehicleType VehicleType { get; private set; }
        public float Distance { get; private set; }

        public override object Source { get => source; }

        public TrafficVehicleStimulus(VehicleAroundEventsArg vehicleAround, IAwareness awareBy) : base(Type.Traffic_Vehicle, awareBy)
        {
            source = awareBy;
            Read(vehicleAround);
        }

        public override bool IsSameSource(object other)
        {
            return ReferenceEquals(source, other);
        }

        public override void Refresh(StimulusBase stimulus)
        {
            base.Refresh(stimulus);
            var other = (TrafficVehicleStimulus)stimulus;
            Vehicle = other.Vehicle;
            VehicleType = other.VehicleType;
            Distance = other.Distance;
        }

        private void Read(VehicleAroundEventsArg vehicleAround)
        {
            Vehicle = vehicleAround.Vehicle;
            VehicleType = vehicleAround.VehicleType;
            Distance = vehicleAround.Distance;
        }

        public bool IsEmergencyVehicle()
        {
            return VehicleType == TVehicleType.emergency;
        }

        /// <summary>
        /// A vehicle that is gone is forgotten.
        /// </summary>
        public override bool ShouldBeForgotten()
        {
            return ObjectUtil.IsNull(Vehicle);
        }
    }

    /// <summary>
    /// A node of the traffic network reserved by another road user that the user's vehicle has
    /// stepped on (a priority or pedestrian crossing node).
    /// </summary>
    public class TrafficReservedNodeStimulus : StimulusBase
    {
        public TSPoints Node { get; private set; }

        /// <summary>
        /// True when the node belongs to a lane for pedestrians.
        /// </summary>
        public bool PedestrianNode { get; private set; }

        public override object Source { get => Node; }

        public TrafficReservedNodeStimulus(TSPoints node, IAwareness awareBy) : base(Type.Traffic_Node, awareBy)
        {
            Node = node;
            PedestrianNode = IsOnPedestrianLane(node);
        }

        public override bool IsSameSource(object other)
        {
            return ReferenceEquals(Node, other);
        }

        private static bool IsOnPedestrianLane(TSPoints node)
        {
            var manager = Object.FindObjectOfType<TSMainManager>();
            if (node == null || ObjectUtil.IsNull(manager) || manager.lanes == null)
                return false;
            foreach (var lane in manager.lanes)
            {
                if (lane == null || lane.points == null || System.Array.IndexOf(lane.points, node) < 0)
                    continue;
                return lane.vehicleTypeMask != -1 && (lane.vehicleTypeMask & (1 << (int)TSLaneInfo.VehicleType.Pedestrians)) != 0;
            }
            return false;
        }
    }
}
