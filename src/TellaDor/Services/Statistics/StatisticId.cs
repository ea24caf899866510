/*
 * Closed catalogue of statistic descriptors: each public static instance pairs an id, a header
 * key, a display name, a locution key, a results-screen flag, a statistic type and a data-bus key,
 * plus an infraction id or a gear where the statistic needs one. The constructors are private, so
 * only this class defines entries. GetStatistics and StatisticsFilter.Reset build their lists by
 * passing this type to ReflectionUtils.GetAllPublicStaticFieldsInType. Several entries read the
 * same data-bus key and differ only in type or gear, as with the clutch counter and the clutch
 * timer.
 */
using System.Collections.Generic;

namespace TellaDor.Services.Statistics
{
    [System.Serializable]
    public class StatisticId
    {
        /// <summary>
        /// Counter is used by GearNumberOfChanges and MassLoaded, ActiveCounter by Clutches and
        /// CargosMoved, InfractionCounter only by WrongGearShifts, and ValueTimer by the gear
        /// timers and BrakeInMovement; ActiveTimer goes mostly to pedal entries and EndExercise to
        /// totals such as fuel, distance and unloaded material.
        /// </summary>
        public enum StatisticsType
        {
            Counter,
            ActiveCounter,
            InfractionCounter,
            EndExercise,
            ActiveTimer,
            ValueTimer
        }

        /// <summary>
        /// Placeholder gear for entries that are not gear timers; 99 lies outside the gears used
        /// here, which run from -3 to 18.
        /// </summary>
        private const int NoneGear = 99;

        /// <summary>
        /// Numeric id, from 0 to 54 for the first block and 100 to 108 for later entries, so a new
        /// entry needs an id not yet taken.
        /// </summary>
        public int Id;
        /// <summary>
        /// Upper-case key such as GEARSHIFTS, kept apart from the readable Name.
        /// </summary>
        public string Header;
        public string Name;
        /// <summary>
        /// Empty for most entries; the two fuel-consumption entries share the same key.
        /// </summary>
        public string LocutionKey;
        /// <summary>
        /// True only for CargosMoved and CollisionAccelerationAverage.
        /// </summary>
        public bool InResultsScreen;
        public StatisticsType StatistType;

        public DataBusKey DataBusId;
        /// <summary>
        /// None unless passed, which only WrongGearShifts does.
        /// </summary>
        public Infraction.InfractionId InfractionId;
        /// <summary>
        /// Gear a gear timer is tied to, or NoneGear; for GearBack2Time through Gear16Time it
        /// equals Id minus 18, but GearBack3Time (40) and Gear17Time and Gear18Time (43, 44) break
        /// that offset, so neither value can be derived from the other.
        /// </summary>
        public int GearId;

