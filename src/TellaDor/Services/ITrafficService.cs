/*
 * Traffic scene service that spawns and releases traffic vehicles, crossing entities and scripted
 * hazards by difficulty, distance, time or lane, and clears traffic. It exposes the factory,
 * spawner and main manager, and raises events for spawns, lane changes, stops, traffic lights and
 * nearby vehicles. It is also IRebootable.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using VehicleFactory;
using LaneInfo = TSLaneInfo;

namespace TellaDor.Services
{
    public interface ITrafficService : ISceneService, IRebootable
    {

        event System.Action OnTrafficCleared;
        event System.Action OnCrossingEntityCleared;

        bool TrafficIntensityLocked { get; set; }
        /// <summary>
        /// This float property shares its name with the TrafficIntensity enum in the same
        /// namespace; OnTrafficIntensityChanged reports the float.
        /// </summary>
        float TrafficIntensity { get; set; }

        void ClearTraffic();
        void ClearCrossingEntities();

        float GetUserLaneSpeed();
        bool GetOppDirLane();


        event System.Action<TCrossingEntityType> OnCrossingEntitySpawned;
        event System.Action OnSpawnAccident;
        event System.Action OnSpawnBrokenCar;
        event System.Action<TVehicleType> OnVehicledSpawned;
        event System.Action<float> OnTrafficIntensityChanged;
        event System.Action OnVehicleOvertakingSpawned;
        event System.Action OnTrafficJamCreated;
        event System.Action<TArmyExplosionEvents> OnArmyExplosionSpawned;
        event System.Action OnSpawnBarricade;
        event System.Action OnSpawnAmbush;

        void SpawnAccidentByDifficulty(TDifficulty diff);
        void SpawnBrokenCarByDifficulty(TDifficulty diff);
        void SpawnAccidentByDistance(float distance);
        void SpawnBrokenCarByDistance(float distance);
        /// <summary>
        /// Both results are nullable out parameters, so a caller must check HasValue before reading
        /// Value, or an InvalidOperationException is thrown.
        /// </summary>
        void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation);

        void SpawnBarricadeByDifficulty(TDifficulty diff);
        void SpawnAmbushByDifficulty(TDifficulty diff);


        /// <summary>
        /// Defaults to a car and 5; returns a bool, unlike the distance-based spawns, which return
        /// nothing.
        /// </summary>
        bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5f);
        /// <summary>
        /// Defaults to a distance of 10 and a non-emergency car.
        /// </summary>
        void SpawnVehicleByDistance(TrafficVehicleInfo.Id vehicleId, float distance = 10f, bool isEmergencyCar = false);
        /// <summary>
        /// Defaults to a pedestrian at distance 50; the difficulty overload below defaults to a
        /// pedestrian at Easy.
        /// </summary>
        void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50f);
        void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy);

        /// <summary>
        /// SpawnTrafficEntity has six overloads: by TSLaneInfo.VehicleType with a lane, optionally
        /// returning the entity or also taking position, rotation and point index; two iterator
        /// forms by TrafficVehicleInfo.Id; and one taking an existing TSTrafficAI.
        /// </summary>
        void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex);

        void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity);

        void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, Vector3 pos, Quaternion rot, int laneIndex, int pointIndex, out TSTrafficAI entity);

        /// <summary>
        /// Hands the entity back through CoroutineResult instead of an out parameter, because a C#
        /// iterator method cannot take out parameters.
        /// </summary>
        IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, int laneindex, CoroutineResult<TSTrafficAI> output);

        IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, Vector3 pos, Quaternion rot, int laneindex, int pointIndex, CoroutineResult<TSTrafficAI> output);

        /// <summary>
        /// Takes a TSTrafficAI, the type that the out and CoroutineResult spawn forms yield.
        /// </summary>
        void ReleaseTrafficEntity(TSTrafficAI entity);

        void SpawnTrainInLevelCrossing();

        void SpawnVehicleForOvertaking(float obstacleDistance);
        void SpawnSlowVehicle(float obstacleDistance);


        /// <summary>
        /// Defaults to suspiciousVehicle at Easy.
        /// </summary>
        void SpawnArmyExplosionEventByDifficulty(TArmyExplosionEvents cEvent = TArmyExplosionEvents.suspiciousVehicle, TDifficulty diff = TDifficulty.Easy);

        void CreateTrafficJam();

        /// <summary>
        /// Settable, so the vehicle factory can be replaced from outside.
        /// </summary>
        ITrafficVehicleFactoryService FactoryService { get; set; }
        JALTALORTrafficSpawner TrafficSpawner { get; }
        TSMainManager TsMainManager { get; }

        TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane);

        event System.Action<TSLaneInfo> OnUserLaneChange;

        /// <summary>
        /// The stop events and the traffic-light events follow the same watched, crossed and
        /// finished set, each passing the stop point or light concerned.
        /// </summary>
        event System.Action<TSPoints> PlacedInPriorityNode;
        event System.Action<TSPoints> StopWatched;
        event System.Action<TSPoints> StopCrossed;

        event System.Action<TSPoints> StopFinished;

        event System.Action<TSTrafficLight> TrafficLightWatched;
        event System.Action<TSTrafficLight> TrafficLightCrossed;
        event System.Action<TSTrafficLight> TrafficLightFinished;

        event System.Action<LaneInfo> NewNodeReached;
        event System.Action<LaneInfo> UpdatedLaneInfo;
        event System.Action<VehicleAroundEventsArg> VehicleBehind;

        LaneInfo CurrentLaneInfo();

        void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex);
    }


    /// <summary>
    /// pedestrian is 0, so default(TVehicleType) is pedestrian; that is why SpawnVehicleByTime
    /// names car (3) explicitly.
    /// </summary>
    public enum TVehicleType
    {
        pedestrian,
        bicicle,
        bike,
        car,
        rigidtruck,
        bus,
        emergency,
    }
    /// <summary>
    /// Casting between this enum and TVehicleType by number mismatches: 2 is bicycle here but bike
    /// in TVehicleType.
    /// </summary>
    public enum TCrossingEntityType
    {
        pedestrian,
        animal,
        bicycle,
        tornado,
        dog,
        horse,
        cow,
        pig
    }
}
