/*
 * Turns instructor traffic input codes into calls on the traffic service, and keeps two pieces of
 * state that shape those calls: the current obstacle difficulty and the current traffic intensity.
 * Spawn actions read the difficulty when they fire, and either pass it to the service or turn it
 * into a spawn distance through distancesToDifficulty. Difficulty changes are also sent to the
 * server as a CrossingSpawnDistanceNetMessage, while intensity changes are written to the service
 * as a fraction from the trafficIntensity table. Init must run before any action fires, because it
 * builds both the delegates and those tables.
 */
using Zenject;

using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using VehicleFactory;

public class TrafficInput : BasicPIInputProxy {
  [Inject]
  private ITrafficService trafficService;
  [Inject]
  private INetworkMessageService netService;

  /// <summary>
  /// Spawn distance per difficulty: Hard 30, Medium 50, Easy 100. Every TDifficulty value that can
  /// become current must be a key here, because the actions and SetObstacleDifficulty index the
  /// table directly and a missing key throws KeyNotFoundException.
  /// </summary>
  private Dictionary<TDifficulty, float> distancesToDifficulty;

  /// <summary>
  /// Fraction written to trafficService.TrafficIntensity for each level, from 0 for None to 1 for
  /// Many; as with the distances, a level with no entry would throw on lookup.
  /// </summary>
  private Dictionary<TrafficIntensity, float> trafficIntensity;
  /// <summary>
  /// Not assigned at declaration, so it holds the enum's zero value until SetTrafficIntensity runs.
  /// </summary>
  private TrafficIntensity currentTrafficIntensity;
  /// <summary>
  /// Starts at Medium, so spawns use the 50 distance until the instructor changes the difficulty.
  /// </summary>
  private TDifficulty currentObstacleDifficulty = TDifficulty.Medium;

  #region Actions
  private Action trafficAccident, trafficBrokenCar,
    trafficEmcyCarAmbulance, trafficEmcyCarFiremen, trafficEmcyCarPolice,
    trafficPedestrian0, trafficAnimal, trafficDog, trafficHorse, trafficCow, trafficPig,
    trafficBicycle, trafficTwister,
    trafficIntensityNone, trafficIntensityLow, trafficIntensityMid, trafficIntensityHigh,
    trafficObstacleDifficult, trafficObstacleEasy, trafficObstacleImmediate, trafficObstacleUp, trafficObstacleDown,
    trafficIntensityUp, trafficIntensityDown,
    trafficTrain,
    trafficOvertaking,
    trafficSlowVehicle,
    trafficJam, suspiciousVehicle, deadAnimal, barricade, ambush;

  #endregion