        /// <summary>
        /// Seven arguments select the primary constructor, which fills in InfractionId.None and
        /// NoneGear.
        /// </summary>
        public static StatisticId GearNumberOfChanges = new StatisticId(0, "GEARSHIFTS", "Gear shifts", "", false, StatisticsType.Counter, DataBusKey.Gear);
        /// <summary>
        /// Shares DataBusKey.ClutchPedal with ClutchTime; the two differ only in statistic type.
        /// </summary>
        public static StatisticId Clutches = new StatisticId(1, "CLUTCHES", "Clutches", "", false, StatisticsType.ActiveCounter, DataBusKey.ClutchPedal);
        /// <summary>
        /// Only entry with an infraction id; its GearId stays NoneGear.
        /// </summary>
        public static StatisticId WrongGearShifts = new StatisticId(2, "WRONG_GEARSHIFTS", "Wrong gear shifts", "", false, StatisticsType.InfractionCounter, DataBusKey.WrongGearShift, Infraction.InfractionId.WrongGearShift);
        /// <summary>
        /// Locution keys are set on most EndExercise totals but left empty for Emissions, Range and
        /// FuelRate.
        /// </summary>
        public static StatisticId AverageFuelConsumption = new StatisticId(3, "FUEL_CONSUMPTION", "Average Fuel Consumption", "Locution_0459", false, StatisticsType.EndExercise, DataBusKey.AverageFuelConsumption);
        public static StatisticId AverageSpeed = new StatisticId(4, "SPEED", "Average Speed", "Locution_0460", false, StatisticsType.EndExercise, DataBusKey.AverageVelocity);
        public static StatisticId DistanceTraveled = new StatisticId(5, "DISTANCE_TRAVELED", "Distance Traveled", "Locution_0457", false, StatisticsType.EndExercise, DataBusKey.DistanceTraveled);
        public static StatisticId DrivingTime = new StatisticId(6, "DRIVING_TIME", "Driving time", "Locution_0458", false, StatisticsType.EndExercise, DataBusKey.TimeTravelInMinutes);
        public static StatisticId Emissions = new StatisticId(7, "EMISSIONS", "Emissions", "", false, StatisticsType.EndExercise, DataBusKey.Emissions);
        public static StatisticId Range = new StatisticId(8, "RANGE", "Range", "", false, StatisticsType.EndExercise, DataBusKey.Range);
        public static StatisticId AccumulateEmissions = new StatisticId(9, "ACCUMULATE_EMISSIONS", "Accumulate emissions", "Locution_0456", false, StatisticsType.EndExercise, DataBusKey.AccumulateEmissions);
        public static StatisticId FuelRate = new StatisticId(10, "FUEL_RATE", "Fuel rate", "", false, StatisticsType.EndExercise, DataBusKey.FuelRate);
        public static StatisticId AccumulatedConsumption = new StatisticId(11, "ACCUMULATED_CONSUMPTION", "Accumulated consumption", "Locution_0709", false, StatisticsType.EndExercise, DataBusKey.AccumulatedConsumption);
        public static StatisticId SnowVol = new StatisticId(12, "SNOW_VOL", "Snow volume", "Locution_1122", false, StatisticsType.EndExercise, DataBusKey.SnowVolumeAccumulated);
        /// <summary>
        /// Start of the pedal timers, each an ActiveTimer on one pedal key.
        /// </summary>
        public static StatisticId GasTime = new StatisticId(13, "GAS_TIME", "Gas time", "", false, StatisticsType.ActiveTimer, DataBusKey.GasPedal);
        public static StatisticId ClutchTime = new StatisticId(14, "CLUTCH_TIME", "Clutch time", "", false, StatisticsType.ActiveTimer, DataBusKey.ClutchPedal);
        public static StatisticId BrakeTime = new StatisticId(15, "BRAKE_TIME", "Brake time", "", false, StatisticsType.ActiveTimer, DataBusKey.BrakePedal);
        /// <summary>
        /// Negative gears are passed by name so the value reaches gearId; GearBack2Time gets GearId
        /// -2.
        /// </summary>
        public static StatisticId GearBack2Time = new StatisticId(16, "GEAR_BACK_2_TIME", "Gear back 2 Time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, gearId: -2);
        public static StatisticId GearBack1Time = new StatisticId(17, "GEAR_BACK_1_TIME", "Gear back 1 Time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, gearId: -1);
        /// <summary>
        /// The literal 0 binds to the int gearId overload rather than to the InfractionId
        /// parameter, because an exact int match beats the zero-to-enum conversion, so Gear0Time
        /// gets GearId 0 and InfractionId None.
        /// </summary>
        public static StatisticId Gear0Time = new StatisticId(18, "GEAR_0_TIME", "Gear 0 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 0);
        public static StatisticId Gear1Time = new StatisticId(19, "GEAR_1_TIME", "Gear 1 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 1);
        public static StatisticId Gear2Time = new StatisticId(20, "GEAR_2_TIME", "Gear 2 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 2);
        public static StatisticId Gear3Time = new StatisticId(21, "GEAR_3_TIME", "Gear 3 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 3);
        public static StatisticId Gear4Time = new StatisticId(22, "GEAR_4_TIME", "Gear 4 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 4);
        public static StatisticId Gear5Time = new StatisticId(23, "GEAR_5_TIME", "Gear 5 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 5);
        public static StatisticId Gear6Time = new StatisticId(24, "GEAR_6_TIME", "Gear 6 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 6);
        public static StatisticId Gear7Time = new StatisticId(25, "GEAR_7_TIME", "Gear 7 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 7);
        public static StatisticId Gear8Time = new StatisticId(26, "GEAR_8_TIME", "Gear 8 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 8);
        public static StatisticId Gear9Time = new StatisticId(27, "GEAR_9_TIME", "Gear 9 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 9);
        public static StatisticId Gear10Time = new StatisticId(28, "GEAR_10_TIME", "Gear 10 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 10);
        public static StatisticId Gear11Time = new StatisticId(29, "GEAR_11_TIME", "Gear 11 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 11);
        public static StatisticId Gear12Time = new StatisticId(30, "GEAR_12_TIME", "Gear 12 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 12);
        public static StatisticId Gear13Time = new StatisticId(31, "GEAR_13_TIME", "Gear 13 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 13);
        public static StatisticId Gear14Time = new StatisticId(32, "GEAR_14_TIME", "Gear 14 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 14);
        public static StatisticId Gear15Time = new StatisticId(33, "GEAR_15_TIME", "Gear 15 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 15);
        public static StatisticId Gear16Time = new StatisticId(34, "GEAR_16_TIME", "Gear 16 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 16);
        /// <summary>
        /// Unloaded-material totals continue at ids 35 to 39 after the gear timers.
        /// </summary>
        public static StatisticId SandUnloadedInGround = new StatisticId(35, "SAND_GRO", "Sand unloaded in ground", "Locution_1112", false, StatisticsType.EndExercise, DataBusKey.SandUnloadedOnGround);
        public static StatisticId SandUnloadedInDumper = new StatisticId(36, "SAND_DUM", "Sand unloaded in dumper", "Locution_1114", false, StatisticsType.EndExercise, DataBusKey.SandUnloadedOnDumper);
        public static StatisticId RockUnloadedInGround = new StatisticId(37, "ROCK_GRO", "Rock unloaded in ground", "Locution_1111", false, StatisticsType.EndExercise, DataBusKey.RocksUnloadedOnGround);
        public static StatisticId RockUnloadedInDumper = new StatisticId(38, "ROCK_DUM", "Rock unloaded in dumper", "Locution_1113", false, StatisticsType.EndExercise, DataBusKey.RocksUnloadedOnDumper);
        public static StatisticId MaterialUnloadedInCrusher = new StatisticId(39, "MAT_CRU", "Material unloaded in crusher", "Locution_1115", false, StatisticsType.EndExercise, DataBusKey.MaterialUnloadedOnCrusher);
        /// <summary>
        /// Declared after the forward gears with id 40, so ids do not follow gear order.
        /// </summary>
        public static StatisticId GearBack3Time = new StatisticId(40, "GEAR_BACK_3_TIME", "Gear back 3 Time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, gearId: -3);
        public static StatisticId MaxPitching = new StatisticId(41, "MAX_PITCHING", "Max pitching", "", false, StatisticsType.EndExercise, DataBusKey.MaxPitching);
        public static StatisticId MaxRolling = new StatisticId(42, "MAX_ROLLING", "Max rolling", "", false, StatisticsType.EndExercise, DataBusKey.MaxRolling);
        /// <summary>
        /// Gears 17 and 18 take ids 43 and 44, outside the 18-offset block of the other forward
        /// gears.
        /// </summary>
        public static StatisticId Gear17Time = new StatisticId(43, "GEAR_17_TIME", "Gear 17 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 17);
        public static StatisticId Gear18Time = new StatisticId(44, "GEAR_18_TIME", "Gear 18 time", "", false, StatisticsType.ValueTimer, DataBusKey.Gear, 18);
        /// <summary>
        /// An ActiveTimer on the cruise-control speed key rather than on a pedal.
        /// </summary>
        public static StatisticId CruiseSpeed = new StatisticId(45, "CRUISE_CONTROL_SPEED", "Cruise Control Speed", "", false, StatisticsType.ActiveTimer, DataBusKey.CruiseControlSpeed);
        /// <summary>
        /// Reuses the locution key of AverageFuelConsumption while reading a separate
        /// liters-per-hour data-bus key.
        /// </summary>
        public static StatisticId AverageFuelConsumptionInLitersPerHour = new StatisticId(46, "FUEL_CONSUMPTION_L/H", "Average Fuel Consumption in liters per hour", "Locution_0459", false, StatisticsType.EndExercise, DataBusKey.AverageFuelConsumptionInLitersPerHour);
        public static StatisticId EngineIdle = new StatisticId(47, "ENGINE_IDLE", "Engine Idle", "", false, StatisticsType.ActiveTimer, DataBusKey.EngineIdle);
        public static StatisticId EngineInertia = new StatisticId(48, "ENGINE_INERTIA", "Engine Inertia", "", false, StatisticsType.ActiveTimer, DataBusKey.EngineInertia);
        public static StatisticId RetarderPedalTime = new StatisticId(49, "RETARDER_TIME", "Retarder pedal time", "", false, StatisticsType.ActiveTimer, DataBusKey.RetarderPedal);
        public static StatisticId AverageLoadPercent = new StatisticId(50, "AVERAGE_LOAD_PERCENT", "Average Load Percent", "", false, StatisticsType.EndExercise, DataBusKey.AverageLoadPercent);
        public static StatisticId LeftTrackPedalTime = new StatisticId(51, "LEFT_TRACK_TIME", "Left track Pedal Time", "", false, StatisticsType.ActiveTimer, DataBusKey.LeftTrackPedal);
        public static StatisticId RightTrackPedalTime = new StatisticId(52, "RIGHT_TRACK_TIME", "Right track Pedal Time", "", false, StatisticsType.ActiveTimer, DataBusKey.RightTrackPedal);
        public static StatisticId OpenBucketPedalTime = new StatisticId(53, "OPEN_BUCKET_TIME", "Open bucket Pedal Time", "", false, StatisticsType.ActiveTimer, DataBusKey.OpenBucketPedal);
        public static StatisticId CloseBucketPedalTime = new StatisticId(54, "CLOSE_BUCKET_TIME", "Close bucket Pedal Time", "", false, StatisticsType.ActiveTimer, DataBusKey.CloseBucketPedal);
        /// <summary>
        /// Ids jump from 54 to 100 here; CargosMoved is also one of only two entries shown on the
        /// results screen.
        /// </summary>
        public static StatisticId CargosMoved = new StatisticId(100, "CARGOS_MOVED", "Cargos Moved", "Locution_1523", true, StatisticsType.ActiveCounter, DataBusKey.CargosMoved);
        public static StatisticId HandBrakeTime = new StatisticId(101, "HAND_BRAKE_TIME", "Hand brake time", "", false, StatisticsType.ActiveTimer, DataBusKey.HandBrakeRaw);
        public static StatisticId InchingPedalTime = new StatisticId(102, "INCHING_PEDAL_TIME", "Inching Pedal time", "", false, StatisticsType.ActiveTimer, DataBusKey.InchingPedal);
        /// <summary>
        /// Counter type like GearNumberOfChanges, unlike the unloaded-material entries, which are
        /// EndExercise totals.
        /// </summary>
        public static StatisticId MassLoaded = new StatisticId(103, "MASS_LOADED", "Mass loaded", "", false, StatisticsType.Counter, DataBusKey.MassLoaded);
        public static StatisticId DeadManPedalTime = new StatisticId(104, "DEADMAN_PEDAL_TIME", "DeadMan Pedal time", "", false, StatisticsType.ActiveTimer, DataBusKey.DeadmanPedal);
        public static StatisticId LiftTotalDisplacement = new StatisticId(105, "LIFT_DISPLACEMENT", "Lift Displacement", "", false, StatisticsType.EndExercise, DataBusKey.LiftDisplacement);
        public static StatisticId DirectiveWheelEuler = new StatisticId(106, "DIRECTIVE_WHEEL_EULER", "Directive wheel angle", "", false, StatisticsType.EndExercise, DataBusKey.WheelDeltaAngle);
        /// <summary>
        /// The other entry with InResultsScreen set.
        /// </summary>
        public static StatisticId CollisionAccelerationAverage = new StatisticId(107, "COLLISION_ACCELERATION_AVERAGE", "Collision Acceleration Average", "", true, StatisticsType.EndExercise, DataBusKey.CollisionAccelerationAverage);
        /// <summary>
        /// ValueTimer without a gear id, so its GearId is NoneGear, unlike every other ValueTimer
        /// entry.
        /// </summary>
        public static StatisticId BrakeInMovement = new StatisticId(108, "BRAKE_IN_MOVEMENT", "Brake In Movement", "", false, StatisticsType.ValueTimer, DataBusKey.BrakeInMovement);

        /// <summary>
        /// Primary constructor: the optional parameters let the seven-argument form default to no
        /// infraction and NoneGear.
        /// </summary>
        private StatisticId(int id, string header, string name, string locutionKey, bool inResultsScreen, StatisticsType statisticsType, DataBusKey dataBusKey, Infraction.InfractionId infractionId = Infraction.InfractionId.None, int gearId = NoneGear)
        {
            this.Id = id;
            this.Header = header;
            this.Name = name;
            this.LocutionKey = locutionKey;
            this.InResultsScreen = inResultsScreen;
            this.StatistType = statisticsType;
            this.DataBusId = dataBusKey;
            this.InfractionId = infractionId;
            this.GearId = gearId;
        }

        /// <summary>
        /// Forwards an explicit infraction with NoneGear.
        /// </summary>
        private StatisticId(int id, string header, string name, string locutionKey, bool inResultsScreen, StatisticsType statisticsType, DataBusKey dataBusKey, Infraction.InfractionId infractionId) : this(id, header, name, locutionKey, inResultsScreen, statisticsType, dataBusKey, infractionId, NoneGear) { }

        /// <summary>
        /// Forwards a gear with no infraction; chosen for int gear arguments, including a literal
        /// 0.
        /// </summary>
        private StatisticId(int id, string header, string name, string locutionKey, bool inResultsScreen, StatisticsType statisticsType, DataBusKey dataBusKey, int gearId) : this(id, header, name, locutionKey, inResultsScreen, statisticsType, dataBusKey, Infraction.InfractionId.None, gearId) { }

        /// <summary>
        /// Returns the list ReflectionUtils.GetAllPublicStaticFieldsInType builds for this type,
        /// the same call StatisticsFilter.Reset makes.
        /// </summary>
        public static List<StatisticId> GetStatistics()
        {
            return global::ReflectionUtils.GetAllPublicStaticFieldsInType<StatisticId>();
        }
    }
}
