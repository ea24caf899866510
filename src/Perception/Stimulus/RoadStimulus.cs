using System.Collections.Generic;
using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
    /// <summary>
    /// The road lane the vehicle is on, with the lane it was on at the previous node, so the road
    /// sensor can tell lane changes. One per awareness: each new reading refreshes it.
    /// </summary>
    public class RoadStimulus : StimulusBase
    {
        /// <summary>
        /// A lane of the traffic network with its index there and its direction.
        /// </summary>
        public class RoadLaneInfo
        {
            public TSLaneInfo Lane { get; private set; }
            public int Id { get; private set; }
            public Vector3 LaneDirection { get; private set; }

            public RoadLaneInfo(TSLaneInfo lane)
            {
                Lane = lane;
                Id = IndexOf(lane);
                LaneDirection = lane == null ? Vector3.zero : lane.EndPoint - lane.StartingPoint;
            }

            private static int IndexOf(TSLaneInfo lane)
            {
                var manager = Object.FindObjectOfType<TSMainManager>();
                if (lane == null || ObjectUtil.IsNull(manager) || manager.lanes == null)
                    return -1;
                return System.Array.IndexOf(manager.lanes, lane);
            }
        }

        private readonly IAwareness source;

        /// <summary>
        /// True for a reading that updates the current lane's data without reaching a new node.
        /// </summary>
        private readonly bool update;

        public RoadLaneInfo currentLaneInfo;
        public RoadLaneInfo lastLaneInfo;

        /// <summary>
        /// True when the last node reached lies on another lane than the one before it.
        /// </summary>
        public bool startCrossing;

        public bool isBridge;

        /// <summary>
        /// The vehicle types the current lane admits (the lane's vehicle type mask).
        /// </summary>
        public List<TSLaneInfo.VehicleType> ValidVehicles { get; private set; }

        public override object Source { get => source; }

        public RoadStimulus(TSLaneInfo laneInfo, IAwareness awareBy, bool update = false) : base(Type.Traffic_Road, awareBy)
        {
            source = awareBy;
            this.update = update;
            currentLaneInfo = new RoadLaneInfo(laneInfo);
            lastLaneInfo = currentLaneInfo;
            ReadLane();
        }

        public override bool IsSameSource(object other)
        {
            return ReferenceEquals(source, other);
        }

        /// <summary>
        /// A new node moves the current lane to the last one; an update only replaces the current
        /// lane's data.
        /// </summary>
        public override void Refresh(StimulusBase stimulus)
        {
            base.Refresh(stimulus);
            var other = (RoadStimulus)stimulus;
            if (!other.update)
            {
                lastLaneInfo = currentLaneInfo;
            }
            currentLaneInfo = other.currentLaneInfo;
            ReadLane();
        }

        private void ReadLane()
        {
            startCrossing = lastLaneInfo.Lane != currentLaneInfo.Lane;
            ValidVehicles = new List<TSLaneInfo.VehicleType>();
            TSLaneInfo lane = currentLaneInfo.Lane;
            if (lane == null)
            {
                isBridge = false;
                return;
            }
            foreach (TSLaneInfo.VehicleType vehicleType in System.Enum.GetValues(typeof(TSLaneInfo.VehicleType)))
            {
                if ((lane.vehicleTypeMask & (1 << (int)vehicleType)) != 0)
                    ValidVehicles.Add(vehicleType);
            }
            isBridge = (lane.laneAuxInfoMask & (1 << (int)TSLaneInfo.LaneTypeInfo.Bridge)) != 0;
        }
    }
}