  protected override void Init()
  {
    #region  Action setup
    // Each lambda reads currentObstacleDifficulty when it is invoked, not when it is built, so a
    // difficulty change applies to every later spawn without rebuilding the delegates.
    trafficAccident = () => trafficService.SpawnAccidentByDifficulty(currentObstacleDifficulty);
    trafficBrokenCar = () => trafficService.SpawnBrokenCarByDifficulty(currentObstacleDifficulty);
    // Emergency vehicles use the mapped distance: Medium gives SpawnVehicleByDistance a distance
    // of 50, and Hard gives 30.
    trafficEmcyCarAmbulance = () => trafficService.SpawnVehicleByDistance(VehicleFactory.TrafficVehicleInfo.Id.Ambulance, distancesToDifficulty[currentObstacleDifficulty], true);
    trafficEmcyCarFiremen = () => trafficService.SpawnVehicleByDistance(VehicleFactory.TrafficVehicleInfo.Id.FiremanTruck, distancesToDifficulty[currentObstacleDifficulty], true);
    trafficEmcyCarPolice = () => trafficService.SpawnVehicleByDistance(VehicleFactory.TrafficVehicleInfo.Id.Police, distancesToDifficulty[currentObstacleDifficulty], true);
    trafficPedestrian0 = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.pedestrian, currentObstacleDifficulty);
    trafficAnimal = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.animal, currentObstacleDifficulty);
    trafficDog = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.dog, currentObstacleDifficulty);
    trafficHorse = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.horse, currentObstacleDifficulty);
    trafficCow = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.cow, currentObstacleDifficulty);
    trafficPig = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.pig, currentObstacleDifficulty);
    trafficBicycle = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.bicycle, currentObstacleDifficulty);
    trafficTwister = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.tornado, currentObstacleDifficulty);
    // Overtaking and slow-vehicle spawns also take the mapped distance rather than the difficulty
    // itself.
    trafficOvertaking = () => trafficService.SpawnVehicleForOvertaking(distancesToDifficulty[currentObstacleDifficulty]);
    trafficSlowVehicle = () => trafficService.SpawnSlowVehicle(distancesToDifficulty[currentObstacleDifficulty]);
    trafficJam = () => trafficService.CreateTrafficJam();
    suspiciousVehicle = () => trafficService.SpawnArmyExplosionEventByDifficulty(TArmyExplosionEvents.suspiciousVehicle, currentObstacleDifficulty);
    deadAnimal = () => trafficService.SpawnArmyExplosionEventByDifficulty(TArmyExplosionEvents.deadAnimal, currentObstacleDifficulty);
    barricade = () => trafficService.SpawnBarricadeByDifficulty(currentObstacleDifficulty);
    ambush = () => trafficService.SpawnAmbushByDifficulty(currentObstacleDifficulty);

    trafficIntensityNone = () => SetTrafficIntensity(TrafficIntensity.None);
    trafficIntensityLow = () => SetTrafficIntensity(TrafficIntensity.Few);
    trafficIntensityMid = () => SetTrafficIntensity(TrafficIntensity.Medium);
    trafficIntensityHigh = () => SetTrafficIntensity(TrafficIntensity.Many);

    // The DIFFICULT setter selects Medium and the IMMEDIATE setter selects Hard, as written here.
    trafficObstacleDifficult = () => SetObstacleDifficulty(TDifficulty.Medium);
    trafficObstacleEasy = () => SetObstacleDifficulty(TDifficulty.Easy);
    trafficObstacleImmediate = () => SetObstacleDifficulty(TDifficulty.Hard);
    // The relative steps compute the neighbouring value first and then go through
    // SetObstacleDifficulty, so a step at either end still resends the unchanged distance.
    trafficObstacleUp = () => SetObstacleDifficulty(GetNextObstacleDifficulty(true));
    trafficObstacleDown = () => SetObstacleDifficulty(GetNextObstacleDifficulty(false));

    trafficIntensityUp = () => SetTrafficIntensity(GetNextTrafficIntensity(true));
    trafficIntensityDown = () => SetTrafficIntensity(GetNextTrafficIntensity(false));

    trafficTrain = () => trafficService.SpawnTrainInLevelCrossing();

    // Registers the message type under PI_SPAWNDISTANCE, the same type that SetObstacleDifficulty
    // later sends to the server.
    netService.RegisterServerBroadcastOthers<CrossingSpawnDistanceNetMessage>(NetMessageType.PI_SPAWNDISTANCE); 

    #endregion

    // The tables are built after the lambdas are assigned; this order works because the lambdas
    // index the tables only when invoked.
    InitDataStructures();
  }

  private void InitDataStructures()
  {
    distancesToDifficulty = new Dictionary<TDifficulty, float>();
    distancesToDifficulty.Add(TDifficulty.Hard, 30);
    distancesToDifficulty.Add(TDifficulty.Medium, 50);
    distancesToDifficulty.Add(TDifficulty.Easy, 100);

    trafficIntensity = new Dictionary<TrafficIntensity, float>();
    // InvariantCulture makes the '.' in these strings parse as the decimal separator under any
    // current culture.
    trafficIntensity.Add(TrafficIntensity.None, float.Parse("0.00", System.Globalization.CultureInfo.InvariantCulture));
    trafficIntensity.Add(TrafficIntensity.Few, float.Parse("0.33", System.Globalization.CultureInfo.InvariantCulture));
    trafficIntensity.Add(TrafficIntensity.Medium, float.Parse("0.66", System.Globalization.CultureInfo.InvariantCulture));
    trafficIntensity.Add(TrafficIntensity.Many, float.Parse("1.00", System.Globalization.CultureInfo.InvariantCulture));
  }

  protected override bool IsReady() => trafficService.IsServiceReady;

  /// <summary>
  /// All codes are checked in a single Tick; the clear operations go straight to service method
  /// groups with no wrapper.
  /// </summary>
  protected override void Tick() {
    CheckInputAndDo((int) ActionControl.TRAFFIC_CLEAR, trafficService.ClearTraffic);
    CheckInputAndDo((int) ActionControl.CROSSING_ENTITY_CLEAR, trafficService.ClearCrossingEntities);
    CheckInputAndDo((int) ActionControl.TRAFFIC_ACCIDENT, trafficAccident);
    CheckInputAndDo((int) ActionControl.TRAFFIC_BROKEN_CAR, trafficBrokenCar);
    CheckInputAndDo((int) ActionControl.TRAFFIC_EMERGENCY_CAR_AMBULANCE, trafficEmcyCarAmbulance);
    CheckInputAndDo((int) ActionControl.TRAFFIC_EMERGENCY_CAR_FIREMEN, trafficEmcyCarFiremen);
    CheckInputAndDo((int) ActionControl.TRAFFIC_EMERGENCY_CAR_POLICE, trafficEmcyCarPolice);
    // PEDESTRIAN_0 spawns a pedestrian, while PEDESTRIAN_1 to PEDESTRIAN_5 map to the animal, dog,
    // horse, cow and pig crossing entities.
    CheckInputAndDo((int) ActionControl.TRAFFIC_PEDESTRIAN_0, trafficPedestrian0);
    CheckInputAndDo((int) ActionControl.TRAFFIC_PEDESTRIAN_1, trafficAnimal);
    CheckInputAndDo((int) ActionControl.TRAFFIC_PEDESTRIAN_2, trafficDog);
    CheckInputAndDo((int) ActionControl.TRAFFIC_PEDESTRIAN_3, trafficHorse);
    CheckInputAndDo((int) ActionControl.TRAFFIC_PEDESTRIAN_4, trafficCow);
    CheckInputAndDo((int) ActionControl.TRAFFIC_PEDESTRIAN_5, trafficPig);
    CheckInputAndDo((int) ActionControl.TRAFFIC_BICYCLE, trafficBicycle);
    CheckInputAndDo((int) ActionControl.TRAFFIC_TWISTER, trafficTwister);
    CheckInputAndDo((int) ActionControl.TRAFFIC_INTENSITY_NONE, trafficIntensityNone);
    CheckInputAndDo((int) ActionControl.TRAFFIC_INTENSITY_LOW, trafficIntensityLow);
    CheckInputAndDo((int) ActionControl.TRAFFIC_INTENSITY_MID, trafficIntensityMid);
    CheckInputAndDo((int) ActionControl.TRAFFIC_INTENSITY_HIGH, trafficIntensityHigh);
    CheckInputAndDo((int) ActionControl.TRAFFIC_OBSTACLE_DIFFICULT, trafficObstacleDifficult);
    CheckInputAndDo((int) ActionControl.TRAFFIC_OBSTACLE_EASY, trafficObstacleEasy);
    CheckInputAndDo((int) ActionControl.TRAFFIC_OBSTACLE_IMMEDIATE, trafficObstacleImmediate);
    CheckInputAndDo((int) ActionControl.TRAFFIC_OBSTACLE_DIFFICULT_DOWN, trafficObstacleDown);
    CheckInputAndDo((int) ActionControl.TRAFFIC_OBSTACLE_DIFFICULT_UP, trafficObstacleUp);
    CheckInputAndDo((int) ActionControl.TRAFFIC_INTENSITY_DOWN, trafficIntensityDown);
    CheckInputAndDo((int) ActionControl.TRAFFIC_INTENSITY_UP, trafficIntensityUp);
    CheckInputAndDo((int) ActionControl.TRAFFIC_TRAIN, trafficTrain);
    CheckInputAndDo((int) ActionControl.TRAFFIC_OVERTAKING, trafficOvertaking);
    CheckInputAndDo((int) ActionControl.TRAFFIC_SLOW_VEHICLE, trafficSlowVehicle);
    CheckInputAndDo((int) ActionControl.TRAFFIC_JAM, trafficJam);
    CheckInputAndDo((int) ActionControl.TRAFFIC_V_SUSPICIOUS, suspiciousVehicle);
    CheckInputAndDo((int) ActionControl.TRAFFIC_DEAD_ANIMAL, deadAnimal);
    CheckInputAndDo((int) ActionControl.TRAFFIC_BARRICADE, barricade);
    CheckInputAndDo((int) ActionControl.TRAFFIC_AMBUSH, ambush);
  }

  private void SetObstacleDifficulty(TDifficulty obstacleDifficulty)
  {
    currentObstacleDifficulty = obstacleDifficulty;
    // Sends the new difficulty's distance, for example 100 for Easy; the message goes out even
    // when the difficulty did not change.
    netService.ClientSendMessageToServer(NetMessageType.PI_SPAWNDISTANCE, new CrossingSpawnDistanceNetMessage(distancesToDifficulty[currentObstacleDifficulty]));
  }

  /// <summary>
  /// Steps the enum's underlying int by one and keeps the result only if Enum.IsDefined accepts it;
  /// otherwise it returns the current value, so stepping stops at either end and at any gap in the
  /// numbering. With values 0, 1 and 2, stepping up from 2 tests 3, finds it undefined and returns
  /// 2.
  /// </summary>
  private TDifficulty GetNextObstacleDifficulty(bool UpLevel)
  {
    TDifficulty result;
    if (UpLevel)
    {
      if (Enum.IsDefined(typeof(TDifficulty), (TDifficulty)((int)currentObstacleDifficulty + 1)))
      {
        result = currentObstacleDifficulty + 1;
        return result;
      }
    }
    else if (Enum.IsDefined(typeof(TDifficulty), (TDifficulty)((int)currentObstacleDifficulty - 1)))
    {
      result = currentObstacleDifficulty - 1;
      return result;
    }
    return currentObstacleDifficulty;
  }

  /// <summary>
  /// Applies the same clamped step of plus or minus one as GetNextObstacleDifficulty, this time to
  /// the traffic intensity enum.
  /// </summary>
  private TrafficIntensity GetNextTrafficIntensity(bool UpIntensity)
  {
    TrafficIntensity result;
    if (UpIntensity)
    {
      if (Enum.IsDefined(typeof(TrafficIntensity), (TrafficIntensity)((int)currentTrafficIntensity + 1)))
      {
        result = currentTrafficIntensity + 1;
        return result;
      }
    }
    else if (Enum.IsDefined(typeof(TrafficIntensity), (TrafficIntensity)((int)currentTrafficIntensity - 1)))
    {
      result = currentTrafficIntensity - 1;
      return result;
    }
    return currentTrafficIntensity;
  }

  /// <summary>
  /// Stores the level and writes its mapped fraction; for example, Medium sets the service's
  /// TrafficIntensity to 0.66.
  /// </summary>
  private void SetTrafficIntensity(TrafficIntensity intensity)
  {
    currentTrafficIntensity = intensity;
    trafficService.TrafficIntensity = trafficIntensity[intensity];
  }
}
