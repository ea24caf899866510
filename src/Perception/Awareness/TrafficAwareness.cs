/*
 * Bridges events from the injected traffic service into stimuli on the consciousness. Zenject
 * fills trafficService and then calls the [Inject] Init method, which subscribes ten handlers.
 * Stop and traffic-light events become a priority-signal stimulus in the Seen, Doing or Finished
 * state. Node-reached and lane updates become a road stimulus, and a vehicle behind becomes a
 * vehicle stimulus. All of these go through RefreshStimulus on the consciousness, while entering a
 * priority node goes through AddStimulus instead.
 */
using Perception.Stimulus;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using LaneInfo = TSLaneInfo;

namespace Perception.Awareness
{
    public class TrafficAwareness : AwarenessBase
    {
        [Inject]
        private ITrafficService trafficService;

        /// <summary>
        /// Zenject runs [Inject] methods after injecting [Inject] fields, so trafficService is
        /// already set when the handlers are attached.
        /// </summary>
        [Inject]
        private void Init()
        {
            trafficService.StopWatched += OnStopSeen;
            trafficService.StopCrossed += OnStopCrossed;
            trafficService.StopFinished += OnLeaveStop;
            trafficService.TrafficLightWatched += OnTrafficLightSeen;
            trafficService.TrafficLightCrossed += OnTrafficLightCrossed;
            trafficService.TrafficLightFinished += OnLeaveTrafficLight;
            trafficService.PlacedInPriorityNode += OnStepOnReservedNode;
            trafficService.NewNodeReached += OnNodeReached;
            trafficService.VehicleBehind += OnVehicleBehind;
            trafficService.UpdatedLaneInfo += OnLaneInfoUpdate;
        }

        /// <summary>
        /// Every handler attached in Init is detached here.
        /// </summary>
        void OnDestroy()
        {
            trafficService.StopWatched -= OnStopSeen;
            trafficService.StopCrossed -= OnStopCrossed;
            trafficService.StopFinished -= OnLeaveStop;
            trafficService.TrafficLightWatched -= OnTrafficLightSeen;
            trafficService.TrafficLightCrossed -= OnTrafficLightCrossed;
            trafficService.TrafficLightFinished -= OnLeaveTrafficLight;
            trafficService.PlacedInPriorityNode -= OnStepOnReservedNode;           
            trafficService.NewNodeReached -= OnNodeReached;
            trafficService.VehicleBehind -= OnVehicleBehind;
            trafficService.UpdatedLaneInfo -= OnLaneInfoUpdate;
        }

        #region Traffic Signal State Updates
        /// <summary>
        /// The stop handlers ignore their TSPoints argument and build the stimulus from the status
        /// alone. The traffic-light handlers below also pass the light itself.
        /// </summary>
        void OnStopSeen(TSPoints tsPoints)
        {
            consciousness.RefreshStimulus(new PrioritySignalStimulus(PrioritySignalStimulus.IntersectionStatus.Seen, this));
        }

        void OnStopCrossed(TSPoints tsPoints)
        {
            consciousness.RefreshStimulus(new PrioritySignalStimulus(PrioritySignalStimulus.IntersectionStatus.Doing, this));
        }

        void OnLeaveStop(TSPoints tsPoints)
        {
            consciousness.RefreshStimulus(new PrioritySignalStimulus(PrioritySignalStimulus.IntersectionStatus.Finished, this));
        }

        void OnTrafficLightSeen(TSTrafficLight tsTrafficLight)
        {
            consciousness.RefreshStimulus(new PrioritySignalStimulus(tsTrafficLight, PrioritySignalStimulus.IntersectionStatus.Seen, this));
        }

        void OnTrafficLightCrossed(TSTrafficLight tsTrafficLight)
        {
            consciousness.RefreshStimulus(new PrioritySignalStimulus(tsTrafficLight, PrioritySignalStimulus.IntersectionStatus.Doing, this));
        }

        void OnLeaveTrafficLight(TSTrafficLight tsTrafficLight)
        {
            consciousness.RefreshStimulus(new PrioritySignalStimulus(tsTrafficLight, PrioritySignalStimulus.IntersectionStatus.Finished, this));
        }

        /// <summary>
        /// This is the only handler that calls AddStimulus rather than RefreshStimulus, and it
        /// passes the TSPoints through to the stimulus.
        /// </summary>
        void OnStepOnReservedNode(TSPoints tsPoints)
        {
            consciousness.AddStimulus(new TrafficReservedNodeStimulus(tsPoints, this));
        }

        /// <summary>
        /// Node-reached and lane-update events both produce a RoadStimulus. The lane update passes
        /// an extra true to its constructor.
        /// </summary>
        void OnNodeReached(LaneInfo laneInfo)
        {
            consciousness.RefreshStimulus(new RoadStimulus(laneInfo, this));
        }

        void OnLaneInfoUpdate(LaneInfo laneInfo)
        {
            consciousness.RefreshStimulus(new RoadStimulus(laneInfo, this, true));
        }

        void OnVehicleBehind(VehicleAroundEventsArg vehicleAroundEventsArg)
        {
            consciousness.RefreshStimulus(new TrafficVehicleStimulus(vehicleAroundEventsArg, this));
        }

        /// <summary>
        /// Looks up this component's Traffic_Vehicle stimulus. If there is none, it adds one built
        /// from the event and returns. Otherwise it calls Refresh on the found stimulus with that
        /// stimulus as the argument, so the event argument is used only when a stimulus is added.
        /// </summary>
        void RefreshStimulus(VehicleAroundEventsArg vehicleAroundEventsArg)
        {

            StimulusBase stimulus = consciousness.GetStimulus(StimulusBase.Type.Traffic_Vehicle, this);
            if(stimulus == null)
            {
                consciousness.AddStimulus(new TrafficVehicleStimulus(vehicleAroundEventsArg, this));
                return;
            }

            stimulus.Refresh(stimulus);

        }
        #endregion
    }
}
