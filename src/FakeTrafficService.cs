/*
 * Implements ITrafficService without a traffic simulation behind it: query methods answer with
 * constants, IsServiceReady is true from the start, and InitializeInScene raises OnServiceReady
 * straight away so start-up code waiting on that event can proceed. The only state kept is a
 * cached reference to the scene's TSMainManager plus a few settable properties. The LaneInfo alias
 * makes LaneInfo and TSLaneInfo the same type, so members written with either name match the
 * interface.
 */
using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using VehicleFactory;
using LaneInfo = TSLaneInfo;

public class FakeTrafficService : ITrafficService
    {
        public void SetTrafficIntensity(float intensity)
        {
            throw new NotImplementedException();
        }

        public void ClearTraffic()
        {
            throw new NotImplementedException();
        }

        public void ClearCrossingEntities()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a constant 0 whatever the vehicle or lane state, so callers reading the user's
        /// lane speed always get zero.
        /// </summary>
        public float GetUserLaneSpeed()
        {
            return 0;
        }

        /// <summary>
        /// Constant true, so a caller branching on the opposite-direction lane always takes the
        /// true branch.
        /// </summary>
        public bool GetOppDirLane()
        {
            return true;
        }

        /// <summary>
        /// A literal, so every instance reports the same name.
        /// </summary>
        public string ServiceName { get { return "FakeTrafficService"; } }

        /// <summary>
        /// Ready from construction, before InitializeInScene has run, so a caller polling this flag
        /// never has to wait.
        /// </summary>
        public bool IsServiceReady { get { return true; } }

        public event ServiceReady OnServiceReady;
        /// <summary>
        /// Both add and remove throw NotSupportedException, so any code that subscribes to
        /// OnServiceFailed on this service fails at the subscription itself, and no failure is ever
        /// reported through this event.
        /// </summary>
        public event ServiceInitializationFailed OnServiceFailed { add { throw new System.NotSupportedException();} remove { throw new System.NotSupportedException(); } }

        /// <summary>
        /// Ignores the configuration and raises OnServiceReady synchronously, inside this call.
        /// With no subscriber the null check skips the raise, and the event is not raised again
        /// later, so handlers must be attached before this runs.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            
                // Signal when service is ready
                if (OnServiceReady != null) OnServiceReady(this);
        }

        /// <summary>
        /// No teardown on exercise end or scene finalisation: property values and the cached
        /// manager reference are kept. A manager destroyed with its scene is later detected by the
        /// TsMainManager getter's Unity null check.
        /// </summary>
        public void OnExerciseEndInScene()
        {
        }

        public void FinalizeInScene()
        {
            // Do nothing
        }

        /// <summary>
        /// Plain auto-properties: a value set here is stored and returned exactly as given, with no
        /// range check and without raising OnTrafficIntensityChanged.
        /// </summary>
        public bool TrafficIntensityLocked { get; set; }

        public float TrafficIntensity { get; set; }

        public event Action OnTrafficCleared;
        public event Action OnCrossingEntityCleared;
        public event Action<TCrossingEntityType> OnCrossingEntitySpawned;
        public event Action OnSpawnAccident;
        public event Action OnSpawnBrokenCar;
        public event Action<TVehicleType> OnVehicledSpawned;
        public event Action<float> OnTrafficIntensityChanged;
        public event Action<TSLaneInfo> OnUserLaneChange;
        public event Action<TSLaneInfo, int> OnUserStopSpot;
        public event Action<TSLaneInfo, int> OnUserStopNextNodeEnter;
        public event Action<TSTrafficLight, int> OnUserTrafficLightEnter;
        public event Action<TSTrafficLight, int> OnUSerTrafficLightNextNodeEnter;
        public event Action<TSLaneInfo, int> OnReservedNodeStep;
        public event Action<TSLaneInfo, int> OnUserYieldSpot;
        public event Action<TSLaneInfo, int> OnUserYieldNextNodeEnter;
        public event Action<TSPoints> PlacedInPriorityNode;
        public event Action<TSPoints> StopWatched;
        public event Action<TSPoints> StopCrossed;
        public event Action<TSPoints> StopFinished;
        public event Action<TSTrafficLight> TrafficLightWatched;
        public event Action<TSTrafficLight> TrafficLightCrossed;
        public event Action<TSTrafficLight> TrafficLightFinished;

        public event Action<LaneInfo> NewNodeReached;
        public event Action<VehicleAroundEventsArg> VehicleBehind;
        public void SpawnTrafficEntity(TSTrafficAI vehicleAi,int laneindex)
        {
            throw new NotImplementedException();
        }

        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, Vector3 pos, Quaternion rot, int laneIndex, int pointIndex, out TSTrafficAI entity)
        {
            throw new NotImplementedException();
        }

        public event Action<LaneInfo> UpdatedLaneInfo;
        public event Action OnVehicleOvertakingSpawned;
        public event Action OnTrafficJamCreated;
        public event Action<TArmyExplosionEvents> OnArmyExplosionSpawned;
        public event Action OnSpawnBarricade;
        public event Action OnSpawnAmbush;

        public void SpawnAccidentByDistance(float distance)
        {
            throw new System.NotImplementedException();
        }

        public void SpawnBrokenCarByDistance(float distance)
        {
            throw new System.NotImplementedException();
        }

        public void SpawnAccidentByDifficulty(TDifficulty diff)
        {
            throw new System.NotImplementedException();
        }

        public void SpawnBrokenCarByDifficulty(TDifficulty diff)
        {
            throw new System.NotImplementedException();
        }

        public void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation)
        {
            throw new System.NotImplementedException();
        }

        public void SpawnVehicleByDistance(TrafficVehicleInfo.Id vehicleId, float distance = 10, bool isEmergencyCar = false)
        {
            throw new System.NotImplementedException();
        }

        public void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50)
        {
            throw new System.NotImplementedException();
        }

        public void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy)
        {
            throw new System.NotImplementedException();
        }

        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex)
        {
            throw new NotImplementedException();
        }

        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex,out TSTrafficAI entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, int laneindex, CoroutineResult<TSTrafficAI> output)
        {
            throw new NotImplementedException();
        }

        public IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, Vector3 pos, Quaternion rot, int laneindex, int pointIndex, CoroutineResult<TSTrafficAI> output)
        {
            throw new NotImplementedException();
        }

        public void ReleaseTrafficEntity(TSTrafficAI entity)
        {
            throw new NotImplementedException();
        }

        public void SpawnSlowVehicle(float obstacleDistance)
        {
            throw new NotImplementedException();
        }

        public void CreateTrafficJam()
        {
            throw new NotImplementedException();
        }

        public JALTALORTrafficSpawner TrafficSpawner { get; private set; }

        /// <summary>
        /// Looks the manager up lazily and caches it. The test on _tsMainManager uses
        /// UnityEngine.Object's bool conversion, so a manager that has been destroyed counts as
        /// absent and triggers a fresh search.
        /// </summary>
        public TSMainManager TsMainManager
        {
            get
            {
                if (_tsMainManager) return _tsMainManager;
                // Returns and stores the first TSMainManager that FindObjectsOfType yields, which
                // covers only active objects. With several in the scene, the one picked depends on
                // search order. With none, null is returned without caching, so the scene is
                // searched again on the next read.
                foreach (var s in UnityEngine.Object.FindObjectsOfType<TSMainManager>())
                {
                    return _tsMainManager = s;
                }
                return null;
            }
        }

        public ITrafficVehicleFactoryService FactoryService { get; set; }

        public bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns null for every pair of lanes, so callers get the same answer as when no
        /// connector exists.
        /// </summary>
        public TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane)
        {
            return null;
        }

        public LaneInfo CurrentLaneInfo()
        {
            throw new NotImplementedException();
        }

        public void SpawnTrainInLevelCrossing()
        {
            throw new NotImplementedException();
        }


        public void SpawnVehicleForOvertaking(float obstacleDistance)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Explicit interface implementation, so Reboot is reachable only through an IRebootable
        /// reference and not as a public member of this class.
        /// </summary>
        System.Collections.IEnumerator IRebootable.Reboot()
        {
            throw new NotImplementedException();
        }

        public void SpawnSuspiciousVehicleByDifficulty(TDifficulty diff)
        {
            throw new NotImplementedException();
        }

        public void SpawnArmyExplosionEventByDifficulty(TArmyExplosionEvents cEvent = TArmyExplosionEvents.suspiciousVehicle, TDifficulty diff = TDifficulty.Easy)
        {
            throw new NotImplementedException();
        }

        public void SpawnBarricadeByDifficulty(TDifficulty diff)
        {
            throw new NotImplementedException();
        }

        public void SpawnAmbushByDifficulty(TDifficulty diff)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Backing field for TsMainManager; it stays null until the first lookup that finds a
        /// manager.
        /// </summary>
        private TSMainManager _tsMainManager;
    }
