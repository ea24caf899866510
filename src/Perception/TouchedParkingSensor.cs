/*
 * Declares the perception contracts read by vehicle and traffic logic.
 * IVehiclePerceptionController groups its members by sensor: blind spot, priority signals, road
 * and lane, parking distances, entity proximity queries, expansion joints and power lines, bus
 * stops and a proximity radar. The blind spot, priority, road, parking and proximity radar groups
 * each have an enabled flag, and only the blind spot and parking flags are settable. Most state is
 * exposed as read-only properties for polling, while some transitions also raise events.
 * ITrafficPerceptionController declares only the roof flag and its change event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Perception {
    public interface IVehiclePerceptionController
    {
        /// <summary>
        /// Overall perception flag, exposed alongside the per-sensor flags that follow.
        /// </summary>
        bool IsPerceptionEnabled { get; }

        bool IsBlindSpotSensorEnabled { get; set; }
        /// <summary>
        /// The blind spot is reported as a whole and separately for the left and right sides.
        /// </summary>
        bool IsEntityInBlindSpot { get; }
        bool IsEntityInBlindSpotOnTheLeft { get; }
        bool IsEntityInBlindSpotOnTheRight { get; }

        bool IsPrioritySensorEnabled { get; }

        bool HasStop { get; }
        /// <summary>
        /// Stop and traffic light statuses share the IntersectionStatus type from the priority
        /// signal stimulus.
        /// </summary>
        Perception.Stimulus.PrioritySignalStimulus.IntersectionStatus CurrentStopStatus { get; }
        bool HasTrafficLight { get; }
        TSTrafficLight.LightType TrafficLightColor { get; }
        Perception.Stimulus.PrioritySignalStimulus.IntersectionStatus CurrentTrafficLightStatus { get; }
        bool HasRailway { get; }
        bool HasSteppedOnReservedNode { get; }
        bool HasSteppedOnPedestrianCrossing { get; }
        bool HasEmergencyVehicleBehind { get; }
        float EmergencyVehicleDistance { get; }

        bool IsRoadSensorEnabled { get; }
        bool IsInCorrectLane { get; }

        bool IsParkingSensorEnabled { get; set; }
		/// <summary>
		/// Carries a bool activation state; IsParkingSensorActivated exposes activation for
		/// polling.
		/// </summary>
		event System.Action<bool> OnParkingSensorActivated;
		bool IsParkingSensorActivated { get; }
        bool IsEntityInParkingSensor { get; }
        /// <summary>
        /// Parking readings are split into left and right distances plus an overall and a relative
        /// distance.
        /// </summary>
        float LeftDistanceDetectedInParkingSensor { get; }
        float RightDistanceDetectedInParkingSensor { get; }
        float DistanceDetectedInParkingSensor { get; }
        float RelativeDistanceDetectedInParkingSensor { get; }
        int ParkingSensorDistanceComparer { get; }

        bool changeToLeftLane { get; }
        bool changeToRightLane { get; }
        bool startCrossing { get; }
        bool IsDrivingInOppositeDirection { get; }
        bool isOnABridge { get; }
        /// <summary>
        /// The angle is passed as a Vector2 and the right and left distances separately; offset
        /// defaults to 0.
        /// </summary>
        bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanteFromRight, float distanceFromLeft, float offset = 0.0f);
        bool HasEntitiesOfTypesInLowerDistance(List<Tags> entityTag, float distante, float offset, float entityOffset);
        /// <summary>
        /// The two InLayer variants add a layer name string to the same distance, offset and entity
        /// offset parameters.
        /// </summary>
        bool HasEntitiesOfTypesInLowerDistanceInLayer(List<Tags> entityTag, float distante, float offset, float entityOffset, string layer);
        bool HasEntitiesOfTypesInLowerDistanceNotBehindInLayer(List<Tags> entityTag, float distante, float offset, float entityOffset, string layer);

        bool HasExpansionJointEntities { get; }
        bool HasPowerLineEntities { get; }

        /// <summary>
        /// The stop trigger and cone collision events take no arguments; the other sensor events
        /// here pass a bool state.
        /// </summary>
        event System.Action OnStopTriggerEnterFromRightAngle;
        event System.Action OnStopTriggerExit;
        event System.Action<bool> OnExpansionJointSensorActivated;
        event System.Action<bool> OnEmergencyArea;
        event System.Action<bool> OnBladeDraggingActivated;
        event System.Action OnConeCollision;
        /// <summary>
        /// Same roof flag and change event as the camera and traffic perception contracts declare.
        /// </summary>
        event System.Action<bool> OnCeilingChanged;
        bool IsRoofed { get; }
        bool InARailway { get; }

        bool HasBusStopEntities { get; }
        /// <summary>
        /// A property, not a method, yielding the next bus stop descriptor.
        /// </summary>
        TellaDor.Services.Passengers.BusStopPassengersDescriptor GetNextBusStopEntity { get;}

        /// <summary>
        /// Each of the four bus stop events passes the descriptor of the stop concerned.
        /// </summary>
        event System.Action<TellaDor.Services.Passengers.BusStopPassengersDescriptor> OnBusStopDetected;
        event System.Action<TellaDor.Services.Passengers.BusStopPassengersDescriptor> OnBusStopMissing;
        event System.Action<TellaDor.Services.Passengers.BusStopPassengersDescriptor> OnBusStopNearby;
        event System.Action<TellaDor.Services.Passengers.BusStopPassengersDescriptor> OnBusStopEnter;

        bool IsProximityRadarSensorEnabled { get; }
        /// <summary>
        /// Maps an array of distances to an array of flags.
        /// </summary>
        bool[] HasEntitiesInThisDistances(float[] distances);
        bool HasAnyEntityInFrontOf(float distance);
    }

    public interface ITrafficPerceptionController
    {
        event System.Action<bool> OnCeilingChanged;
        bool IsRoofed { get; }
    }
}
