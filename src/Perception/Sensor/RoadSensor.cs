/*
 * Derives lane-related flags for the main vehicle from road stimuli on each enabled Update:
 * whether its lanes allow this vehicle's type, whether it drives against the lane direction,
 * whether it has just moved to the left or right lane, whether a crossing is starting, and whether
 * it is on a bridge. Init stores the services and the road enumerable, and it subscribes to
 * vehicle readiness, which fills allowedLanes. The order of calls in Update matters, because
 * CheckLaneChange reads isDrivingInOppositeDirection, which CheckCorrectDirection sets just before
 * it. With several road stimuli, most checks keep the result of the last one enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Serialization;

namespace Perception.Sensor
{
    [Serializable]
    public class RoadSensor : SensorBase
    {
        [HideInInspector] public bool correctLane;
        private VehicleDynamics.IVehicleService vehicleService;
        private ITrafficService trafficService;

        [HideInInspector] public bool changeToLeftLane;
        [HideInInspector] public bool changeToRightLane;
        [HideInInspector] public bool startCrossing;
        [HideInInspector] public bool isDrivingInOppositeDirection;
        [HideInInspector] public bool isBridge;
        
        /// <summary>
        /// Set by OnVehicleReady; CalculateCorrectLane needs it to be non-null whenever any road
        /// stimulus is present.
        /// </summary>
        private List<TSLaneInfo.VehicleType> allowedLanes;

        private IEnumerable<Stimulus.RoadStimulus> roads;

        /// <summary>
        /// The lane id last used to set isBridge; -1 means none.
        /// </summary>
        private int _currentRoadId;

        public void Init(VehicleDynamics.IVehicleService vehicleService, ITrafficService trafficService, IEnumerable<Stimulus.RoadStimulus> roads)
        {
            this.vehicleService = vehicleService;
            this.trafficService = trafficService;
            _currentRoadId = -1;
            this.roads = roads;
            this.vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            allowedLanes = vehicleService.StaticInfo.VehicleAllowedLanes.allowedLanes;
        }

        public override void Update()
        {
            if (!enabled) return;

            CalculateCorrectLane();
            CheckCorrectDirection();
            CheckLaneChange();
            CheckOnABridge();
        }

        private void CheckCorrectDirection()
        {
            // With no roads, the previous value of isDrivingInOppositeDirection is kept.
            if (ObjectUtil.IsNull(vehicleService) || !this.roads.Any()) return;
            foreach (var road in roads)
            {
                // A negative dot product means the vehicle's forward is more than 90 degrees from
                // the lane direction; exactly perpendicular counts as the correct direction.
                if (Vector3.Dot(road.currentLaneInfo.LaneDirection.normalized,
                    vehicleService.MainVehicle.Dynamics.VehicleTransform.Forward.normalized) < 0)
                {
                    isDrivingInOppositeDirection = true;
                }
                else
                {
                    isDrivingInOppositeDirection = false;
                }
            }
        }

        private void CheckLaneChange()
        {
            // With no roads, the lane-change and crossing flags keep their last values.
            if (!this.roads.Any()) return;

            foreach (var road in roads)
            {
                startCrossing = road.startCrossing;
                // A change is judged only when the stimulus's last lane differs from its current
                // lane. A connector between the two lanes decides directly: Left or Right sets the
                // matching flag, and any other direction clears both.
                if (road.lastLaneInfo.Lane != road.currentLaneInfo.Lane)
                {
                    var connector =
                        trafficService.GetConnectorBetweenLanes(road.lastLaneInfo.Lane, road.currentLaneInfo.Lane);
                    if (ObjectUtil.IsNotNull(connector))
                    {
                        if (connector.direction != TSLaneConnector.Direction.Straight)
                        {
                            if (connector.direction == TSLaneConnector.Direction.Left)
                            {
                                changeToLeftLane = true;
                                changeToRightLane = false;
                            }
                            else if (connector.direction == TSLaneConnector.Direction.Right)
                            {
                                changeToLeftLane = false;
                                changeToRightLane = true;
                            }
                            else
                            {
                                changeToLeftLane = false;
                                changeToRightLane = false;
                            }
                        }
                        else
                        {
                            changeToLeftLane = false;
                            changeToRightLane = false;
                        }
                    }
                    else if (ObjectUtil.IsNotNull(road.lastLaneInfo.Lane.laneLinkLeft) ||
                             ObjectUtil.IsNotNull(road.lastLaneInfo.Lane.laneLinkRight) ||
                             ObjectUtil.IsNotNull(road.currentLaneInfo.Lane.laneLinkLeft) ||
                             ObjectUtil.IsNotNull(road.currentLaneInfo.Lane.laneLinkRight))
                    {
                        // Here the two lanes name each other as their left link; this counts as a
                        // left change when driving against the lane and a right change otherwise.
                        if (ObjectUtil.IsNotNull(road.lastLaneInfo.Lane.laneLinkLeft) &&
                            road.lastLaneInfo.Lane.laneLinkLeft == road.currentLaneInfo.Id &&
                            ObjectUtil.IsNotNull(road.currentLaneInfo.Lane.laneLinkLeft) &&
                            road.lastLaneInfo.Id == road.currentLaneInfo.Lane.laneLinkLeft)
                        {
                            if (isDrivingInOppositeDirection)
                            {
                                changeToLeftLane = true;
                                changeToRightLane = false;

                                // continue moves on to the next road stimulus, because the flags
                                // are already set.
                                continue;
                            }

                            changeToRightLane = true;
                            changeToLeftLane = false;
                        }
                        else if (ObjectUtil.IsNotNull(road.lastLaneInfo.Lane.laneLinkLeft) &&
                                 road.lastLaneInfo.Lane.laneLinkLeft == road.currentLaneInfo.Id || // 414 -> 412
                                 ObjectUtil.IsNotNull(road.currentLaneInfo.Lane.laneLinkRight) &&
                                 road.lastLaneInfo.Id == road.currentLaneInfo.Lane.laneLinkRight) // 412 -> 414
                        {
                            // Reached when the last lane's left link is the current lane, or the
                            // current lane's right link is the last lane; && binds tighter than
                            // ||, so each pair is tested on its own.
                            changeToLeftLane = true;
                            changeToRightLane = false;
                        }
                        else if (ObjectUtil.IsNotNull(road.lastLaneInfo.Lane.laneLinkRight) &&
                                 road.lastLaneInfo.Lane.laneLinkRight == road.currentLaneInfo.Id || // 414 -> 416
                                 ObjectUtil.IsNotNull(road.currentLaneInfo.Lane.laneLinkLeft) && // 416 -> 414
                                 road.lastLaneInfo.Id == road.currentLaneInfo.Lane.laneLinkLeft)
                        {
                            // The mirror case: the last lane's right link is the current lane, or
                            // the current lane's left link is the last lane.
                            changeToLeftLane = false;
                            changeToRightLane = true;
                        }
                        else
                        {
                            changeToLeftLane = false;
                            changeToRightLane = false;
                        }
                    }
                    else
                    {
                        changeToLeftLane = false;
                        changeToRightLane = false;
                    }
                }
                else
                {
                    changeToLeftLane = false;
                    changeToRightLane = false;
                }
            }
        }

        private void CalculateCorrectLane()
        {
            if (!this.roads.Any())
            {
                // Having no road stimulus counts as being in a correct lane.
                correctLane = true;
                return;
            }

            foreach (var road in roads)
            {
                // One vehicle type shared between the allowed lanes and the road's valid vehicles
                // is enough to make the lane correct.
                correctLane = allowedLanes.Intersect(road.ValidVehicles).Any();
            }
        }

        private void CheckOnABridge()
        {
            if (!this.roads.Any())
            {
                // Leaving all roads clears the bridge flag and forgets the lane, so the next road
                // is read afresh.
                isBridge = false;
                _currentRoadId = -1;
                return;
            }

            foreach (var road in roads)
            {
                // isBridge is updated only when the lane id changes, so it keeps the value read on
                // entering the lane.
                if (_currentRoadId == -1 || _currentRoadId != road.currentLaneInfo.Id)
                {
                    _currentRoadId = road.currentLaneInfo.Id;
                    isBridge = road.isBridge;
                }
            }
        }

        public override void FinalizeInScene()
        {
        }
    }
}
