/*
 * Central perception component for a vehicle. It gathers fourteen serialized sensors, wires them
 * to a ConsciousnessController's stimulus collections and exposes their readings through
 * IVehiclePerceptionController. Zenject's call to Inject drives setup: if no sensor is enabled,
 * the component switches itself off and stops there. Otherwise it initialises the consciousness,
 * then each sensor, fills sensorsList and registers with the orchestrator. After that, Update and
 * FinalizeInScene walk sensorsList, while most properties and events forward straight to a single
 * sensor's fields or delegates.
 */
using System;
using System.Collections.Generic;
using Perception.Sensor;
using Perception.Stimulus;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace Perception
{
    public class VehiclePerceptionController : MonoBehaviour, IVehiclePerceptionController, IFinalizeInScene
    {
        private ConsciousnessController consciousness;

        [SerializeField] private BlindSpotSensor blindSpotSensor;
        [SerializeField] private PrioritySensor prioritySensor;
        [SerializeField] private ParkingSensor parkingSensor;
        [SerializeField] private RoadSensor roadSensor;
        [SerializeField] private ProximitySensor proximitySensor;
        [SerializeField] private ExpansionJointSensor expansionJointSensor;
        [SerializeField] private PowerLineSensor powerLineSensor;
        [SerializeField] private StopTriggerSensor stopTriggerSensor; 
        [SerializeField] private BrakingAreaSensor breakAreaSensor;
        [SerializeField] private ConeSensor coneSensor;
        [SerializeField] private BusStopSensor busStopSensor;
        [SerializeField] private CeilingSensor ceilingSensor;
        [SerializeField] private RailwaySensor railwaySensor;
        [SerializeField] private ProximityRadarSensor proximityRadarSensor;

        /// <summary>
        /// Built only in Inject. It stays null when the component switched itself off; in that case
        /// the component is disabled and is not registered with the orchestrator.
        /// </summary>
        private List<SensorBase> sensorsList;

        /// <summary>
        /// Raised by ConeCollision each time the cone sensor reports a collision.
        /// </summary>
        public event Action OnConeCollision;

        /// <summary>
        /// Order matters here. SwitchOffIfNecessary reads the sensors' enabled flags before any
        /// sensor Init runs. consciousness.Init runs before InitSensors because the sensors are
        /// handed its stimulus collections. The list is filled after initialisation, and
        /// registration with the orchestrator comes last.
        /// </summary>
        [Inject]
        private void Inject(IVehicleService vehicleService, ITrafficService trafficService, IOrchestrator orchestrator)
        {
            consciousness = GetComponent<ConsciousnessController>();

            if (SwitchOffIfNecessary())
            {
                return;
            }

            sensorsList = new List<SensorBase>();
            consciousness.Init();
            InitSensors(vehicleService, trafficService);
            LoadSensorsInList();
            SubscribeToFlow(orchestrator);
        }

        /// <summary>
        /// The order of these calls is the order in which Update and FinalizeInScene reach the
        /// sensors.
        /// </summary>
        private void LoadSensorsInList()
        {
            sensorsList.Add(blindSpotSensor);
            sensorsList.Add(prioritySensor);
            sensorsList.Add(parkingSensor);
            sensorsList.Add(roadSensor);
            sensorsList.Add(expansionJointSensor);
            sensorsList.Add(proximitySensor);
            sensorsList.Add(powerLineSensor);
            sensorsList.Add(stopTriggerSensor);
            sensorsList.Add(breakAreaSensor);
            sensorsList.Add(coneSensor);
            sensorsList.Add(busStopSensor);
            sensorsList.Add(ceilingSensor);
            sensorsList.Add(railwaySensor);
            sensorsList.Add(proximityRadarSensor);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeFinalizeInScene(this);
        }

        /// <summary>
        /// Returns false as soon as any listed sensor is enabled. Otherwise it disables this
        /// component, destroys all child transforms and immediately destroys the
        /// ConsciousnessController, then returns true so that Inject skips all sensor setup.
        /// </summary>
        private bool SwitchOffIfNecessary()
        {
            if (IsPerceptionEnabled)
            {
                return false;
            }

            this.enabled = IsPerceptionEnabled;
            TransformUtils.DestroyAllChildrens(this.transform);

            DestroyImmediate(consciousness);
            return true;
        }

        /// <summary>
        /// Eight sensors receive the consciousness's sight stimuli. The priority sensor gets the
        /// signal, node and vehicle collections, and the road, bus-stop and radar sensors each get
        /// their own. The parking and ceiling sensors take no stimuli. The final line relays cone
        /// hits through OnConeCollision.
        /// </summary>
        private void InitSensors(IVehicleService vehicleService, ITrafficService trafficService)
        {
            parkingSensor.Init(vehicleService);

            roadSensor.Init(vehicleService, trafficService, consciousness.GetTrafficRoadStimuli());

            prioritySensor.Init(consciousness.GetTrafficSignalStimuli(), consciousness.GetTrafficNodeStimuli(), consciousness.GetTrafficVehicleStimuli());

            blindSpotSensor.Init(consciousness.GetSightStimuli());

            proximitySensor.Init(consciousness.GetSightStimuli());

            expansionJointSensor.Init(consciousness.GetSightStimuli(), vehicleService);

            powerLineSensor.Init(consciousness.GetSightStimuli());

            stopTriggerSensor.Init(consciousness.GetSightStimuli());

            breakAreaSensor.Init(consciousness.GetSightStimuli(), vehicleService);

            coneSensor.Init(consciousness.GetSightStimuli());

            busStopSensor.Init(consciousness.GetBusStopStimuli(), vehicleService);

            ceilingSensor.Init(this.gameObject, new Vector3(0, 3f, 0));

            railwaySensor.Init(consciousness.GetSightStimuli());

            proximityRadarSensor.Init(consciousness.GetRadarStimuli());

            coneSensor.ConeCollision += ConeCollision;
        }

        /// <summary>
        /// As far as this loop goes, every listed sensor is called each frame, whatever its enabled
        /// flag.
        /// </summary>
        public void Update()
        {
            foreach(var sensor in sensorsList)
            {
                sensor.Update();
            }
        }

        /// <summary>
        /// True when any of these thirteen flags is set. For example, with only the parking sensor
        /// enabled it is true, and Inject goes on with full setup.
        /// </summary>
        public bool IsPerceptionEnabled => IsBlindSpotSensorEnabled || IsParkingSensorEnabled || IsPrioritySensorEnabled || IsRoadSensorEnabled
            || IsProximitySensorEnabled || IsExpansionJointSensorEnabled || IsPowerLineSensorEnabled || IsBreakingAreaSensorEnabled
            || IsConeSensorEnabled || IsBusStopSensorEnabled || IsCeilingSensorEnabled || IsRailwaySensorEnabled || IsProximityRadarSensorEnabled;

        public bool IsBusStopSensorEnabled 
        { 
            get => busStopSensor.enabled;
            set => busStopSensor.enabled = value;
        }

        public bool IsExpansionJointSensorEnabled
        {
            get => expansionJointSensor.enabled;
            set => expansionJointSensor.enabled = value;
        }

        public bool IsConeSensorEnabled
        {
            get => coneSensor.enabled;
            set => coneSensor.enabled = value;
        }

        public bool IsPowerLineSensorEnabled
        {
            get => powerLineSensor.enabled;
            set => powerLineSensor.enabled = value;
        }

        public bool IsStopTriggerSensorEnabled
        {
            get => stopTriggerSensor.enabled;
            set => stopTriggerSensor.enabled = value;
        }

        public bool IsProximitySensorEnabled
        {
            get => proximitySensor.enabled;
            set => proximitySensor.enabled = value;
        }

        public bool IsBlindSpotSensorEnabled
        {
            get => blindSpotSensor.enabled; 
            set => blindSpotSensor.enabled = value;
        }

        public bool IsBreakingAreaSensorEnabled
        {
            get => breakAreaSensor.enabled;
            set => breakAreaSensor.enabled = value;
        }

        public bool IsCeilingSensorEnabled 
        { 
            get => ceilingSensor.enabled; 
            set => ceilingSensor.enabled = value; 
        }

        public bool IsRailwaySensorEnabled 
        { 
            get => railwaySensor.enabled; 
            set => railwaySensor.enabled = value; 
        }

        public bool IsProximityRadarSensorEnabled 
        { 
            get => proximityRadarSensor.enabled; 
            set => proximityRadarSensor.enabled = value; 
        }



        public bool IsEntityInBlindSpot => blindSpotSensor.detectedEntity;
        public bool IsEntityInBlindSpotOnTheLeft => blindSpotSensor.detectedOnTheLeft;
        public bool IsEntityInBlindSpotOnTheRight => blindSpotSensor.detectedOnTheRight;



        /// <summary>
        /// Unlike most sensors here, the priority and road sensors expose a read-only enabled flag
        /// through this class.
        /// </summary>
        public bool IsPrioritySensorEnabled => prioritySensor.enabled;

        public bool HasStop => prioritySensor.detectedStop;

        public PrioritySignalStimulus.IntersectionStatus CurrentStopStatus => prioritySensor.detectedStopStatus;

        public bool HasTrafficLight => prioritySensor.detectedTrafficLight;

        public TSTrafficLight.LightType TrafficLightColor => prioritySensor.detectedTrafficLightColor;

        public PrioritySignalStimulus.IntersectionStatus CurrentTrafficLightStatus => prioritySensor.detectedTrafficLightStatus;

        public bool HasRailway => prioritySensor.detectedRailwayStop;

        public bool HasSteppedOnReservedNode => prioritySensor.detectedVehicleReservedNode;

        public bool HasSteppedOnPedestrianCrossing => prioritySensor.detectedPedestrianReservedNode;

        public bool HasEmergencyVehicleBehind => prioritySensor.isEmergencyVehicleBehind;

        public float EmergencyVehicleDistance => prioritySensor.emergencyVehicleDistance;



        public bool IsRoadSensorEnabled => roadSensor.enabled;

        public bool IsInCorrectLane => roadSensor.correctLane;



        public bool IsParkingSensorEnabled { get => parkingSensor.enabled; set => parkingSensor.enabled = value; }
        public event Action<bool> OnParkingSensorActivated { add => parkingSensor.onActivation += value; remove => parkingSensor.onActivation -= value; }
        public bool IsParkingSensorActivated => parkingSensor.isActivated;
        public bool IsEntityInParkingSensor => parkingSensor.isEntity;
        public float LeftDistanceDetectedInParkingSensor => parkingSensor.minDistanceLeft;
        public float RightDistanceDetectedInParkingSensor => parkingSensor.minDistanceRight;
        public float DistanceDetectedInParkingSensor => parkingSensor.minDistance;
        public float RelativeDistanceDetectedInParkingSensor => parkingSensor.relativeDistance;
        /// <summary>
        /// The debug overlay prints this integer beside the left and right parking distances.
        /// </summary>
        public int ParkingSensorDistanceComparer => parkingSensor.leftRightComparer;

        public bool IsDrivingInOppositeDirection => roadSensor.isDrivingInOppositeDirection;
        public bool changeToLeftLane => roadSensor.changeToLeftLane;
        public bool changeToRightLane => roadSensor.changeToRightLane;
        public bool startCrossing => roadSensor.startCrossing;
        public bool isOnABridge => roadSensor.isBridge;
        public bool HasExpansionJointEntities => expansionJointSensor.ExpasionJointDetected;

        /// <summary>
        /// Relays the cone sensor's event to this controller's subscribers. The null check skips
        /// the call when no handler is attached, since invoking a null delegate throws.
        /// </summary>
        private void ConeCollision()
        {
            if(ObjectUtil.IsNotNull(OnConeCollision))
            {
                OnConeCollision();
            }
        }

        public bool HasPowerLineEntities => powerLineSensor.PowerLineDetected;
        /// <summary>
        /// Like the other forwarding events, this one stores handlers on the sensor's delegate
        /// rather than in this class, so the sensor invokes them and removal must go through the
        /// matching accessor.
        /// </summary>
        public event Action OnStopTriggerEnterFromRightAngle
        {
            add { stopTriggerSensor.onStopTriggerEnterFromRightAngle += value; }
            remove { stopTriggerSensor.onStopTriggerEnterFromRightAngle -= value; }
        }

        public event Action OnStopTriggerExit
        {
            add { stopTriggerSensor.onStopTriggerExit += value; }
            remove { stopTriggerSensor.onStopTriggerExit -= value; }
        }

        /// <summary>
        /// Arguments pass through unchanged to the proximity sensor; offset defaults to 0.
        /// </summary>
        public bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanceFromRight, float distanceFromLeft, float offset = 0f)
        {
            return proximitySensor.HasEntitiesOfTypesAround(entityTag, angle, distanceFromRight, distanceFromLeft, offset);
        }

        /// <summary>
        /// Passes this component's transform to the sensor as the reference for the query.
        /// </summary>
        public bool HasEntitiesOfTypesInLowerDistance(List<Tags> entityTag, float distance, float offset, float entityOffset)
        {
            return proximitySensor.HasEntitiesOfTypesInLowerDistance(entityTag, distance, offset, transform, entityOffset);
        }

        /// <summary>
        /// Returns false when proximitySensor is missing instead of querying it; the next method
        /// does the same.
        /// </summary>
        public bool HasEntitiesOfTypesInLowerDistanceInLayer(List<Tags> entityTag, float distance, float offset, float entityOffset, string layer)
        {
            if (ObjectUtil.IsNull(proximitySensor))
            {
                return false;
            }
            return proximitySensor.HasEntitiesOfTypesInLowerDistanceInLayer(entityTag, distance, offset, transform, entityOffset, layer);
        }

        public bool HasEntitiesOfTypesInLowerDistanceNotBehindInLayer(List<Tags> entityTag, float distance, float offset, float entityOffset, string layer)
        {
            if (ObjectUtil.IsNull(proximitySensor))
            {
                return false;
            }
            return proximitySensor.HasEntitiesOfTypesInLowerDistanceNotBehindInLayer(entityTag, distance, offset, transform, entityOffset, layer);
        }

        public event Action<bool> OnEmergencyArea
        {
            add { breakAreaSensor.OnVehicleDecelerating += value; }
            remove { breakAreaSensor.OnVehicleDecelerating -= value; }
        }

        public event Action<bool> OnExpansionJointSensorActivated
        {
            add { expansionJointSensor.OnActivation += value; }
            remove { expansionJointSensor.OnActivation -= value; }
        }

        public event Action<bool> OnBladeDraggingActivated
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Called once registered through SubscribeToFlow; forwards to each sensor in list order.
        /// </summary>
        public void FinalizeInScene()
        {
            foreach (var sensor in sensorsList)
            {
                sensor.FinalizeInScene();
            }
        }

        public event Action<BusStopPassengersDescriptor> OnBusStopNearby
        {
            add { busStopSensor.OnBusStopNearby += value; }
            remove { busStopSensor.OnBusStopNearby -= value; }
        }

        public event Action<BusStopPassengersDescriptor> OnBusStopDetected 
        { 
            add { busStopSensor.OnBusStopDetected += value; }
            remove { busStopSensor.OnBusStopDetected -= value; }
        }
        public event Action<BusStopPassengersDescriptor> OnBusStopMissing
        {
            add { busStopSensor.OnBusStopMissing += value; }
            remove { busStopSensor.OnBusStopMissing -= value; }
        }

        public event Action<BusStopPassengersDescriptor> OnBusStopEnter
        {
            add { busStopSensor.OnBusStopEnter += value; }
            remove { busStopSensor.OnBusStopEnter -= value; }
        }

        /// <summary>
        /// Explicit interface implementation, so it can only be reached through an
        /// IVehiclePerceptionController reference.
        /// </summary>
        bool IVehiclePerceptionController.HasBusStopEntities => busStopSensor.BusStopDetected;

        /// <summary>
        /// Each read calls GetNextBusStop on the sensor again rather than returning a stored value.
        /// </summary>
        public BusStopPassengersDescriptor GetNextBusStopEntity => busStopSensor.GetNextBusStop();

        public event Action<bool> OnCeilingChanged
        {
            add { ceilingSensor.onCeilingChanged += value; }
            remove { ceilingSensor.onCeilingChanged -= value; }
        }

        public bool IsRoofed => ceilingSensor.IsIn;

        public bool InARailway => railwaySensor.RailwayDetected;

        /// <summary>
        /// Both radar queries hand their argument to proximityRadarSensor and return its answer as
        /// is.
        /// </summary>
        public bool[] HasEntitiesInThisDistances(float[] distances)
        {
            return proximityRadarSensor.HasEntitiesInThisDistances(distances);
        }

        public bool HasAnyEntityInFrontOf(float distance)
        {
            return proximityRadarSensor.HasAnyEntityInFrontOf(distance);
        }
    }
}
