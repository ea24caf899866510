/*
 * Builds a table that maps each TelemetryId number to a TelemetryData object bound to a given
 * IDataBusService, and hands out selections from that table. GetConfig first rebuilds the whole
 * table through LoadDefaultConfiguration. It then returns two lazy sequences: one chosen by the
 * filter's idsToAdd, or every entry when there is no filter, and one chosen by the idsToSend list
 * of the TelemetryToBabel argument. The table lives in one static field shared by all callers, so
 * each GetConfig call replaces the objects that later lookups return. GetDataForId reads the same
 * field, so it works only after GetConfig has run at least once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Every member is static and shares the single DefaultConfiguration table. Creating an
    /// instance gives no state of its own, and two callers in different places always see the same
    /// table, whichever one loaded it last.
    /// </summary>
    public class TelemetryConfig
    {
        /// <summary>
        /// Keyed by TelemetryId.Id values. It stays null until the first GetConfig and is replaced
        /// wholesale on every later GetConfig. The sequences GetConfig returns read this field
        /// lazily, so they see whichever table is current when they are first enumerated, not the
        /// one current when GetConfig returned.
        /// </summary>
        private static Dictionary<int, TelemetryData> DefaultConfiguration;

        /// <summary>
        /// Both outputs are deferred iterator sequences, so nothing is selected when this method
        /// returns, only when a caller enumerates them. Example: call GetConfig with service A,
        /// call it again with service B, then start enumerating the first call's telemetryData. The
        /// entries come from the table built for B, because the iterator body reads the field on
        /// its first MoveNext.
        /// </summary>
        public static void GetConfig(IDataBusService busService, TelemetryFilter filter, TelemetryToBabel babelids,
            out IEnumerable<TelemetryData> telemetryData, out IEnumerable<TelemetryData> babelTelemetryData)
        {
            // Rebuilding runs unconditionally, using the busService passed here. Every
            // TelemetryData handed out earlier is dropped from the table and fresh objects take
            // its place, even when busService is the same instance as last time. A reference kept
            // from a previous call is therefore no longer the one GetDataForId returns.
            LoadDefaultConfiguration(busService);

            // With a filter, only the ids in filter.idsToAdd that also have a table entry are
            // returned. Without one, the whole table is returned. The two cases are not
            // interchangeable: a filter whose idsToAdd is empty yields no entries, while a missing
            // filter yields every entry.
            telemetryData = ObjectUtil.IsNotNull(filter)
                ? CurrentEntries(filter.idsToAdd)
                : CurrentValues();

            // This list is chosen purely by id from babelids.idsToSend. An entry built without a
            // BabelSignal argument is still returned if its id is listed, and an entry built with
            // one is left out if its id is not. The filter plays no part here, so the two outputs
            // can overlap or differ freely.
            babelTelemetryData = CurrentEntries(babelids.idsToSend);
        }

        /// <summary>
        /// Yields the table entries whose keys appear in ids, in the table's own key order rather
        /// than in the order of ids. Intersect drops duplicates and ids that have no entry. For
        /// example, ids holding one valid id twice plus one id that no entry uses yields that
        /// single entry once. A null ids argument makes Intersect throw, but only when the sequence
        /// is first enumerated, because this is an iterator.
        /// </summary>
        private static IEnumerable<TelemetryData> CurrentEntries(IEnumerable<int> ids)
        {
            // Keys is the first operand, so order and distinctness come from the table. Within one
            // load, every key that reaches the indexer below came from that table's own Keys, so
            // the lookup finds it.
            foreach (int id in DefaultConfiguration.Keys.Intersect(ids))
                yield return DefaultConfiguration[id];
        }

        /// <summary>
        /// Yields every entry in the table's enumeration order. Like CurrentEntries it is an
        /// iterator, so the Values collection is taken from whichever table the field holds at the
        /// first MoveNext, not at the time of the call.
        /// </summary>
        private static IEnumerable<TelemetryData> CurrentValues()
        {
            foreach (TelemetryData data in DefaultConfiguration.Values)
                yield return data;
        }

        /// <summary>
        /// Looks up id.Id directly in the current table. GetConfig must have run first, because the
        /// field is null before that and the access throws. An id with no entry makes the indexer
        /// throw KeyNotFoundException. The object returned belongs to the current load and is
        /// replaced by a new one on the next GetConfig.
        /// </summary>
        public static TelemetryData GetDataForId(TelemetryId id)
        {
            return DefaultConfiguration[id.Id];
        }

        /// <summary>
        /// Rebuilds the table from scratch, creating one object per entry with busService passed
        /// into each. Dictionary.Add throws ArgumentException on a key that is already present, so
        /// each TelemetryId used here must have a distinct Id. Entries may share a DataBusKey or a
        /// BabelSignal, but never a key. The new dictionary is stored in the field before the Adds
        /// run, so a throw partway leaves the field holding only the entries added up to that
        /// point.
        /// </summary>
        private static void LoadDefaultConfiguration(IDataBusService busService)
        {
            // Clear empties the old dictionary object itself, not just the field's reference to
            // it. An enumeration of an earlier result that is still in progress therefore sees its
            // collection modified and throws on its next step. Finish enumerating earlier results
            // before calling GetConfig again.
            if (ObjectUtil.IsNotNull(DefaultConfiguration))
            {
                DefaultConfiguration.Clear();
                DefaultConfiguration = null;
            }

            DefaultConfiguration = new Dictionary<int, TelemetryData>();

            // Vector3 entries give a label string with three names separated by semicolons, one
            // for each component, where scalar entries give a single name. LocalAcceleration
            // further down follows the same pattern with its own three names.
            DefaultConfiguration.Add(TelemetryId.UserPosition.Id,
                new TelemetryData(busService, DataBusKey.UserPosition, "PosX;PosY;PosZ", typeof(Vector3)));

            // The optional last argument attaches a BabelSignal to the entry. Entries that omit it
            // are otherwise built the same way. The Type argument, float here, is the only place
            // this class states the value's kind, so a change in what the bus carries for this key
            // has to be mirrored here.
            DefaultConfiguration.Add(TelemetryId.Velocity.Id,
                new TelemetryData(busService, DataBusKey.Velocity, "Speed", typeof(float), BabelSignal.Speed));

            DefaultConfiguration.Add(TelemetryId.VelocityNormalized.Id,
                new TelemetryData(busService, DataBusKey.VelocityNormalized, "SpeedNormalized", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.SteerPosition.Id,
                new TelemetryData(busService, DataBusKey.SteerPosition, "SteerPos", typeof(float)));

            // SteerSpeed reads the same SteerPosition bus key as the entry above, but through
            // DeltaTelemetryData, whose constructor call here takes no Type and no BabelSignal. It
            // is stored in the TelemetryData-typed table, so callers get it back as a
            // TelemetryData. The two entries live under separate ids, so selecting one does not
            // bring in the other.
            DefaultConfiguration.Add(TelemetryId.SteerSpeed.Id,
                new DeltaTelemetryData(busService, DataBusKey.SteerPosition, "SteerSpeed"));

            DefaultConfiguration.Add(TelemetryId.GasPedal.Id,
                new TelemetryData(busService, DataBusKey.GasPedal, "Pedal1Pos", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.BrakePedal.Id,
                new TelemetryData(busService, DataBusKey.BrakePedal, "Pedal2Pos", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.ClutchPedal.Id,
                new TelemetryData(busService, DataBusKey.ClutchPedal, "Pedal3Pos", typeof(float)));

            // GearShift uses DataBusKey.Gear, the same key as ManualGear further down. The two
            // differ in label, and only ManualGear passes a BabelSignal, so which id a caller
            // lists decides which of the two objects comes back for the same gear value.
            DefaultConfiguration.Add(TelemetryId.GearShift.Id,
                new TelemetryData(busService, DataBusKey.Gear, "GearShift", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.Belt.Id,
                new TelemetryData(busService, DataBusKey.Belt, "Belt_T", typeof(bool), BabelSignal.BeltLed));

            // Indicators folds two bus keys, left and right blinker, into one entry through
            // MultipleTelemetryData. The first delegate is a lambda that forwards each source to
            // EvaluatePositionString. The second is the method group
            // EvaluatAsIncrementalValueDependingOnPosition, passed as is. How the two values are
            // merged is decided by those delegates, not by this class.
            DefaultConfiguration.Add(TelemetryId.Indicators.Id,
                new MultipleTelemetryData(busService,
                    new[] { DataBusKey.LeftBlinkerLights, DataBusKey.RightBlinkerLights }, "Indicators",
                    source => MultipleTelemetryData.EvaluatePositionString(source),
                    MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPosition, BabelSignal.BlinkerLights));

            DefaultConfiguration.Add(TelemetryId.WarningLights.Id,
                new TelemetryData(busService, DataBusKey.WarningLights, "WarningLights", typeof(bool), BabelSignal.LedWarn1));

            DefaultConfiguration.Add(TelemetryId.PositionLights.Id,
                new TelemetryData(busService, DataBusKey.PositionLights, "PositionLights", typeof(bool), BabelSignal.LedPos));

            DefaultConfiguration.Add(TelemetryId.DipLights.Id,
                new TelemetryData(busService, DataBusKey.BeamLights, "DipLights", typeof(bool), BabelSignal.LedPos));

            DefaultConfiguration.Add(TelemetryId.HighBeam.Id,
                new TelemetryData(busService, DataBusKey.FullBeamLights, "HighBeam", typeof(bool), BabelSignal.LedLarga));

            DefaultConfiguration.Add(TelemetryId.HandBrake.Id,
                new TelemetryData(busService, DataBusKey.HandBrake, "HandBrake", typeof(bool), BabelSignal.LedPark));

            DefaultConfiguration.Add(TelemetryId.WindshieldWipers.Id,
                new TelemetryData(busService, DataBusKey.Wipers, "WindshieldWipers", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.MotorStatus.Id,
                new TelemetryData(busService, DataBusKey.MotorStatus, "MotorStatus", typeof(bool), BabelSignal.EngineOn));

            DefaultConfiguration.Add(TelemetryId.MotorRotation.Id,
                new TelemetryData(busService, DataBusKey.RPM, "MotorRotation", typeof(float), BabelSignal.MotorRotation));

            DefaultConfiguration.Add(TelemetryId.RpmNormalized.Id,
                new TelemetryData(busService, DataBusKey.RpmNormalized, "RPM_NORM", typeof(float), BabelSignal.RpmNorm));

            DefaultConfiguration.Add(TelemetryId.MotorWTem.Id,
                new TelemetryData(busService, DataBusKey.MotorWTem, "MotorWTem", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.MotorOilTem.Id,
                new TelemetryData(busService, DataBusKey.MotorOilTem, "MotorOilTem", typeof(float), BabelSignal.MotorOilTem));

            DefaultConfiguration.Add(TelemetryId.EngineTorque.Id,
                new TelemetryData(busService, DataBusKey.EngineTorque, "TorqueCurrent", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.EngineLoad.Id,
                new TelemetryData(busService, DataBusKey.EngineLoad, "EngineLoad", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.Retarder.Id,
                new TelemetryData(busService, DataBusKey.Retarder, "RetarderLevel", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.FuelConsumption.Id,
                new TelemetryData(busService, DataBusKey.FuelConsumption, "CurFuelConsumption", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.AverageFuelConsumption.Id,
                new TelemetryData(busService, DataBusKey.AverageFuelConsumption, "AvgFuelConsumption", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.BrakeTrailer.Id,
                new TelemetryData(busService, DataBusKey.IsTrailerBrake, "BrakeTrailer", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.BusFrontDoor.Id,
                new TelemetryData(busService, DataBusKey.BusFrontDoor, "BusFrontDoor", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.BusBackDoors.Id,
                new TelemetryData(busService, DataBusKey.BusBackDoors, "BusBackDoors", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.TrailerDoor.Id,
                new TelemetryData(busService, DataBusKey.BreakDoor, "TrailerDoor", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.FifthWheel.Id,
                new TelemetryData(busService, DataBusKey.FifthWheel, "FifthWheel", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.FrontFogLights.Id,
                new TelemetryData(busService, DataBusKey.FrontFogLights, "FrontFog", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.RearFogLights.Id,
                new TelemetryData(busService, DataBusKey.RearFogLights, "BackFog", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.GearInSecuencial.Id,
                new TelemetryData(busService, DataBusKey.GearInSecuencial, "SequentialGear", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.ManualGear.Id,
                new TelemetryData(busService, DataBusKey.Gear, "ManualGear", typeof(int), BabelSignal.ManualGearLed));

            DefaultConfiguration.Add(TelemetryId.Range.Id,
                new TelemetryData(busService, DataBusKey.Range, "Range", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.Emissions.Id,
                new TelemetryData(busService, DataBusKey.Emissions, "Emissions", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.FuelRate.Id,
                new TelemetryData(busService, DataBusKey.FuelRate, "FuelRate", typeof(float)));

            // ABS appears as separate entries on separate keys: LedAbs here, Abs_T next, and
            // AbsEnabled and AbsInput near the end. Only LedAbs and AbsEnabled pass a BabelSignal,
            // and none of the four is derived from another in this class.
            DefaultConfiguration.Add(TelemetryId.LedAbs.Id,
                new TelemetryData(busService, DataBusKey.LedAbs, "LedAbs", typeof(bool), BabelSignal.LedAbs));

            DefaultConfiguration.Add(TelemetryId.Abs.Id,
                new TelemetryData(busService, DataBusKey.Abs, "Abs_T", typeof(bool)));

            // Asr and the Esp entry that follows each pair a status key with an engaged key. They
            // use the PositionPriority combiner instead of the plain position combiner used by
            // Indicators. Neither passes a BabelSignal argument.
            DefaultConfiguration.Add(TelemetryId.Asr.Id,
                new MultipleTelemetryData(busService, new[] { DataBusKey.Asr, DataBusKey.AsrEngaged }, "Asr_T",
                    source => MultipleTelemetryData.EvaluatePositionString(source),
                    MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPositionPriority));

            DefaultConfiguration.Add(TelemetryId.Esp.Id,
                new MultipleTelemetryData(busService, new[] { DataBusKey.Esp, DataBusKey.EspEngaged }, "Esp_T",
                    source => MultipleTelemetryData.EvaluatePositionString(source),
                    MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPositionPriority));

            DefaultConfiguration.Add(TelemetryId.DifferentialLock.Id,
                new TelemetryData(busService, DataBusKey.DifferentialLock, "DifferentialLock", typeof(bool),
                    BabelSignal.DifferentialLock));

            DefaultConfiguration.Add(TelemetryId.FrontBrake.Id,
                new TelemetryData(busService, DataBusKey.FrontBrake, "FrontBrake", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.RearBrake.Id,
                new TelemetryData(busService, DataBusKey.RearBrake, "RearBrake", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.Kickstand.Id,
                new TelemetryData(busService, DataBusKey.KickStand, "Kickstand", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.SnowVolume.Id,
                new TelemetryData(busService, DataBusKey.SnowVolume, "SnowVolume", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.RightShovelAngle.Id,
                new TelemetryData(busService, DataBusKey.RightShovelAngle, "RightShovelAngle", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.LeftShovelAngle.Id,
                new TelemetryData(busService, DataBusKey.LeftShovelAngle, "LeftShovelAngle", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.ShovelHeight.Id,
                new TelemetryData(busService, DataBusKey.ShovelHeight, "ShovelHeight", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.AmountOfSalt.Id,
                new TelemetryData(busService, DataBusKey.AmountOfSalt, "AmountOfSalt", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.RotaryLight.Id,
                new TelemetryData(busService, DataBusKey.RotaryLight, "RotaryLight", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.FloatingMode.Id,
                new TelemetryData(busService, DataBusKey.FloatingMode, "FloatingMode", typeof(bool), BabelSignal.FloatingModeOutput));

            DefaultConfiguration.Add(TelemetryId.SaltSpread.Id,
                new TelemetryData(busService, DataBusKey.SaltSpread, "SaltSpread", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.Rolling.Id,
                new TelemetryData(busService, DataBusKey.Rolling, "Rolling", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.Pitching.Id,
                new TelemetryData(busService, DataBusKey.Pitching, "Pitching", typeof(float)));

            // TwoH, FourH and FourL are three bool entries on three keys. A caller wanting the
            // whole drive mode must list all three ids, because this class does not merge them
            // into one value the way MultipleTelemetryData does for Indicators.
            DefaultConfiguration.Add(TelemetryId.TwoH.Id,
                new TelemetryData(busService, DataBusKey.TwoH, "TwoH", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.FourH.Id,
                new TelemetryData(busService, DataBusKey.FourH, "FourH", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.FourL.Id,
                new TelemetryData(busService, DataBusKey.FourL, "FourL", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.ForkLift.Id,
                new TelemetryData(busService, DataBusKey.Lift, "Forklift", typeof(float), BabelSignal.ForkliftOutput));

            DefaultConfiguration.Add(TelemetryId.ForkTilt.Id,
                new TelemetryData(busService, DataBusKey.Tilt, "Forktilt", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.ForkSideshift.Id,
                new TelemetryData(busService, DataBusKey.SideShift, "ForkSide", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.ForwardShift.Id,
                new TelemetryData(busService, DataBusKey.ForwardShift, "ForwardShift", typeof(float)));

            // The kilometres-per-litre entries here, the two consumption entries further up and
            // FuelConsumptionLiterHour further down each read their own bus key. None is converted
            // from another in this class, so each id has to be requested on its own.
            DefaultConfiguration.Add(TelemetryId.FuelConsumptionInKmPerLiter.Id,
                new TelemetryData(busService, DataBusKey.FuelConsumptionInKmPerLiter, "FuelConsumpInKmPerL", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.AverageFuelConsumptionInKmPerLiter.Id,
                new TelemetryData(busService, DataBusKey.AverageFuelConsumptionInKmPerLiter, "AvFuelConsumpInKmPerL", typeof(float)));

            // These five entries are written one per line, but they build the same kind of object
            // as the multi-line entries. Their position in the list does not change the key they
            // are stored under, which comes only from TelemetryId.
            DefaultConfiguration.Add(TelemetryId.WindIntensity.Id, new TelemetryData(busService, DataBusKey.WindIntensity, "WindIntensity", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.InclinometerGrade.Id, new TelemetryData(busService, DataBusKey.InclinometerGrade, "InclinometerGrade", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Offroad.Id, new TelemetryData(busService, DataBusKey.Offroad, "Offroad", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.Adherence.Id, new TelemetryData(busService, DataBusKey.Adherence, "Adherence", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.TrafficIntensity.Id, new TelemetryData(busService, DataBusKey.TrafficIntensity, "TrafficIntensity", typeof(float)));

            // LoadLevel and CurrentLoadingPercent further down both read DataBusKey.CargoFillRate
            // under different labels and ids. Requesting both returns two separate objects reading
            // the same key.
            DefaultConfiguration.Add(TelemetryId.LoadLevel.Id,
                new TelemetryData(busService, DataBusKey.CargoFillRate, "LoadLevel", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.BucketLocked.Id,
                new TelemetryData(busService, DataBusKey.LockedBucket, "BuckLock", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.RabbitTurtle.Id,
                new TelemetryData(busService, DataBusKey.RabbitMode, "RabTurt", typeof(bool), BabelSignal.RabbitLed));

            DefaultConfiguration.Add(TelemetryId.FrontWorkLights.Id,
                new TelemetryData(busService, DataBusKey.FrontWorkLights, "FWorkLights", typeof(bool), BabelSignal.FWorkLightsLed));

            DefaultConfiguration.Add(TelemetryId.RearWorkLights.Id,
                new TelemetryData(busService, DataBusKey.BackWorkLights, "RWorkLights", typeof(bool), BabelSignal.RWorkLightsLed));

            // HandThrottle merges the idle control and hand accelerator keys. Here the per-source
            // step forwards to EvaluateSimpleFloatToString instead of EvaluatePositionString, and
            // EvaluatAsHigherValue is the combiner. No BabelSignal is passed.
            DefaultConfiguration.Add(TelemetryId.HandThrottle.Id,
                new MultipleTelemetryData(busService,
                    new[] { DataBusKey.IdleControl, DataBusKey.HandAccelerator }, "HandThrott",
                    source => MultipleTelemetryData.EvaluateSimpleFloatToString(source),
                    MultipleTelemetryData.EvaluatAsHigherValue));

            DefaultConfiguration.Add(TelemetryId.Decelerator.Id,
                new TelemetryData(busService, DataBusKey.Decelerator, "Decel", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.SideShift.Id,
                new TelemetryData(busService, DataBusKey.BHLSideshift, "SideShift", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.LStabilizerRatio.Id,
                new TelemetryData(busService, DataBusKey.LeftStabilizerRatio, "LStabilizer", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.RStabilizerRatio.Id,
                new TelemetryData(busService, DataBusKey.RightStabilizerRatio, "RStabilizer", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.RipperLift.Id,
                new TelemetryData(busService, DataBusKey.RipperLift, "RipperLift", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.RipperTilt.Id,
                new TelemetryData(busService, DataBusKey.RipperTilt, "RipperTilt", typeof(float)));

            // AutomaticMode and AutomaticGear further down share DataBusKey.AutomaticGear. Both
            // are declared int, but only AutomaticMode passes a BabelSignal, so the id chosen
            // decides which object is returned for the same value.
            DefaultConfiguration.Add(TelemetryId.AutomaticMode.Id,
                new TelemetryData(busService, DataBusKey.AutomaticGear, "AutoMode", typeof(int), BabelSignal.AutomaticModeLed));

            DefaultConfiguration.Add(TelemetryId.BLSwingPosition.Id,
                new TelemetryData(busService, DataBusKey.Swing, "BLSwing", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.BLStickPosition.Id,
                new TelemetryData(busService, DataBusKey.Arm, "BLStick", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.BLBoomPosition.Id,
                new TelemetryData(busService, DataBusKey.ExcavatorBoom, "BLBoom", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.BLBucketPosition.Id,
                new TelemetryData(busService, DataBusKey.ExcavatorBucket, "BLBucket", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.WLBoomPosition.Id,
                new TelemetryData(busService, DataBusKey.WheelLoaderBoom, "WLBoom", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.WLBucketPosition.Id,
                new TelemetryData(busService, DataBusKey.WheelLoaderBucket, "WLBucket", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.BDZBoomPosition.Id,
                new TelemetryData(busService, DataBusKey.BladeBoom, "BDZBoom", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.BDZBucketPosition.Id,
                new TelemetryData(busService, DataBusKey.BladeBucket, "BDZBucket", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.BucketOpening.Id,
                new TelemetryData(busService, DataBusKey.BucketOpening, "BucketOpening", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.CurrentLoadingPercent.Id,
                new TelemetryData(busService, DataBusKey.CargoFillRate, "LoadPercent", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.SandUnloaded.Id,
                new TelemetryData(busService, DataBusKey.SandUnloadedOnGround, "SandUnload", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.BackhoeMode.Id,
                new TelemetryData(busService, DataBusKey.BackhoeMode, "BackhoeMode", typeof(int)));

            // RPM reads the same DataBusKey.RPM as MotorRotation further up, under a different
            // label and without that entry's BabelSignal.
            DefaultConfiguration.Add(TelemetryId.RPM.Id,
                new TelemetryData(busService, DataBusKey.RPM, "RPM", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.EnginePower.Id,
                new TelemetryData(busService, DataBusKey.EnginePower, "EnginePower", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.EngineRunning.Id,
                new TelemetryData(busService, DataBusKey.EngineRunning, "EngineRunning", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.IgnitionKey.Id,
                new TelemetryData(busService, DataBusKey.IgnitionKey, "IgnitionKey", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.ExtendedRamp.Id,
                new TelemetryData(busService, DataBusKey.ExtendedRamp, "ExtendedRamp", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.InchingPedal.Id,
                new TelemetryData(busService, DataBusKey.InchingPedal, "Inching", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.CargosMoved.Id,
                new TelemetryData(busService, DataBusKey.CargosMoved, "CargosMoved", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.FuelConsumptionLiterHour.Id,
                new TelemetryData(busService, DataBusKey.FuelConsumptionLiterHour, "FuelConsumptionLiterHour", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.TurtleMode.Id,
                new TelemetryData(busService, DataBusKey.TurtleMode, "TurtleMode", typeof(bool), BabelSignal.LedTortu));

            DefaultConfiguration.Add(TelemetryId.AutomaticGear.Id,
                new TelemetryData(busService, DataBusKey.AutomaticGear, "AutomaticGear", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.MassLoaded.Id,
                new TelemetryData(busService, DataBusKey.MassLoaded, "MassLoaded", typeof(float), BabelSignal.MassLoaded));

            DefaultConfiguration.Add(TelemetryId.PowerMode.Id,
                new TelemetryData(busService, DataBusKey.PowerMode, "PowerMode", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.AguilonMode.Id,
                new TelemetryData(busService, DataBusKey.AguilonMode, "AguilonMode", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.PriorityMode.Id,
                new TelemetryData(busService, DataBusKey.PriorityMode, "PriorityMode", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.HeavyLoadMode.Id,
                new TelemetryData(busService, DataBusKey.HeavyLoadMode, "HeavyLoadMode", typeof(bool), BabelSignal.HeavyLoadLed));

            DefaultConfiguration.Add(TelemetryId.DumpPosition.Id,
                new TelemetryData(busService, DataBusKey.DumpPosition, "DumpPosition", typeof(float), BabelSignal.DumpPositionOuput));

            DefaultConfiguration.Add(TelemetryId.LoadDumpBrake.Id,
                new TelemetryData(busService, DataBusKey.LoadDumpBrake, "LoadDumpBrake", typeof(bool), BabelSignal.LoadBrakeOutput));

            DefaultConfiguration.Add(TelemetryId.AutoSpeedMode.Id,
                new TelemetryData(busService, DataBusKey.AutoSpeedMode, "AutoSpeedMode", typeof(int), BabelSignal.AutoSpeedModeOutput));

            DefaultConfiguration.Add(TelemetryId.IdleMode.Id,
                new TelemetryData(busService, DataBusKey.IdleMode, "IdleMode", typeof(bool), BabelSignal.IdleModeLed));

            DefaultConfiguration.Add(TelemetryId.LeftTrack.Id,
                new TelemetryData(busService, DataBusKey.LeftTrackPedal, "LeftTrack", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.RightTrack.Id,
                new TelemetryData(busService, DataBusKey.RightTrackPedal, "RightTrack", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.DumpUp.Id,
                new TelemetryData(busService, DataBusKey.DumpUp, "DumpUp", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.DumpDown.Id,
                new TelemetryData(busService, DataBusKey.DumpDown, "DumpDown", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.DumpFixed.Id,
                new TelemetryData(busService, DataBusKey.DumpFixed, "DumpFixed", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.HandBrakeRaw.Id,
                new TelemetryData(busService, DataBusKey.HandBrakeRaw, "HandBrakeRaw", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.MotionWheelCurrentAngle.Id,
                new TelemetryData(busService, DataBusKey.MotionWheelCurrentAngle, "MotionWheelCurrentAngle",
                    typeof(float), BabelSignal.MotionWheelAngle));

            DefaultConfiguration.Add(TelemetryId.LoadCycles.Id,
                new TelemetryData(busService, DataBusKey.LoadCycles, "LoadCycles", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.WastedCargo.Id,
                new TelemetryData(busService, DataBusKey.WastedCargo, "WastedCargo", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.CargoUnloaded.Id,
                new TelemetryData(busService, DataBusKey.UnloadedCargo, "CargoUnloaded", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.HydraulicsPrelubrication.Id,
                new TelemetryData(busService, DataBusKey.HydraulicsPrelubrication, "HydraulicsPrelubrication",
                    typeof(bool), BabelSignal.PrelubricationOutput));

            DefaultConfiguration.Add(TelemetryId.UserAcceleration.Id,
                new TelemetryData(busService, DataBusKey.UserAcceleration, "UserAcceleration", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.CollisionAcceleration.Id,
                new TelemetryData(busService, DataBusKey.CollisionAcceleration, "CollisionAcceleration", typeof(float),
                    BabelSignal.CollisionLed));

            DefaultConfiguration.Add(TelemetryId.WheelMode.Id,
                new TelemetryData(busService, DataBusKey.FLWheelMode, "WheelMode", typeof(int),
                    BabelSignal.WheelModeOutput));

            DefaultConfiguration.Add(TelemetryId.Deadman.Id,
                new TelemetryData(busService, DataBusKey.DeadmanPedal, "Deadman", typeof(bool), BabelSignal.DeadManLed));

            // The second Vector3 entry: its label holds three semicolon-separated names for the
            // three components, as UserPosition does at the top.
            DefaultConfiguration.Add(TelemetryId.LocalAcceleration.Id,
                new TelemetryData(busService, DataBusKey.LocalAcceleration, "GX;GY;GZ", typeof(Vector3)));

            // DistanceTraveled and Odometer below read separate keys, and each passes its own
            // BabelSignal. This class does not relate one to the other.
            DefaultConfiguration.Add(TelemetryId.DistanceTraveled.Id,
                new TelemetryData(busService, DataBusKey.DistanceTraveled, "DistanceTraveled", typeof(float), BabelSignal.DistanceTraveled));

            DefaultConfiguration.Add(TelemetryId.Horn.Id,
                new TelemetryData(busService, DataBusKey.Horn, "Horn", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.RetarderTorque.Id,
                new TelemetryData(busService, DataBusKey.RetarderTorque, "RetarderTorque", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.BrakeAssistantStatus.Id,
                new TelemetryData(busService, DataBusKey.BrakeAssistantStatus, "BrakeAssistantStatus", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.BrakeAssistantMode.Id,
                new TelemetryData(busService, DataBusKey.BrakeAssistantMode, "BrakeAssistantMode", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.Odometer.Id,
                new TelemetryData(busService, DataBusKey.Odometer, "Odometer", typeof(float), BabelSignal.Odometer));

            DefaultConfiguration.Add(TelemetryId.Autonomy.Id,
                new TelemetryData(busService, DataBusKey.Autonomy, "Autonomy", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.AverageVelocity.Id,
                new TelemetryData(busService, DataBusKey.AverageVelocity, "AverageVelocity", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.TimeTravelInSeconds.Id,
                new TelemetryData(busService, DataBusKey.TimeTravelInSeconds, "TimeTravelInSeconds", typeof(float), BabelSignal.TimeTravel));

            DefaultConfiguration.Add(TelemetryId.SufficientSpeed.Id,
                new TelemetryData(busService, DataBusKey.SufficientSpeed, "SufficientSpeed", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.SufficientMeanSpeed.Id,
                new TelemetryData(busService, DataBusKey.SufficientMeanSpeed, "SufficientMeanSpeed", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.BrakePressure.Id,
                new TelemetryData(busService, DataBusKey.BrakePressure, "BrakePressure", typeof(float), BabelSignal.AirPressure));

            DefaultConfiguration.Add(TelemetryId.LightsFailure.Id,
                new TelemetryData(busService, DataBusKey.LightsFailure, "LightsFailure", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.IsAutomatic.Id,
                new TelemetryData(busService, DataBusKey.IsAutomatic, "IsAutomatic", typeof(bool),
                    BabelSignal.Transmission));

            DefaultConfiguration.Add(TelemetryId.TargetSpeedInKmH.Id,
                new TelemetryData(busService, DataBusKey.TargetSpeedInKmH, "TargetSpeedInKmH", typeof(float),
                    BabelSignal.TargetSpeedOutput));

            DefaultConfiguration.Add(TelemetryId.SpeedControlDeviceMode.Id,
                new TelemetryData(busService, DataBusKey.SpeedControlDeviceMode, "SpeedControlDeviceMode", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.SpeedControlDeviceStatus.Id,
                new TelemetryData(busService, DataBusKey.SpeedControlDeviceStatus, "SpeedControlDeviceStatus", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.IsTriyingMoveFasterThanSpeedLimit.Id,
                new TelemetryData(busService, DataBusKey.IsTriyingMoveFasterThanSpeedLimit, "IsTriyingMoveFasterThanSpeedLimit", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.SpeedSetActive.Id,
                new TelemetryData(busService, DataBusKey.IsSpeedSetActive, "SpeedSetActive", typeof(bool), BabelSignal.SpeedSetActive));

            DefaultConfiguration.Add(TelemetryId.StatusRamp.Id,
                new TelemetryData(busService, DataBusKey.StatusRamp, "StatusRamp", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.StopBrake.Id,
                new TelemetryData(busService, DataBusKey.StopBrake, "StopBrake", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.StopRequestedByCommon.Id,
                new TelemetryData(busService, DataBusKey.StopRequestedByCommon, "StopRequestedByCommon", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.StopRequestedByHandicapped.Id,
                new TelemetryData(busService, DataBusKey.StopRequestedByHandicapped, "StopRequestedByHandicapped", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.TirePressureFailure.Id,
                new TelemetryData(busService, DataBusKey.TirePressureFailure, "TirePressureFailure", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.StabilitySensor.Id,
                new TelemetryData(busService, DataBusKey.StabilitySensor, "StabilitySensor", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.WiperStatus.Id,
                new TelemetryData(busService, DataBusKey.WiperStatus, "WiperStatus", typeof(int)));

            // BreakdownId is declared int, while IsBrokenDown, the next entry, is a bool on its
            // own key. A caller wanting both the identifier and the flag has to list both ids.
            DefaultConfiguration.Add(TelemetryId.BreakdownId.Id,
                new TelemetryData(busService, DataBusKey.BreakdownId, "BreakdownId", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.IsBrokenDown.Id,
                new TelemetryData(busService, DataBusKey.IsBrokenDown, "IsBrokenDown", typeof(bool), BabelSignal.BrokendownLed));

            DefaultConfiguration.Add(TelemetryId.DoorCloseFailed.Id,
                new TelemetryData(busService, DataBusKey.DoorCloseFailed, "DoorCloseFailed", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.IsRetractingFailed.Id,
                new TelemetryData(busService, DataBusKey.IsRetractingFailed, "IsRetractingFailed", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.EngineTemperature.Id,
                new TelemetryData(busService, DataBusKey.EngineTemperature, "EngineTemperature", typeof(float), BabelSignal.EngineTemperature));

            // FillRate reads DataBusKey.FillRate, a different key from the CargoFillRate read by
            // LoadLevel and CurrentLoadingPercent, despite the similar names.
            DefaultConfiguration.Add(TelemetryId.FillRate.Id,
                new TelemetryData(busService, DataBusKey.FillRate, "FillRate", typeof(float), BabelSignal.FillRate));

            DefaultConfiguration.Add(TelemetryId.IsManual.Id,
                new TelemetryData(busService, DataBusKey.IsManual, "IsManual", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.IsPreselectedGear.Id,
                new TelemetryData(busService, DataBusKey.IsPreselectedGear, "IsPreselectedGear", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.IsGearboxShifting.Id,
                new TelemetryData(busService, DataBusKey.IsGearboxShifting, "IsGearboxShifting", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.IsTemporalMode.Id,
                new TelemetryData(busService, DataBusKey.IsTemporalMode, "IsTemporalMode", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.GearboxLocked.Id,
                new TelemetryData(busService, DataBusKey.IsGearboxBlocked, "GearboxLocked", typeof(bool), BabelSignal.GearboxLocked));

            DefaultConfiguration.Add(TelemetryId.BatteryFailure.Id,
                new TelemetryData(busService, DataBusKey.BatteryFailure, "BatteryFailure", typeof(bool), BabelSignal.BatteryFailure));

            DefaultConfiguration.Add(TelemetryId.OilFailure.Id,
                new TelemetryData(busService, DataBusKey.OilFailure, "OilFailure", typeof(bool), BabelSignal.LedOil));

            DefaultConfiguration.Add(TelemetryId.FuelFailure.Id,
                new TelemetryData(busService, DataBusKey.FuelFailure, "FuelFailure", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.LowCooling.Id,
                new TelemetryData(busService, DataBusKey.LowCooling, "LowCooling", typeof(bool), BabelSignal.AirFilter));

            DefaultConfiguration.Add(TelemetryId.MotorPreheating.Id,
                new TelemetryData(busService, DataBusKey.MotorPreheating, "MotorPreheating", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.BrokenWheel.Id,
                new TelemetryData(busService, DataBusKey.BrokenWheel, "BrokenWheel", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.BrokenRearview.Id,
                new TelemetryData(busService, DataBusKey.BrokenRearview, "BrokenRearview", typeof(bool)));

            // The oil pressure reading here is a float on MotorOilPressure, while the low-pressure
            // flag further down is a bool on LowMotorOilPressure. They are independent entries,
            // and either can be selected without the other.
            DefaultConfiguration.Add(TelemetryId.MotorOilPressure.Id,
                new TelemetryData(busService, DataBusKey.MotorOilPressure, "MotorOilPressure", typeof(float), BabelSignal.MotorOilPressure));

            DefaultConfiguration.Add(TelemetryId.OilLevel.Id,
                new TelemetryData(busService, DataBusKey.OilLevel, "OilLevel", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.BatteryLevel.Id,
                new TelemetryData(busService, DataBusKey.BatteryLevel, "BatteryLevel", typeof(float), BabelSignal.BatteryLevelOutput));

            DefaultConfiguration.Add(TelemetryId.HighCoolingLiquidTempFailure.Id,
                new TelemetryData(busService, DataBusKey.HighCoolingLiquidTemperature, "HighCoolingLiquidTempFailure", typeof(bool), BabelSignal.HighCoolingTempLed));

            DefaultConfiguration.Add(TelemetryId.HighMotorOilTempFailure.Id,
                new TelemetryData(busService, DataBusKey.HighMotorOilTemperature, "HighMotorOilTempFailure", typeof(bool), BabelSignal.LedOil));

            DefaultConfiguration.Add(TelemetryId.LowMotorOilPressure.Id,
                new TelemetryData(busService, DataBusKey.LowMotorOilPressure, "LowMotorOilPressure", typeof(bool), BabelSignal.LowEngineOilPressureLed));

            DefaultConfiguration.Add(TelemetryId.LowBatteryFailure.Id,
                new TelemetryData(busService, DataBusKey.LowBatteryFailure, "LowBatteryFailure", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.EmptyBatteryFailure.Id,
                new TelemetryData(busService, DataBusKey.EmptyBatteryFailure, "EmptyBatteryFailure", typeof(bool), BabelSignal.EmptyBatteryLed));

            DefaultConfiguration.Add(TelemetryId.BatteryOverheating.Id,
                new TelemetryData(busService, DataBusKey.BatteryOverheating, "BatteryOverheating", typeof(bool), BabelSignal.BatteryOverheatingLed));

            DefaultConfiguration.Add(TelemetryId.LowTransmissionOilTemp.Id,
                new TelemetryData(busService, DataBusKey.LowTransmissionOilTemperature, "LowTransmissionOilTemp", typeof(bool), BabelSignal.LowTransmissionOil));

            DefaultConfiguration.Add(TelemetryId.HighHydraulicOilTemp.Id,
                new TelemetryData(busService, DataBusKey.HighHydraulicOilTemperature, "HighHydraulicOilTemp", typeof(bool), BabelSignal.HighHydraulicOil));

            DefaultConfiguration.Add(TelemetryId.TracksTensionFailure.Id,
                new TelemetryData(busService, DataBusKey.HighTracksTension, "TracksTensionFailure", typeof(bool), BabelSignal.TracksTensionLed));

            DefaultConfiguration.Add(TelemetryId.EngineFailure.Id,
                new TelemetryData(busService, DataBusKey.EngineFailure, "EngineFailure", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.Overheating.Id,
                new TelemetryData(busService, DataBusKey.Overheating, "Overheating", typeof(bool), BabelSignal.LedTemp));

            DefaultConfiguration.Add(TelemetryId.NoFuel.Id,
                new TelemetryData(busService, DataBusKey.NoFuel, "NoFuel", typeof(bool), BabelSignal.LedGasol));

            DefaultConfiguration.Add(TelemetryId.BrakeFailure.Id,
                new TelemetryData(busService, DataBusKey.BrakeFailure, "BrakeFailure", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.SteeringBroken.Id,
                new TelemetryData(busService, DataBusKey.SteeringBroken, "SteeringBroken", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.ClutchBroken.Id,
                new TelemetryData(busService, DataBusKey.ClutchBroken, "ClutchBroken", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.Puncture.Id,
                new TelemetryData(busService, DataBusKey.Puncture, "Puncture", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.SuspensionFailure.Id,
                new TelemetryData(busService, DataBusKey.SuspensionFailure, "SuspensionFailure", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.WheelMisalignment.Id,
                new TelemetryData(busService, DataBusKey.WheelMisalignment, "WheelMisalignment", typeof(bool)));

            // Transfer is an int with its own BabelSignal. The transfer box also appears as
            // TransferBoxTypeInput (int) and TransferBoxNeutral (bool) near the end, each on a
            // separate key.
            DefaultConfiguration.Add(TelemetryId.Transfer.Id,
                new TelemetryData(busService, DataBusKey.Transfer, "Transfer", typeof(int), BabelSignal.Transfer));

            DefaultConfiguration.Add(TelemetryId.GearSW.Id,
                new TelemetryData(busService, DataBusKey.GearSW, "GearSW", typeof(float), BabelSignal.GearSw));

            DefaultConfiguration.Add(TelemetryId.LedBat.Id,
                new TelemetryData(busService, DataBusKey.LedBat, "LedBat", typeof(bool), BabelSignal.LedBat));

            DefaultConfiguration.Add(TelemetryId.LedBlink.Id,
                new TelemetryData(busService, DataBusKey.LedBlink, "LedBlink", typeof(bool), BabelSignal.LedBlink));

            DefaultConfiguration.Add(TelemetryId.LedSolen.Id,
                new TelemetryData(busService, DataBusKey.LedSolen, "LedSolen", typeof(bool), BabelSignal.LedSolen));

            DefaultConfiguration.Add(TelemetryId.PowerSwitch.Id,
                new TelemetryData(busService, DataBusKey.PowerSwitch, "PowerSwitch", typeof(bool)));

            // Id names and labels do not have to match the bus key name. DashboardSwitch reads
            // DataBusKey.KeyActive, so a search by bus key name turns up entries whose id names
            // would not suggest it.
            DefaultConfiguration.Add(TelemetryId.DashboardSwitch.Id,
                new TelemetryData(busService, DataBusKey.KeyActive, "DashboardSwitch", typeof(bool), BabelSignal.LedKeyActive));

            DefaultConfiguration.Add(TelemetryId.KeyInputState.Id,
                new TelemetryData(busService, DataBusKey.KeyInputState, "KeyInputState", typeof(bool)));

            // These three lock states each have their own key and BabelSignal. They are separate
            // from the single DifferentialLock entry further up and from the LongLockInput,
            // ForwardLockInput and RearLockInput entries near the end, which pass no signal.
            DefaultConfiguration.Add(TelemetryId.DiffLockLong.Id,
                new TelemetryData(busService, DataBusKey.DiffLockLong, "DiffLockLong", typeof(bool), BabelSignal.LedDifLong));

            DefaultConfiguration.Add(TelemetryId.DiffLockForward.Id,
                new TelemetryData(busService, DataBusKey.DiffLockForward, "DiffLockForward", typeof(bool), BabelSignal.LedDifDel));

            DefaultConfiguration.Add(TelemetryId.DiffLockRear.Id,
                new TelemetryData(busService, DataBusKey.DiffLockRear, "DiffLockRear", typeof(bool), BabelSignal.LedDifTras));

            DefaultConfiguration.Add(TelemetryId.LedEngRed.Id,
                new TelemetryData(busService, DataBusKey.LedEngRed, "LedEngRed", typeof(bool), BabelSignal.LedEngred));

            DefaultConfiguration.Add(TelemetryId.LedEngYell.Id,
                new TelemetryData(busService, DataBusKey.LedEngYell, "LedEngYell", typeof(bool), BabelSignal.LedEngyell));

            DefaultConfiguration.Add(TelemetryId.GearOn.Id,
                new TelemetryData(busService, DataBusKey.GearOn, "GearOn", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.GearTortu.Id,
                new TelemetryData(busService, DataBusKey.GearTortu, "GearTortu", typeof(bool), BabelSignal.LedTortu));

            DefaultConfiguration.Add(TelemetryId.BatteryUp.Id,
                new TelemetryData(busService, DataBusKey.BatteryUp, "BatteryUp", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.BatteryDown.Id,
                new TelemetryData(busService, DataBusKey.BatteryDown, "BatteryDown", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.TransmissionOilTemperature.Id,
                new TelemetryData(busService, DataBusKey.TransmissionOilTemperature, "TransmissionOilTemperature", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.BatteryEnabled.Id,
                new TelemetryData(busService, DataBusKey.BatteryEnabled, "BatteryEnabled", typeof(bool), BabelSignal.BatteryEnabledOutput));

            DefaultConfiguration.Add(TelemetryId.KeyEnabled.Id,
                new TelemetryData(busService, DataBusKey.KeyEnabled, "KeyEnabled", typeof(bool), BabelSignal.KeyEnabledOutput));

            DefaultConfiguration.Add(TelemetryId.IndicatorsEnabled.Id,
                new TelemetryData(busService, DataBusKey.IndicatorsEnabled, "IndicatorsEnabled", typeof(bool), BabelSignal.IndicatorsEnabledOutput));

            DefaultConfiguration.Add(TelemetryId.TransmissionModLight.Id,
                new TelemetryData(busService, DataBusKey.TransmissionModLight, "TransmissionModLight", typeof(bool), BabelSignal.LedGear));

            DefaultConfiguration.Add(TelemetryId.GrillsDrying.Id,
                new TelemetryData(busService, DataBusKey.GrillsDrying, "GrillsDrying", typeof(bool), BabelSignal.GrillsDryLed));

            DefaultConfiguration.Add(TelemetryId.SpeedLimiter.Id,
                new TelemetryData(busService, DataBusKey.SpeedLimiter, "SpeedLimiter", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.CargoInVehicle.Id,
                new TelemetryData(busService, DataBusKey.CargoInVehicle, "CargoInVehicle", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.AirLever1.Id,
                new TelemetryData(busService, DataBusKey.AirLever1, "AirLever1", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.AirLever2.Id,
                new TelemetryData(busService, DataBusKey.AirLever2, "AirLever2", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.AirLever3.Id,
                new TelemetryData(busService, DataBusKey.AirLever3, "AirLever3", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.AirLever4.Id,
                new TelemetryData(busService, DataBusKey.AirLever4, "AirLever4", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.FanSpeed.Id,
                new TelemetryData(busService, DataBusKey.FanSpeed, "FanSpeed", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.AirSwitch.Id,
                new TelemetryData(busService, DataBusKey.AirSwitch, "AirSwitch", typeof(bool)));

            // Each inflation entry reads its own key, and all but InflationOn pass a BabelSignal.
            // Nothing here groups them, so a caller wanting the set has to list every id.
            DefaultConfiguration.Add(TelemetryId.InflationRoad.Id,
                new TelemetryData(busService, DataBusKey.InflationRoad, "InflationRoad", typeof(bool), BabelSignal.LedInflationRoad));

            DefaultConfiguration.Add(TelemetryId.InflationTrail.Id,
                new TelemetryData(busService, DataBusKey.InflationTrail, "InflationTrail", typeof(bool), BabelSignal.LedInflationTrail));

            DefaultConfiguration.Add(TelemetryId.InflationSand.Id,
                new TelemetryData(busService, DataBusKey.InflationSand, "InflationSand", typeof(bool), BabelSignal.LedInflationSand));

            DefaultConfiguration.Add(TelemetryId.InflationCritic.Id,
                new TelemetryData(busService, DataBusKey.InflationCritic, "InflationCritic", typeof(bool), BabelSignal.LedInflationCritic));

            DefaultConfiguration.Add(TelemetryId.InflationBurst.Id,
                new TelemetryData(busService, DataBusKey.InflationBurst, "InflationBurst", typeof(float), BabelSignal.InflationBurst));

            DefaultConfiguration.Add(TelemetryId.InflationLoad.Id,
                new TelemetryData(busService, DataBusKey.InflationLoad, "InflationLoad", typeof(bool), BabelSignal.LedInflationLoad));

            DefaultConfiguration.Add(TelemetryId.InflationOn.Id,
                new TelemetryData(busService, DataBusKey.InflationOn, "InflationOn", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.InflationSpeed.Id,
                new TelemetryData(busService, DataBusKey.InflationSpeed, "InflationSpeed", typeof(float), BabelSignal.InflationSpeed));

            DefaultConfiguration.Add(TelemetryId.InflationStandBy.Id,
                new TelemetryData(busService, DataBusKey.InflationStandBy, "InflationStandBy", typeof(bool), BabelSignal.LedInflationStandBy));

            // TimeSession, CurrentDaytimeHour and CurrentDegrees are declared float, float and
            // int, and only the last two pass a BabelSignal.
            DefaultConfiguration.Add(TelemetryId.TimeSession.Id,
                new TelemetryData(busService, DataBusKey.TimeSession, "TimeSession", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.CurrentDaytimeHour.Id,
                new TelemetryData(busService, DataBusKey.CurrentDaytimeHour, "CurrentDaytimeHour", typeof(float), BabelSignal.CurrentDaytimeHour));

            DefaultConfiguration.Add(TelemetryId.CurrentDegrees.Id,
                new TelemetryData(busService, DataBusKey.CurrentDegrees, "CurrentDegrees", typeof(int), BabelSignal.CurrentDegrees));

            DefaultConfiguration.Add(TelemetryId.LongLockInput.Id,
                new TelemetryData(busService, DataBusKey.LongLockInput, "LongLockInput", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.ForwardLockInput.Id,
                new TelemetryData(busService, DataBusKey.ForwardLockInput, "ForwardLockInput", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.RearLockInput.Id,
                new TelemetryData(busService, DataBusKey.RearLockInput, "RearLockInput", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.TransferBoxTypeInput.Id,
                new TelemetryData(busService, DataBusKey.TransferBoxTypeInput, "TransferBoxTypeInput", typeof(int)));

            DefaultConfiguration.Add(TelemetryId.AbsEnabled.Id,
                new TelemetryData(busService, DataBusKey.AbsEnabled, "AbsEnabled", typeof(bool), BabelSignal.AbsEnabled));

            DefaultConfiguration.Add(TelemetryId.Blackout.Id,
                new TelemetryData(busService, DataBusKey.Blackout, "Blackout", typeof(bool), BabelSignal.Blackout));
            
            DefaultConfiguration.Add(TelemetryId.TransferBoxNeutral.Id,
                new TelemetryData(busService, DataBusKey.TransferBoxNeutral, "TransferBoxNeutral", typeof(bool), BabelSignal.LedN));

            DefaultConfiguration.Add(TelemetryId.MirrorHeating.Id,
                new TelemetryData(busService, DataBusKey.MirrorHeating, "MirrorHeating", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.WindshieldHeating.Id,
                new TelemetryData(busService, DataBusKey.WindshieldHeating, "WindshieldHeating", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.AuxHeating.Id,
                new TelemetryData(busService, DataBusKey.AuxHeating, "AuxHeating", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.AbsInput.Id,
                new TelemetryData(busService, DataBusKey.AbsInput, "AbsInput", typeof(bool)));

            // These input entries read their own bus keys, separate from the position entries such
            // as BLBoomPosition that read ExcavatorBoom and similar keys. Asking for an input id
            // therefore returns nothing about the matching position, and the reverse.
            DefaultConfiguration.Add(TelemetryId.LoaderBoomInput.Id,
                new TelemetryData(busService, DataBusKey.LoaderBoomInput, "LoaderBoomInput", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.LoaderBucketInput.Id,
                new TelemetryData(busService, DataBusKey.LoaderBucketInput, "LoaderBucketInput", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.ExcavatorBoomInput.Id,
                new TelemetryData(busService, DataBusKey.ExcavatorBoomInput, "ExcavatorBoomInput", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.ExcavatorBucketInput.Id,
                new TelemetryData(busService, DataBusKey.ExcavatorBucketInput, "ExcavatorBucketInput", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.ExcavatorSwingInput.Id,
                new TelemetryData(busService, DataBusKey.ExcavatorSwingInput, "ExcavatorSwingInput", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.ExcavatorStickInput.Id,
                new TelemetryData(busService, DataBusKey.ExcavatorStickInput, "ExcavatorStickInput", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.SwingBlocked.Id,
                new TelemetryData(busService, DataBusKey.SwingBlocked, "SwingBlocked", typeof(bool), BabelSignal.BlockSwing));

            DefaultConfiguration.Add(TelemetryId.InputsBlocked.Id,
                new TelemetryData(busService, DataBusKey.InputsBlocked, "InputsBlocked", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.MotograderArticulationPosition.Id,
                new TelemetryData(busService, DataBusKey.MotograderArticulationPosition, "MotograderArticulationPosition", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.MotograderCirclePosition.Id,
                new TelemetryData(busService, DataBusKey.MotograderCirclePosition, "MotograderCirclePosition", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.MotograderDrawbarShiftPosition.Id,
                new TelemetryData(busService, DataBusKey.MotograderDrawbarShiftPosition, "MotograderDrawbarShiftPosition", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.MotograderMolboardSideShiftPosition.Id,
                new TelemetryData(busService, DataBusKey.MotograderMolboardSideShiftPosition, "MotograderMolboardSideShiftPosition", typeof(float)));

            DefaultConfiguration.Add(TelemetryId.MotograderMolboardTipPosition.Id,
                new TelemetryData(busService, DataBusKey.MotograderMolboardTipPosition, "MotograderMolboardTipPosition", typeof(float)));

            // New entries can go anywhere in this method, as long as their TelemetryId has an Id
            // that is not yet used. GetDataForId and both GetConfig selections find entries by id
            // alone, so this class has no other list to update.
            DefaultConfiguration.Add(TelemetryId.HandAcceleratorLed.Id,
                new TelemetryData(busService, DataBusKey.HandAcceleratorLED, "HandAcceleratorLed", typeof(bool), BabelSignal.HandAcceleratorLed));
        }
    }
}
