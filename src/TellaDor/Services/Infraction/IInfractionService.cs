using TellaDor.Services.WorkFlow;
using System;
using System.Collections.Generic;

/*
 *Fichero que alberga la interfaz para el servicio de infracciones
 */
namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// Scene-level service that counts infractions and keeps separate security and efficiency
    /// scores against configurable maximums.
    /// </summary>
    public interface IInfractionService : ISceneService
    {        
        /// <summary>
        /// Upper bounds for the two scores; the current totals are exposed read-only beside them.
        /// </summary>
        int SecurityMaxPoints { get; set; }
        int EfficiencyMaxPoints { get; set; }
        int SecurityCurrentPoints { get; }
        int EfficiencyCurrentPoints { get; }

        /// <summary>
        /// Devuolve la suma del numero de infracciones de un determinado tipo
        /// </summary>
        /// <param name="category">La categoria que se quiere filtrar para contar</param>        
        /// <returns>Numero de infracciones</returns>
        int Count(Category category);

        /// <summary>
        /// Devuelve el numero de infracciones de un determinado tipo
        /// </summary>
        /// <param name="id">La infraccion en concreto</param>
        /// <returns>Numero de ese tipo de infracciones</returns>
        int Count(InfractionId id);

        /// <summary>
        /// Registra un callback que se disparará con cada nueva infraccion
        /// </summary>
        /// <param name="callback">El callback que se ejecutara al detectar una nueva infraccion</param>
        void SubscribeAnyInfraction(Action<InfractionEventData> callback);

        /// <summary>
        /// Elimina el calback que se ejecuta al detectar una nueva infraccion
        /// </summary>
        /// <param name="callback">El callback que se quiere desregistrar del evento de nueva infraccion</param>
        void UnSubscribeAnyInfraction(Action<InfractionEventData> callback);

        /// <summary>
        /// Registra un callback que se disparará al cambiar los puntos de las infracciones
        /// </summary>
        /// <param name="onInfractionPoints">Calback a ejecutar al cambiar los puntos de las infracciones</param>
        void SubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints);

        /// <summary>
        /// Elimina el method provisto a la llamada de eventos que avisan de un cambio de los puntos de las infracciones 
        /// </summary>
        /// <param name="onInfractionPoints">Calback a eliminar</param>
        void UnSubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints);
        void SetDisplayInfractions(bool display);
        bool GetDisplayInfractions();
        List<InfractionEventData> GetInfractionList();
    }

    /// <summary>
    /// Every member has an explicit value, so renaming or reordering never changes an id. Values
    /// are not contiguous and not in ascending order (246 to 248 follow 259), so append new ids
    /// with unused values and never reuse one.
    /// </summary>
    public enum InfractionId
    {
        /// <summary>
        /// Zero is the default of any uninitialised InfractionId field, so it stands for no
        /// infraction.
        /// </summary>
        None = 0,
        WrongGearShift = 1,
        SecurityBelt = 3,
        Stalled = 6,
        Wiper = 15,
        HandBrake = 17,
        SkipBusStop = 20,
        BusPark = 22,
        PassengerBusError = 25,
        OpenDoor = 26,
        Clutch = 31,
        Collision = 32,
        TrafficVehicleCollision = 33,
        AnimalCollision = 36,
        PedestrianCollision = 37,
        BikeCollision = 38,
        DrivingLaneReserved = 40,
        DrivingInOppositeDirection = 45,
        BadRetarder = 47,
        OpenTrailer = 48,
        BusBadPosition = 49,
        FifthWheelError = 50,
        BreakDown = 52,
        PourSnowDown = 53,
        DrivingOnSnowWithoutShovel = 54,        
        LaneChange = 55,
        HittingExpansionJoints = 56,
        RemoveSnowWithoutEmergencyLights = 57,
        SpreadSaltWithoutEmergencyLights = 58,
        ExcessSpeedRemovingSnowToPlow = 59,
        PourSnowToAdjacentLanes = 60,
        PourSnowOnVehicles = 61,
        FreeAcceleration = 62,
        GearShiftAcceleration = 63,
        IgnitionWithKickstand = 65,
        DrivingWithoutSnowWithShovel = 66,
        PriorityNoRespectedInPedestrianCrossing = 83,
        PriorityNoRespected = 84,
        SpeedLimit = 93,
        TooSlow = 96,
        Offroad = 133,
        ConeCollision = 135,
        LightsInfractionBadSituation = 139,
        LightsInfractionMandatorySituation = 202,
        ExcessSpeedRemovingSnowToWedge = 216,
        RotaryLights = 217,
        Traction = 218,
        TransferBox = 219,
        Differential = 220,
        Chains = 221,
        Inclination = 222,
        RespectCyclist = 223,
        CollisionWithTrain = 249,
        DistanceExceededAtBusStop = 250,
        AggressiveDriving = 251,
        UnboardHandicappedNotDone = 252,
        BoardHandicappedNotDone = 255,
        UnboardPassengersNotDone = 256,
        BoardPassengersNotDone = 257,
        WrongGearShiftMX = 259,
        ToRunARailway = 246,
        StoppedInRailway = 247,
        ParkedInRailway = 248,
        ClimbRampBackwards = 235,
        DownRampForwards = 236,
        StoppedEngineWithElevatedFork = 238,
        StartingEngineWithActivatedTransmission = 239,
        ForkliftOperationsWithCargo = 240,
        DirectionChangeOnSlope = 241,
        DirectionChangedWithElevatedForks = 242,
        DriveWithLifterShifted = 243,
        ForbiddenEntry = 244,
        GasPedalExcess = 274,
        SpeedLimitExtremeWeather = 275,
        SpeedLimitModerateWeather = 276,
        SpeedLimitOnIcyTrack = 277,
        BrakeExtremeWeather = 278,
        BrakeOnIcyTrack = 279,
        SpeedLimitAquaplaning = 280,
        BrakeOnAquaplaning = 281,
        BrakingUphill = 282,
        OverRevolutionizedEngine = 283,
        ExtremeOverRevolutionizedEngine = 284,
        SpeedLimitCrash = 285,
        DrivingWithOverturnRisk = 286,
        AggresiveDrivingAGX = 287,
        AccelerateWithRetarder = 289,
        NotUseRetarderPedalDownhill = 290,
        WrongIgnition = 291,
        ExcavatorWrongIgnition = 292,
        NoDrivingLightsWhileDriving = 293,
        NoWorkingLightsWhileDriving = 294,
        CollisionWithTracks = 295,
        NotUseClaxonBeforeDriving = 296,
        NotUseClaxonBeforeIgnite = 297,
        MovingDumpWithHighRPM = 298,
        WrongDiggingOperation = 299,
        DrivingWithExcavatorArmExtended = 300,
        DrivingWithUnalignedCabin = 301,
        WrongDumperFillOperation = 302,
        ExcavatorUnloadingFromTooHigh = 303,
        LightsInTunnel = 304,
        ToRunARedLight = 305,
        InstructorCollision = 317,
        ToRunAStop = 350,
        ObstructionToEmergencyVehicles = 354,
        SettedSpeedLimit = 355,
        NeutralGearDriving = 356,
        OperatorsSecurityDistance = 357,
        Overturn = 358,
        WrongApproachToCrusher = 359,
        UnloadWhileMoving = 360,
        OperatorCollision = 361,
        DumperBucketCollision = 362,
        PowerLineCollisionInfraction = 363,
        NotUseRetarderDownhill = 364,
        DrivingWithBucketRaised = 365,
        ParkWithBucketRaised = 366,
        ToRunAStopWithTrigger = 367,
        UnloadInWrongPlace = 368,
        /// <summary>
        /// These ids sit far above the rest of the range, so they cannot clash with the three-digit
        /// ids.
        /// </summary>
        DrivingWithForkRaised = 100368,
        DamagedFurniture = 100369,
        DamagedLoad = 100370,
        /// <summary>
        /// Kept at 999, apart from the ordinary ids.
        /// </summary>
        Random = 999
    }

    /// <summary>
    /// Explicit 0 to 2 values keep Light, Medium and Heavy stable wherever they are stored as
    /// numbers.
    /// </summary>
    public enum UserVehicleType { Light = 0, Medium = 1, Heavy = 2 };
}
